/*
 * Builds throw minigames in a field scene and checks the fetch rules and the parabola command.
 * BootInto sets shared defaults inside the scene factory (a linear power curve, a fixed 45° aim, a
 * throwing object already in hand), then lets each test override them through more. The dog wins
 * by stopping short of the target, the possessed dog and Erik by reaching it, and the star always
 * fails.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The throw minigames (Confirm fixes the swinging angle, the held Confirm fills the power, release throws) and
// the parabola command.
public class ThrowAndFetchTests : GameTest
{
    static int Runs(FlowBlock block) => block.Block.GetExecutionCount();

    /// <summary>
    /// The "Won" block. Each BootInto replaces it.
    /// </summary>
    FlowBlock result;

    /// <summary>The persistent managers, then a scene with a throw minigame aiming at 45° from the origin.</summary>
    T BootInto<T>(System.Action<T> more) where T : MinigameThrow
    {
        T game = null;
        BootToSession();
        Scene("Field", () =>
        {
            result = new FlowBlock("Won");
            // "ro" is set to −0.74, the height the stick is later asserted to fall to or below.
            game = GameScenes.Place<T>("Throw").Set("powerCurve", AnimationCurve.Linear(0, 0, 1, 1)).Set("ro", -0.74f);
            game.flowchart = result.Flowchart;
            game.blockWinName = "Won";
            // Start and end angles are equal, so the swinging arrow always gives 45°.
            game.angleThrowStart = game.angleThrowEnd = 45;
            game.arrowDirectionAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // The object starts in hand, so Confirm works at once. The star test turns this on and
            // the arrow stays hidden meanwhile.
            game.takeThrowingObjectFromGround = false;
            game.arrowDirection = new GameObject("Arrow").transform;
            // This runs after the defaults, so tests can override any of them.
            more(game);
        });
        return game;
    }

    /// <summary>A light throw: Confirm fixes the angle and, let go at once, throws with the bar nearly empty; it lands about 0.2 ahead.</summary>
    static void Throw() => Press(KeyCode.Z);

    static Animator Dog(float x)
    {
        var dog = new GameObject("Dog").AddComponent<Animator>();
        dog.gameObject.AddComponent<SpriteRenderer>();
        dog.transform.position = new Vector3(x, 0, 0);
        return dog;
    }

    [Fact]
    public void TheDogFetchingShortOfTheTargetWinsAndPastItBringsTheStickBackForAnotherRound()
    {
        MinigameFetchDog game = BootInto<MinigameFetchDog>(g =>
        {
            g.dogAnimator = Dog(3);
            g.targetPos = new GameObject("Target").transform; // at 0: the dog, stopping 0.45 past the stick, is beyond it
        });
        game.StartMinigame();
        Frames(2);
        Assert.True(game.arrowDirection.gameObject.activeSelf);
        Throw();
        var power = Field<Image>(game, "powerBar");
        // A single press leaves the bar between 0.01 and 0.1 full.
        Assert.InRange(power.fillAmount, 0.01f, 0.1f);
        Until(() => game.dogAnimator.GetCurrentAnimatorStateInfo(0).IsName("take"), 5);
        // The stick lands 0.1–0.3 ahead, and the dog stops 0.453 past it. With the target at 0, a
        // dog near 0.65 is beyond it, so the round repeats with the dog back at 3.
        Assert.InRange(game.stickAnimator.transform.position.x, 0.1f, 0.3f);
        Assert.True(game.stickAnimator.transform.position.y <= -0.74f);
        Assert.Equal(game.stickAnimator.transform.position.x + 0.453f, game.dogAnimator.transform.position.x, 3);
        Until(() => game.arrowDirection.gameObject.activeSelf, 10); // brought back: a new round
        Assert.Equal(3f, game.dogAnimator.transform.position.x);
        Assert.Equal(0, Runs(result));

        // With the target at 1, the dog near 0.65 stops short of it and wins, which disables the
        // minigame.
        game.targetPos.position = new Vector3(1, 0, 0);
        Throw();
        Until(() => Runs(result) == 1, 5);
        Assert.False(game.enabled);
    }

    [Fact]
    public void ThePossessedDogRunsRightOntoTheStickAndFetchingRightWinsAtOrPastTheTarget()
    {
        MinigameFetchDog game = BootInto<MinigameFetchDog>(g =>
        {
            g.dogAnimator = Dog(-3);
            g.targetPos = new GameObject("Target").transform;
            // Fetching right from −3, the possessed dog ends exactly on the stick. A stick past
            // the target at 0 wins.
            g.Set("fetchRight", true).Set("DogHuman", true);
        });
        game.StartMinigame();
        Frames(2);
        Throw();
        Until(() => game.dogAnimator.GetCurrentAnimatorStateInfo(0).IsName("possessedRun"), 5);
        Until(() => Runs(result) == 1, 5);
        Assert.Equal(game.stickAnimator.transform.position.x, game.dogAnimator.transform.position.x, 3);
        Assert.True(game.dogAnimator.transform.position.x > 0);
    }

    [Fact]
    public void ErikWinsByReachingTheTargetAndOtherwiseTheRoundRepeats()
    {
        MinigameFetchErik game = BootInto<MinigameFetchErik>(g =>
        {
            g.dogAnimator = Dog(-3);
            g.targetPos = new GameObject("Target").transform; // at 0: Erik stops at about -0.25
            g.fetchDropPos = new GameObject("Drop").transform;
            g.fetchDropPos.position = new Vector3(-1, 0, 0);
        });
        // The target is hidden until the minigame starts.
        Assert.False(game.targetPos.gameObject.activeSelf);
        game.StartMinigame();
        Frames(2);
        Throw();
        Until(() => game.dogAnimator.GetCurrentAnimatorStateInfo(0).IsName("walkWToy"), 5);
        Until(() => game.arrowDirection.gameObject.activeSelf, 10);
        // Erik, short of the target at 0, returns to −3 for another round. With the target at −1
        // he reaches it and wins.
        Assert.Equal(-3f, game.dogAnimator.transform.position.x);
        Assert.Equal(0, Runs(result));

        game.targetPos.position = new Vector3(-1, 0, 0);
        Throw();
        Until(() => Runs(result) == 1, 5);
    }

    [Fact]
    public void TheStarThrowAlwaysRunsTheFailBlockWhereItLands()
    {
        FlowBlock fell = null;
        MinigameThrowStar game = BootInto<MinigameThrowStar>(g =>
        {
            fell = new FlowBlock("Fell", result.Flowchart.gameObject);
            g.blockFailName = "Fell";
            // The star must first be taken from the ground, so aiming starts late.
            g.SetTakeThrowingObjectFromGround(true);
        });
        game.StartMinigame();
        Frames(30);
        Assert.False(game.arrowDirection.gameObject.activeSelf); // still taking the star from the ground
        Frames(40);
        Engine.PressKey(KeyCode.Z);
        Frames(45); // the bar fills in 0.75 s
        Engine.ReleaseKey(KeyCode.Z);
        Frames(1);
        var star = Field<Animator>(game, "starAnimator");
        Until(() => star.GetCurrentAnimatorStateInfo(0).IsName("disperse"), 10);
        // A full-power landing runs the fail block and never the win block.
        Assert.Equal(0, Runs(result));
        Assert.Equal(1, Runs(fell));
        Assert.True(star.transform.position.x > 3); // a full-power throw
    }

    [Fact]
    public void AParabolicMovementFallsFromItsSpeedsToItsLandingHeightBeforeTheBlockGoesOn()
    {
        FlowBlock story = null;
        Transform ball = null, next = null;
        Scene("Field", () =>
        {
            story = new FlowBlock("Throw");
            ball = new GameObject("Ball").transform;
            next = new GameObject("Next").transform;
            var arc = story.Add<AnimateParabolicMovement>();
            (arc.obj, arc.initialXSpeed, arc.initialYSpeed, arc.landYPos) = (ball, 1, 1, -1);
            var then = story.Add<AnimateParabolicMovement>();
            (then.obj, then.initialXSpeed, then.landYPos, then.waitForCompletion) = (next, 1, -100, false);
        });
        Frames(1); // the command samples the frame time when it starts
        story.Run();
        Seconds(0.5f); // at its top, 0.5 along and 0.25 up
        Assert.Equal(0.5f, ball.position.x, 1);
        Assert.InRange(ball.position.y, 0.24f, 0.27f);
        // The second command has not started, because the first one is still waiting.
        Assert.Equal(Vector3.zero, next.position);
        Seconds(1.3f);
        Assert.True(ball.position.y <= -1f);
        Assert.True(next.position.x > 0);
    }
}
