/*
 * Plays the cinema snack minigame and the movie poster picker, checking state enums, the
 * flowchart's hp, block run counts and the poster sprite. The snack tests steer timing through
 * durationIncrease: 5 keeps Raya's hand idle long enough to finish eating, 0 lets the test wait
 * until her hand reaches and then press Interact into it. Success and fail are blocks on one
 * flowchart, and their counts carry over between the rounds of a test.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The cinema snack game (Interact reaches for the snack while Raya's hand reaches on its own) and the poster
// following the choice menu.
public class CinemaTests : GameTest
{
    /// <summary>
    /// Cumulative run count of the block within the current test.
    /// </summary>
    static int Runs(FlowBlock block) => block.Block.GetExecutionCount();

    [Fact]
    public void ReachingWhileRayaWaitsEatsTheSnackAndTouchingHerHandCostsHpAndFails()
    {
        BootToSession();
        MinigameCinema game = null;
        FlowBlock success = null, fail = null;
        Scene("Cinema", () =>
        {
            success = new FlowBlock("MinigameCinemaSuccess");
            // The fail block is put on the success block's flowchart, so one flowchart holds both
            // blocks and the hp variable.
            fail = new FlowBlock("MinigameCinemaFail", success.Flowchart.gameObject);
            var hp = success.Flowchart.gameObject.AddComponent<IntegerVariable>();
            (hp.Key, hp.Value) = ("hp", 3);
            game = GameScenes.Place<MinigameCinema>("Cinema");
            game.atma = new GameObject("AtmaHand", typeof(Animator)).AddComponent<MinigameCinemaAtmaController>();
            game.raya = new GameObject("RayaHand", typeof(Animator)).AddComponent<MinigameCinemaRayaController>();
            // The controllers are given the Animators created with their objects.
            game.atma.animator = game.atma.GetComponent<Animator>();
            game.raya.animator = game.raya.GetComponent<Animator>();
            game.flowchart = success.Flowchart;
            game.playerHPVarName = "hp";
            game.durationIncrease = 5; // Raya waits 6 to 7 s before reaching
        });
        game.StartMinigame();
        // Two frames let the game start before any input.
        Frames(2);
        // Z is Interact; pressing it starts Atma's reach (take).
        Press(KeyCode.Z);
        Assert.Equal(MinigameCinemaAtmaController.State.take, game.atma.state);
        Seconds(0.4f); // the reach ends in takeIdle; a second there eats
        Assert.Equal(MinigameCinemaAtmaController.State.takeIdle, game.atma.state);
        // A second in takeIdle eats the snack: success runs once, the game waits to finish and
        // disables itself.
        Seconds(1f);
        Assert.Equal(1, Runs(success));
        Assert.Equal(MinigameCinema.State.WaitingForFinished, game.state);
        Assert.False(game.enabled);

        // Second round restarts with no extra wait, so Raya reaches soon.
        game.durationIncrease = 0;
        game.StartMinigame();
        Until(() => game.raya.state == MinigameCinemaRayaController.State.take, 3);
        // Reaching while Raya's hand is out puts both hands in touch and takes hp from 3 to 2.
        Press(KeyCode.Z);
        Assert.Equal(MinigameCinemaAtmaController.State.touch, game.atma.state);
        Assert.Equal(MinigameCinemaRayaController.State.touch, game.raya.state);
        Assert.Equal(2, game.flowchart.GetIntegerVariable("hp"));
        // After the touch plays out, fail runs and durationIncrease goes from 0 to 1; success
        // stays at its first-round count.
        Seconds(1.1f);
        Assert.Equal(1, Runs(fail));
        Assert.Equal(1, game.durationIncrease);
        Assert.Equal(1, Runs(success));
    }

    [Fact]
    public void WithNoHpLeftRayasHandStopsReaching()
    {
        BootToSession();
        MinigameCinema game = null;
        Scene("Cinema", () =>
        {
            var fail = new FlowBlock("MinigameCinemaFail");
            var hp = fail.Flowchart.gameObject.AddComponent<IntegerVariable>();
            (hp.Key, hp.Value) = ("hp", 1);
            game = GameScenes.Place<MinigameCinema>("Cinema");
            (game.flowchart, game.playerHPVarName) = (fail.Flowchart, "hp");
        });
        game.StartMinigame();
        // Same touch as above with hp 1, leaving hp at 0.
        Until(() => game.raya.state == MinigameCinemaRayaController.State.take, 3);
        Press(KeyCode.Z);
        Assert.Equal(0, game.flowchart.GetIntegerVariable("hp"));
        Seconds(1.1f);
        // Restarting with no hp: over five seconds Raya's hand stays normal instead of reaching.
        game.StartMinigame();
        Seconds(5f);
        Assert.Equal(MinigameCinemaRayaController.State.normal, game.raya.state);
    }

    [Fact]
    public void ThePosterFollowsTheHighlightedOptionOfTheOpenChoiceMenu()
    {
        BootToSession();
        MinigameMovieSelection selection = null;
        Scene("Lobby", () =>
        {
            selection = GameScenes.Place<MinigameMovieSelection>("Posters");
            selection.posterSpriteArr = new[] { new Sprite(), new Sprite(), new Sprite() };
        });
        selection.StartMinigame();
        var before = selection.poster.sprite;
        Press(KeyCode.RightArrow); // no menu open: nothing changes
        Assert.Same(before, selection.poster.sprite);

        // The menu opens on option 0; two Rights highlight option 2 and the poster shows sprite 2,
        // then Left goes back to sprite 1.
        OpenChoiceMenu("Movie A", "Movie B", "Movie C");
        Press(KeyCode.RightArrow);
        Press(KeyCode.RightArrow);
        Assert.Same(selection.posterSpriteArr[2], selection.poster.sprite);
        Press(KeyCode.LeftArrow);
        Assert.Same(selection.posterSpriteArr[1], selection.poster.sprite);
    }
}
