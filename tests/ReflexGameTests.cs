/*
 * Drives each reflex minigame with key presses and frame steps after BootInto brings up the
 * persistent managers, a fresh session and a scene built by the test's callback. Each test places
 * one minigame, points it at a flowchart holding FlowBlock blocks for its outcomes, starts it, and
 * counts block executions through Runs. Timing assertions assume the harness steps about 60 frames
 * a second: 120 held frames fill the concert slider to 2, and 170 fall short of 3 s. Several tests
 * also check that the player singleton is taken out of control, hidden or locked in place while a
 * game runs.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The reflex minigames, each driven by its keys from StartMinigame (or its own Start).
public class ReflexGameTests : GameTest
{
    /// <summary>
    /// Number of times the block has executed since the scene was built.
    /// </summary>
    static int Runs(FlowBlock block) => block.Block.GetExecutionCount();

    /// <summary>The persistent managers (input, player, sound) and a fresh session, then the minigame's scene.</summary>
    static void BootInto(System.Action builder)
    {
        BootToSession();
        Scene("Minigame", builder);
        // One frame lets the scene's components run their start-up before the test touches them.
        Frames(1);
    }

    /// <summary>
    /// Adds an integer variable to the flowchart so the minigame can read it by key.
    /// </summary>
    static IntegerVariable IntVar(Flowchart flowchart, string key, int value)
    {
        var v = flowchart.gameObject.AddComponent<IntegerVariable>();
        v.Key = key;
        v.Value = value;
        return v;
    }

    [Fact]
    public void MashingConfirmFillsTheBarToTheSuccessBlockWhileItDrains()
    {
        MinigameButtonMashing mash = null;
        FlowBlock success = null;
        BootInto(() =>
        {
            success = new FlowBlock("Mashed");
            mash = GameScenes.Place<MinigameButtonMashing>("Mashing").Set("targetPress", 3).Set("decreaseSpeed", 0.5f)
                .Set("flowchart", success.Flowchart);
            mash.blockSuccess = "Mashed";
        });
        mash.StartMinigame();
        var bar = Field<Image>(mash, "bar");
        // Starting the mash takes control away from the player.
        Assert.False(PlayerController.Instance.isControllable);

        Press(KeyCode.Z);
        Press(KeyCode.Z);
        // Two of three presses fill about two thirds: 2 / 3 ≈ 0.667.
        Assert.InRange(bar.fillAmount, 0.6f, 0.67f);
        Seconds(1); // half a press drains
        // At decreaseSpeed 0.5, one second drains half a press: (2 − 0.5) / 3 = 0.5, give or take
        // a frame.
        Assert.InRange(bar.fillAmount, 0.45f, 0.5f);
        Assert.Equal(0, Runs(success));
        Press(KeyCode.Z);
        Press(KeyCode.Z);
        // 1.5 + 2 = 3.5 presses pass the target of 3. The bar stops at full, the success block
        // runs once and the minigame deactivates itself.
        Assert.Equal(1, bar.fillAmount);
        Assert.Equal(1, Runs(success));
        Assert.False(mash.gameObject.activeSelf);
    }

    [Fact]
    public void HoldingLeftCrawlsUpTheTreeToItsTargetAndReleasingStops()
    {
        MiniGameClimbTree climb = null;
        FlowBlock success = null;
        BootInto(() =>
        {
            success = new FlowBlock("MinigameClimbTreeSuccess");
            climb = GameScenes.Place<MiniGameClimbTree>("Climb");
            climb.flowchart = success.Flowchart;
            // Starts at x 5 and crawls left toward 4 at 1 unit a second horizontally.
            climb.startingPosition = new Vector2(5, 0);
            climb.targetX = 4;
            climb.crawlSpeed = new Vector2(1, 0.5f);
        });
        climb.StartMinigame();
        var atma = climb.atmaAnimator.transform;
        Assert.Equal(new Vector3(5, 0, 0), atma.position);
        Assert.False(PlayerController.Instance.gameObject.activeSelf);

        Hold(KeyCode.LeftArrow, 30);
        Frames(30); // released: idle, no more crawling
        // 30 frames at 1 unit a second move about 0.5, to x 4.5. The idle frames after release add
        // nothing.
        Assert.InRange(atma.position.x, 4.45f, 4.55f);
        Assert.Equal(0, Runs(success));
        Hold(KeyCode.LeftArrow, 40);
        // Another 40 frames would carry it past 4, but it stops exactly on the target, where
        // success runs once and the game deactivates.
        Assert.Equal(4f, atma.position.x);
        Assert.Equal(1, Runs(success));
        Assert.False(climb.gameObject.activeSelf);
    }

    [Fact]
    public void ConfirmInsideTheCentredSafeAreaRunsTheSuccessBlockAndOutsideTheFailBlock()
    {
        MinigameFishingNetRod rod = null;
        FlowBlock success = null, fail = null;
        BootInto(() =>
        {
            success = new FlowBlock("Caught");
            fail = new FlowBlock("Missed", success.Flowchart.gameObject);
            IntVar(success.Flowchart, "round", 1);
            rod = GameScenes.Place<MinigameFishingNetRod>("Fishing");
            rod.flowchart = success.Flowchart;
            // The round variable is 1, so the second percentage is used: 0.3 of the 400-wide bar
            // is 120.
            rod.safeAreaPercentages = new[] { 0.1f, 0.3f };
            rod.currentRoundVariableName = "round";
            rod.blockSuccess = "Caught";
            rod.blockFail = "Missed";
            rod.speedCurve = AnimationCurve.Linear(0, 0, 1, 1);
            rod.mainBar = GameScenes.Place<Image>("Bar", rod.transform, true);
            rod.mainBar.rectTransform.sizeDelta = new Vector2(400, 20);
        });
        rod.StartMinigame();
        Assert.Equal(120, rod.safeArea.rectTransform.sizeDelta.x, 3);

        Frames(29); // the cursor sweeps 400 in a second: about 200, the middle
        Press(KeyCode.Z);
        Assert.Equal(new[] { 1, 0 }, new[] { Runs(success), Runs(fail) });
        // A catch ends the minigame by deactivating it, and starting again reuses the same object.
        Assert.False(rod.gameObject.activeSelf);

        rod.StartMinigame();
        // Five frames keep the cursor near 0, outside the 120-wide band centred on 200 (140 to
        // 260), so the fail block runs.
        Frames(5); // still near the start of the bar
        Press(KeyCode.Z);
        Assert.Equal(new[] { 1, 1 }, new[] { Runs(success), Runs(fail) });
    }

    [Fact]
    public void AConfirmInsideEachJuggleWindowScoresAndOneOutsideItEndsTheGame()
    {
        JugglingMinigameManager juggle = null;
        FlowBlock over = null, tens = null;
        BootInto(() =>
        {
            over = new FlowBlock("GameOver");
            tens = new FlowBlock("Score", over.Flowchart.gameObject);
            IntVar(over.Flowchart, "score", 5);
            juggle = GameScenes.Place<JugglingMinigameManager>("Juggling").Set("flowchart", over.Flowchart).Set("gameOverBlockName", "GameOver")
                .Set("scoreVarName", "score").Set("scoreUpdateBlock", "Score");
            juggle.gameObject.AddComponent<SpriteRenderer>();
            juggle.gameObject.AddComponent<Animator>();
        });
        PlayerController.Instance.transform.position = new Vector3(2, 1, 0);
        juggle.StartMinigame();
        // Starting resets the score variable from 5 to 0 and moves the juggler to the player's
        // position, whose sprite is hidden.
        Assert.Equal(0, over.Flowchart.GetIntegerVariable("score"));
        Assert.Equal(new Vector3(2, 1, 0), juggle.transform.position);
        Assert.False(PlayerController.Instance.sr.enabled);

        // juggleStart starts the juggling at 0.5 s; each 1 s juggle opens its window from 0.4 to 0.7 and checks at 0.9.
        Seconds(0.5f + 0.5f);
        Press(KeyCode.Z);
        Seconds(1f);
        Press(KeyCode.Z);
        Seconds(0.5f);
        // Two presses, each inside a window, score 2 without ending the game.
        Assert.Equal(2, over.Flowchart.GetIntegerVariable("score"));
        Assert.Equal(0, Runs(over));
        Press(KeyCode.Z); // at 0.1 s of the next juggle, before the window
        Seconds(1f);
        Assert.Equal(2, over.Flowchart.GetIntegerVariable("score"));
        // The early press ends the game: GameOver runs once, the score stays at 2 and the Score
        // block never runs.
        Assert.Equal(1, Runs(over));
        Assert.Equal(0, Runs(tens));
    }

    [Fact]
    public void WalkingInPlaceCountsOnlyHeldTimeAndBroadcastsOnceWithTheXLocked()
    {
        MinigameAtmaWalkingInPlace walk = null;
        FlowBlock walked = null;
        BootInto(() =>
        {
            walked = new FlowBlock("Walked");
            walked.On<MessageReceived>().Set("message", "DoneWalking");
            walk = GameScenes.Place<MinigameAtmaWalkingInPlace>("Walking").Set("timers", new[] { 5f, 1f })
                .Set("fixedXPos", 3f).Set("fungusMessage", "DoneWalking");
        });
        // Locking pins the player at fixedXPos 3, so walking keys animate without moving.
        walk.LockAtmaPos(true);
        // Selects timers[1], so one second of held walking sends the message.
        walk.StartDialogueTimer(1);
        // Frames without a key held do not count toward the timer.
        Frames(30);
        Hold(KeyCode.RightArrow, 40);
        Assert.Equal(3f, PlayerController.Instance.transform.position.x);
        // 40 held frames are about two thirds of a second, short of the 1 s timer.
        Assert.Equal(0, Runs(walked));
        Hold(KeyCode.LeftArrow, 30);
        // Left counts as much as right: 30 more frames, 70 in all, pass the second and the message
        // runs Walked. Holding on never sends it again.
        Assert.Equal(1, Runs(walked));
        Hold(KeyCode.LeftArrow, 90);
        Assert.Equal(1, Runs(walked));
    }

    [Fact]
    public void TheConcertEndsAfterItsTimeOrAfterThreeSecondsOfHoldingAKey()
    {
        ConcertTimer concert = null, skipped = null;
        FlowBlock complete = null;
        BootInto(() =>
        {
            complete = new FlowBlock("Complete");
            concert = GameScenes.Place<ConcertTimer>("Concert").Set("flowchart", complete.Flowchart).Set("completeBlockName", "Complete");
            skipped = GameScenes.Place<ConcertTimer>("Concert2").Set("flowchart", complete.Flowchart).Set("completeBlockName", "Complete");
        });
        // A two-second timer must complete between 1.9 and 2.1 s.
        concert.StartTimer(2f);
        Seconds(1.9f);
        Assert.Equal(0, Runs(complete));
        Seconds(0.2f);
        Assert.Equal(1, Runs(complete));

        var slider = Field<Slider>(skipped, "slider");
        // With the maximum set to the 3 s hold, the slider's value reads as seconds held.
        slider.maxValue = 3;
        skipped.StartTimer(60f);
        Hold(KeyCode.Z, 170); // released short of 3 s: the hold starts over
        Assert.Equal(1, Runs(complete));
        Engine.PressKey(KeyCode.Z);
        // 120 held frames show the slider, visible, at about 2 s.
        Frames(120);
        Assert.True(slider.gameObject.activeSelf);
        Assert.Equal(2f, slider.value, 1);
        Engine.ReleaseKey(KeyCode.Z);
        Frames(1);
        // After the release the hold counts from zero, so 185 frames pass 3 s. The concert
        // completes long before its 60 s and the slider hides.
        Hold(KeyCode.Z, 185);
        Assert.Equal(2, Runs(complete));
        Assert.False(slider.gameObject.activeSelf);
    }

    [Fact]
    public void JankenponMovesTheArrowAndCountsAWinOnlyWhenTheHandBeatsTheScriptedOne()
    {
        MiniGameJankenpon game = null;
        BootInto(() =>
        {
            game = GameScenes.Place<MiniGameJankenpon>("Jankenpon");
            // Six hand sprites; the tests only compare which of them a hand shows.
            game.iconArr = new Sprite[6];
            for (int i = 0; i < 6; i++) game.iconArr[i] = new Sprite();
            MiniGameJankenponHandIcon Icon(float x)
            {
                var icon = GameScenes.Place<MiniGameJankenponHandIcon>("Icon", game.transform);
                icon.transform.position = new Vector3(x, 0, 0);
                icon.icon = icon.gameObject.AddComponent<SpriteRenderer>();
                return icon;
            }
            // Three player choices at x −1, 0 and 1, which the selection arrow moves between.
            game.playerHandIconArr = new[] { Icon(-1), Icon(0), Icon(1) };
            game.enemyHandIconArr = new[] { Icon(5), Icon(6), Icon(7), Icon(8) };
        });
        Assert.Equal("Win : 0", game.winCounterText.text);
        // Start-up shows the first scripted enemy hand, sprite 1, and a zero win counter.
        Assert.Same(game.iconArr[1], game.enemyHandIconArr[0].icon.sprite);

        // Round 0: the enemy plays 1, which 2 beats.
        Press(KeyCode.RightArrow);
        Press(KeyCode.RightArrow);
        Press(KeyCode.RightArrow);
        // Three presses leave the arrow on the rightmost choice at x 1.
        Assert.Equal(1f, game.playerSelectionArrow.transform.position.x);
        Press(KeyCode.Z);
        // Confirming that choice shows sprite 2 as the player's hand.
        Assert.Same(game.iconArr[2], game.playerHand.sprite);
        Seconds(2f);
        // Two seconds later the round has advanced and the win has been counted.
        Assert.Equal(1, game.round);
        Assert.Equal("Win : 1", game.winCounterText.text);

        // Round 1: the enemy plays 0, which beats 2: only the player's hand shrinks away.
        Press(KeyCode.Z);
        Seconds(1.4f);
        // By 1.4 s the losing hand has shrunk to zero scale while the winner stays at full size.
        Assert.Equal(Vector3.zero, game.playerHand.transform.localScale);
        Assert.Equal(Vector3.one, game.enemyHand.transform.localScale);
        Seconds(0.6f);
        Assert.Equal("Win : 1", game.winCounterText.text);
        // A loss still advances the round but not the counter.
        Assert.Equal(2, game.round);

        // Round 2: the enemy plays 1 again; 1 against 1 is a draw, and both hands shrink.
        Press(KeyCode.LeftArrow);
        // One step left puts the arrow on the middle choice, sprite 1.
        Press(KeyCode.Z);
        Seconds(1.4f);
        Assert.Equal(Vector3.zero, game.enemyHand.transform.localScale);
        Assert.Equal(Vector3.zero, game.playerHand.transform.localScale);
        Seconds(0.6f);
        Assert.Equal("Win : 1", game.winCounterText.text);
    }
}
