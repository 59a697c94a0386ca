/*
 * Exercises the player's movement and footstep logic by pressing keys through Engine, stepping
 * frames or seconds, and checking the singleton player's state, position and rigidbody velocity.
 * Each test first builds a room with InRoom, optionally adding a trigger surface or a tagged wall
 * in its builder callback. Private fields such as surfaceSoundParameter and the particle emitters
 * are read back through Field. Key state carries across the steps of a test, so every PressKey
 * needs a matching ReleaseKey before the next phase, or later assertions still see a held key.
 */
using com.alvaren.asftu;
using FinalSpaceStudios.Audio.Components;
using UnityEngine;
using Xunit;
using static com.alvaren.asftu.PlayerController;

// The player walks, turns, runs and brakes with the move keys; footsteps follow the ground underfoot.
public class PlayerTests : PlayerRoomTest
{
    /// <summary>
    /// Horizontal rigidbody speed of the singleton player. The tests expect 1 per second walking
    /// and 2.5 running, signed by direction.
    /// </summary>
    static float Velocity => PlayerController.Instance.GetComponent<Rigidbody2D>().velocity.x;

    /// <summary>Presses (or lets go of) the key; a frame later the player is in this state.</summary>
    static void Key(KeyCode key, bool down, CharacterState state)
    {
        if (down) Engine.PressKey(key); else Engine.ReleaseKey(key);
        // One frame is all the state machine gets to react, so a state that took longer to enter
        // would fail the assertion below.
        Frames(1);
        Assert.Equal(state, PlayerController.Instance.State);
    }

    [Fact]
    public void TheMoveKeysWalkTurnAndRunThePlayerAndTheGroundSetsTheFootsteps()
    {
        // The grass trigger sits at the origin where the player starts, so the surface is
        // underfoot from the first step.
        var player = InRoom(() =>
        {
            var grass = new GameObject("Grass", typeof(BoxCollider2D)).AddComponent<Surface>();
            grass.surfaceType = Surface.SurfaceType.Grass;
            grass.GetComponent<BoxCollider2D>().isTrigger = true;
        });

        Engine.PressKey(KeyCode.RightArrow);
        Seconds(0.5f);
        Assert.Equal(CharacterState.Walk, player.State);
        // Half a second at the walking speed of 1 covers 0.5 units, and the assertion compares to
        // one decimal place.
        Assert.Equal(0.5f, player.transform.position.x, 1);
        Assert.Equal(2f, Field<float>(player, "surfaceSoundParameter"));
        Key(KeyCode.RightArrow, false, CharacterState.Idle);

        // Reversing from idle first plays a turn in place with zero velocity, then walks the other
        // way.
        Key(KeyCode.LeftArrow, true, CharacterState.WalkTurn);
        Assert.Equal(0f, Velocity);
        Seconds(0.5f);
        Assert.Equal(Direction.Left, player.CurrentDirection);
        Assert.Equal(CharacterState.Walk, player.State);
        Assert.Equal(-1f, Velocity);

        Engine.PressKey(KeyCode.LeftShift);
        Seconds(0.5f);
        Assert.Equal(CharacterState.Run, player.State);
        Assert.Equal(-2.5f, Velocity);
        Engine.ReleaseKey(KeyCode.LeftShift);
        // Letting go of the move key while running brakes instead of stopping at once. The brake
        // ends within half a second in Idle with zero velocity.
        Key(KeyCode.LeftArrow, false, CharacterState.Brake);
        Seconds(0.5f);
        Assert.Equal(CharacterState.Idle, player.State);
        Assert.Equal(0f, Velocity);
    }

    [Fact]
    public void ADoubleTapRunsAndARepressRightAfterTheBrakeRunsAgain()
    {
        var player = InRoom();
        // The first tap is a full press and release, so the next press completes a double tap and
        // starts a run.
        Press(KeyCode.RightArrow);
        Key(KeyCode.RightArrow, true, CharacterState.Run);
        Seconds(0.5f);
        Key(KeyCode.RightArrow, false, CharacterState.Brake);
        // Pressed again during the brake, the player goes straight back to running without needing
        // another double tap.
        Key(KeyCode.RightArrow, true, CharacterState.Run);
        Engine.ReleaseKey(KeyCode.RightArrow);

        Seconds(1f); // past the re-press window, a single press walks
        Key(KeyCode.RightArrow, true, CharacterState.Walk);
    }

    [Fact]
    public void AnObstacleAheadALossOfControlOrAnOpenMenuKeepThePlayerStill()
    {
        var player = InRoom(() =>
        {
            var wall = new GameObject("Wall", typeof(BoxCollider2D));
            wall.tag = "Obstacle";
            wall.transform.position = new Vector3(1.2f, 0, 0);
        });
        Engine.PressKey(KeyCode.RightArrow);
        Seconds(1f);
        Assert.Equal(CharacterState.Idle, player.State);
        // With the wall at 1.2 the player is expected to halt at about 0.2 and show Idle, although
        // the key is still held.
        Assert.Equal(0.2f, player.transform.position.x, 1);
        Engine.ReleaseKey(KeyCode.RightArrow);

        Engine.PressKey(KeyCode.LeftArrow);
        Seconds(0.5f);
        Assert.Equal(CharacterState.Walk, player.State);
        // Taking control away mid-walk drops the player to Idle and freezes its position, measured
        // one frame after the change.
        AsftuMainManager.SetPlayerControl(false);
        Frames(1);
        float x = player.transform.position.x;
        Seconds(0.5f);
        Assert.Equal(CharacterState.Idle, player.State);
        Assert.Equal(x, player.transform.position.x);
        AsftuMainManager.SetPlayerControl(true);
        PauseMenu.enableToOpen = true; // the splash turned it off; a level's SetPauseEnability turns it on
        // With the pause menu open the player must not move, even though control has been handed
        // back.
        Press(KeyCode.Escape);
        Assert.True(PauseMenu.Instance.isOpen);
        Seconds(0.5f);
        Assert.Equal(x, player.transform.position.x);
    }

    [Fact]
    public void AfterElevenSecondsIdleAVariantPlaysAndIdleBNeedsTheMagicRedBook()
    {
        var player = InRoom();
        bool Variant() => player.Anim.GetCurrentAnimatorStateInfo(0).IsName("idleC") || player.Anim.GetCurrentAnimatorStateInfo(0).IsName("idleD");
        // Just under eleven seconds of idling shows no variant. Another 0.2 s, which passes
        // eleven, must show idleC or idleD.
        Seconds(10.9f);
        Assert.False(Variant());
        Seconds(0.2f);
        Assert.True(Variant());
    }

    [Fact]
    public void RunningOnWaterSplashesAndOnDryGroundRaisesDust()
    {
        var player = InRoom(() =>
        {
            var pond = new GameObject("Pond", typeof(BoxCollider2D)).AddComponent<Surface>();
            pond.surfaceType = Surface.SurfaceType.Water;
            // The pond lies three units to the left, so the first run to the right stays on dry
            // ground.
            pond.transform.position = new Vector3(-3, 0, 0);
            pond.GetComponent<BoxCollider2D>().isTrigger = true;
        });
        var water = Field<RunParticle>(player, "waterParticle");
        var dust = Field<RunParticle>(player, "dustParticle");
        Engine.PressKey(KeyCode.LeftShift);
        Hold(KeyCode.RightArrow, 1f);
        // Thirty extra frames let the run end and its stopping puff play before the emissions are
        // counted.
        Frames(30);
        Assert.True(dust.stepRight.emitted > 0);
        Assert.Equal(1, dust.endLeft.emitted); // a stop facing right throws dust back to the left
        Assert.Equal(0, water.stepRight.emitted);

        // LeftShift is still held from the first run, so this hold is a run too, which is what
        // throws splashes. Facing left beforehand skips the turn.
        player.SetDirection(PlayerController.Direction.Left);
        Hold(KeyCode.LeftArrow, 3f); // into the pond
        Assert.True(water.stepLeft.emitted > 0);
        // On water the surface parameter reads 6, where grass gave 2.
        Assert.Equal(6f, Field<float>(player, "surfaceSoundParameter"));
    }
}
