/*
 * Builds stealth corridors in code and checks the minigame's rules. The first test has Atma sneak
 * under a look-behind guard and get caught by walking, or by crouching at a window. The second
 * swaps places between Atma and the player around a cutscene. The third checks that the walk
 * command holds its block until the guard searches again. Trigger places a component with a 2-high
 * trigger box of the given width centred on x.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// The stealth minigame — Atma sneaks right past a look-behind patroller, crouching to hide; being seen
// walking, or crouched in an exposed spot, runs the lose block, which resets the minigame.
public class StealthTests : GameTest
{
    /// <summary>
    /// The box spans x ± width/2. The guard at 4 with width 4 covers 2 to 6, and the window at 3.5
    /// with width 0.6 covers 3.2 to 3.8.
    /// </summary>
    static T Trigger<T>(string name, float x, float width) where T : Component
    {
        var area = GameScenes.Place<T>(name);
        area.transform.position = new Vector3(x, 0, 0);
        var box = area.gameObject.AddComponent<BoxCollider2D>();
        (box.size, box.isTrigger) = (new Vector2(width, 2), true);
        return area;
    }

    [Fact]
    public void WalkingOrCrouchingInTheOpenWhileThePatrollerLooksBehindLosesAndHidingDoesNot()
    {
        BootToSession();
        MinigameStealth game = null;
        MinigameStealthPatroller_LookBehind guard = null;
        FlowBlock lose = null;
        Scene("Corridor", () =>
        {
            lose = new FlowBlock("Caught");
            guard = Trigger<MinigameStealthPatroller_LookBehind>("Guard", 4, 4); // watches 2 to 6
            Trigger<MinigameStealthExposedArea>("Window", 3.5f, 0.6f);
            guard.animator = guard.gameObject.AddComponent<Animator>();
            var atma = GameScenes.Place<MinigameStealthAtmaController>("StealthAtma");
            atma.animator = atma.gameObject.AddComponent<Animator>();
            atma.speed = 2;
            // The collider and kinematic body let Atma touch the trigger areas, since Unity needs
            // a Rigidbody2D on one side of a trigger contact.
            atma.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 1);
            atma.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            // Atma starts inactive. After StartMinigame the player object is hidden in its place.
            atma.gameObject.SetActive(false);
            game = GameScenes.Place<MinigameStealth>("Stealth");
            (game.atma, game.patrollerList, game.flowchart, game.flowchartLoseBlockName) = (atma, new MinigameStealthPatroller[] { guard }, lose.Flowchart, "Caught");
        });
        var player = PlayerController.Instance;
        player.transform.position = Vector3.zero;
        player.SetControllable(true); // the story hands over control before the sneaking starts
        game.StartMinigame();
        Assert.False(player.gameObject.activeSelf);
        Assert.False(IngameTouchControllerManager.Instance.showBookButton);
        var atma = game.atma;
        // WalkTo holds Right until Atma's x reaches the target, then lets go and waits for the
        // crouch.
        void WalkTo(float x)
        {
            Engine.PressKey(KeyCode.RightArrow);
            Until(() => atma.transform.position.x >= x, 5);
            Engine.ReleaseKey(KeyCode.RightArrow);
            Frames(20); // crouched again
        }

        // At 2.2 Atma is inside the guard's 2–6 zone, but the guard has not looked yet.
        WalkTo(2.2f); // in the guard's area before it looks: not seen
        // The hidden player is kept at Atma's x.
        Assert.Equal(atma.transform.position.x, player.transform.position.x);
        Assert.True(atma.stealthIcon.gameObject.activeSelf);
        Assert.Equal(MinigameStealthAtmaController.State.Crouch, atma.state);
        // Crouched away from the window, Atma is not exposed, so the look does not lose.
        Until(() => guard.isAware, 5); // 3.5 s after the start it looks behind
        Frames(10);
        Assert.Equal(0, lose.Block.GetExecutionCount());
        Assert.False(atma.IsExposed);

        // Walking while the guard is aware runs the lose block within 1 and puts the guard in
        // Catch.
        Engine.PressKey(KeyCode.RightArrow);
        Until(() => lose.Block.GetExecutionCount() == 1, 1);
        Engine.ReleaseKey(KeyCode.RightArrow);
        Assert.Equal(MinigameStealthPatroller_LookBehind.State.Catch, guard.state);
        // Thirty more frames add no second run.
        Frames(30);
        Assert.Equal(1, lose.Block.GetExecutionCount());

        // The reset returns Atma to the origin and the guard to an unaware Search.
        game.ResetMinigame(); // as the lose block does
        Assert.Equal(Vector3.zero, atma.transform.position);
        Assert.False(guard.isAware);
        Assert.Equal(MinigameStealthPatroller_LookBehind.State.Search, guard.state);
        Frames(2);
        // At 3.4 Atma is inside the window's 3.2–3.8. Crouching there does not lose at once, but
        // it does when the guard next looks.
        WalkTo(3.4f); // crouched at the window
        Assert.Equal(1, lose.Block.GetExecutionCount());
        Until(() => lose.Block.GetExecutionCount() == 2, 5);
        Assert.True(atma.isTouchingExposedArea);
    }

    [Fact]
    public void HidingTheStealthAtmaForACutsceneHandsItsPlaceToThePlayerAndBack()
    {
        BootToSession();
        MinigameStealth game = null;
        Scene("Corridor", () =>
        {
            game = GameScenes.Place<MinigameStealth>("Stealth");
            game.atma = GameScenes.Place<MinigameStealthAtmaController>("StealthAtma");
            game.atma.animator = game.atma.gameObject.AddComponent<Animator>();
            game.patrollerList = new MinigameStealthPatroller[0];
        });
        var player = PlayerController.Instance;
        game.StartMinigame();
        // Starting points the sound listener at Atma.
        Assert.Same(game.atma.transform, Field<Transform>(AsftuMainSoundListener.Instance, "objectToFollow"));
        game.atma.transform.position = new Vector3(3, 0, 0);
        game.atma.sr.flipX = true;

        // Hiding copies Atma's position and flip to the player and clears the listener's target.
        game.HideMinigamePlayerCharacter();
        Assert.False(game.atma.gameObject.activeSelf);
        Assert.Equal(new Vector3(3, 0, 0), player.transform.position);
        Assert.True(player.sr.flipX);
        Assert.Null(Field<Transform>(AsftuMainSoundListener.Instance, "objectToFollow"));

        // Showing moves Atma to where the player now stands, with input on and in the Walk state.
        player.transform.position = new Vector3(5, 0, 0);
        game.ShowMinigamePlayerCharacter();
        Assert.Equal(new Vector3(5, 0, 0), game.atma.transform.position);
        Assert.True(game.atma.enableInput);
        Assert.Equal(MinigameStealthAtmaController.State.Walk, game.atma.state);
    }

    [Fact]
    public void PatrollerWalkWaitsForTheSearchToComeBackBeforeTheBlockGoesOn()
    {
        MinigameStealthPatroller_LookBehind guard = null;
        FlowBlock walk = null;
        Transform after = null;
        Scene("Corridor", () =>
        {
            // No session boot here; only the scene and the guard are needed.
            guard = new GameObject("Guard", typeof(Animator)).AddComponent<MinigameStealthPatroller_LookBehind>();
            guard.animator = guard.GetComponent<Animator>();
            walk = new FlowBlock("Walk");
            walk.Add<StealthPatrollerWalk>().Set("script", guard);
            after = new GameObject("After").transform;
            var move = walk.Add<AnimateParabolicMovement>();
            (move.obj, move.initialXSpeed, move.landYPos, move.waitForCompletion) = (after, 1, -100, false);
        });
        // The guard is put in Alert before the walk command runs. At 1 s it is still aware in
        // Alert; by 2.5 s it walks, unaware, and the block goes on.
        guard.ChangeState(MinigameStealthPatroller_LookBehind.State.Alert);
        walk.Run();
        Seconds(1f);
        Assert.True(guard.isAware); // the alert look
        Assert.Equal(MinigameStealthPatroller_LookBehind.State.Alert, guard.state);
        Seconds(1.5f); // the look ends and the search comes back
        Assert.Equal(MinigameStealthPatroller_LookBehind.State.Walk, guard.state);
        Assert.True(guard.animator.GetCurrentAnimatorStateInfo(0).IsName("walk"));
        Assert.False(guard.isAware);
        Frames(2);
        Assert.True(after.position.x > 0);
    }
}
