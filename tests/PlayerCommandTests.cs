/*
 * Runs Fungus blocks of player commands in a level built by InRoom, and checks the player's
 * control flag, position, facing, animation and sprite settings as time advances. Commands are
 * added to each block in order, with JSON inspector values, and a waited command holds the rest of
 * the block until it ends. The last test also calls the automated controller directly to check
 * arrival callbacks and how a second walk replaces a first.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;
using static com.alvaren.asftu.PlayerController;

// Flowchart commands take the player out of the player's hands: show, control, facing, animation, tweens and walks.
public class PlayerCommandTests : PlayerRoomTest
{
    [Fact]
    public void ACutsceneBlockTakesControlTweensAndWalksThePlayerToTheObjectThenFacesBackAndGivesControl()
    {
        Block block = null;
        Transform back = null;
        var player = InRoom(() =>
        {
            var sign = new GameObject("Sign", typeof(BoxCollider2D)).AddComponent<InteractableObject_FungusMessage>();
            sign.transform.position = new Vector3(5, 0, 0);
            // The sign is at x 5 with an interact offset of -1, which puts the walk target at x 4.
            sign.interactPosition = new Vector2(-1, 0);
            back = new GameObject("Door").transform;
            block = NewBlock("Cutscene");
            Add<SetPlayerControl>(block, "{\"IsControllable\":false}");
            // The player walks during the 1 s tween to x 2 and is idle after it; the enum values
            // are cast to int for the JSON.
            Add<TweenPlayerPositionByDuration>(block, $"{{\"position\":{{\"x\":2}},\"duration\":1,\"waitForCompletion\":true,\"animationStart\":{(int)AnimationStateAtma.walk},\"animationEnd\":{(int)AnimationStateAtma.idle}}}");
            Add<MovePlayerToInteract>(block).Set("interactableObjet", sign);
            Add<SetPlayerDirectionToObject>(block, "{\"animate\":true}").objectTransform = back;
            Add<SetPlayerControl>(block, "{\"IsControllable\":true}");
        });

        block.StartExecution();
        Frames(1);
        // The first command has already taken control away.
        Assert.False(player.isControllable);
        Assert.True(player.Anim.GetCurrentAnimatorStateInfo(0).IsName("walk"));
        Seconds(1f);
        Assert.Equal(2f, player.transform.position.x, 2);
        // After the tween, the automated walk toward the sign is running and the writer is paused.
        Assert.True(player.automatedController.enabled);
        Assert.True(Writer.Paused);

        Seconds(2.5f); // a turn's wait, then 2 units at walking speed 1
        // The walk from 2 to 4 at speed 1 takes 2 s plus the turn's wait, which the 2.5 s covers.
        Assert.Equal(4f, player.transform.position.x, 2);
        Assert.Equal(Direction.Right, player.CurrentDirection);
        Assert.False(Writer.Paused);
        Seconds(0.5f);
        // Facing the door object at the origin, which is left of x 4, turns the player left.
        Assert.Equal(Direction.Left, player.CurrentDirection);
        Assert.True(player.isControllable);
    }

    [Fact]
    public void InstantCommandsFadeReskinFaceLockASideAndHideThePlayer()
    {
        Block block = null, hide = null;
        var material = new Material(Shader.Find("Sprites/Default")) { name = "Ghost" };
        var player = InRoom(() =>
        {
            block = NewBlock("Ghost");
            // The 0.5 opacity also reaches the Shadow child sprite renderer added after boot.
            Add<SetPlayerOpacity>(block, "{\"opacity\":0.5}");
            Add<SetPlayerMaterial>(block).Set("material", material);
            Add<SetPlayerDirection>(block, "{\"isFacingLeft\":true}");
            // Left movement is disabled, so a held left key leaves x at 0, while right still turns
            // the player.
            Add<SetPlayerMoveLeftRightEnability>(block, "{\"left\":false,\"right\":true}");
            // The Hide block shares the Ghost block's flowchart object.
            hide = NewBlock("Hide", block.gameObject);
            Add<SetPlayerActive>(hide, "{\"active\":false}");
        });
        var child = new GameObject("Shadow").AddComponent<SpriteRenderer>();
        child.transform.SetParent(player.transform);

        block.StartExecution();
        Frames(1);
        Assert.Equal(0.5f, player.sr.color.a);
        Assert.Equal(0.5f, child.color.a);
        Assert.Same(material, player.sr.material);
        Assert.Equal(Direction.Left, player.CurrentDirection);
        Hold(KeyCode.LeftArrow, 0.5f);
        Assert.Equal(0f, player.transform.position.x);
        Hold(KeyCode.RightArrow, 0.5f); // turns to the right
        Assert.Equal(Direction.Right, player.CurrentDirection);

        hide.StartExecution();
        Frames(1);
        Assert.False(player.gameObject.activeSelf);
    }

    [Fact]
    public void AsRayaThePlayerWalksFasterAndNeverRunsAndAnimationCommandsHoldTheBlockForTheirWait()
    {
        Block block = null;
        var player = InRoom(() =>
        {
            block = NewBlock("Raya");
            // The enum value is cast to int for the JSON.
            Add<SetAnimationController>(block, $"{{\"animationController\":{(int)SetAnimationController.AnimationController.Raya}}}");
            Add<PlayAnimationPlayerRaya>(block, $"{{\"animState\":{(int)AnimationStateRayaAdult.talk},\"waitDuration\":0.5}}");
            Add<PlayAnimationPlayerString>(block, "{\"animation\":\"glance\"}");
        });

        Assert.Same(player.atmaAnimator, player.Anim.runtimeAnimatorController);
        block.StartExecution();
        Frames(1);
        Assert.Same(player.rayaAnimator, player.Anim.runtimeAnimatorController);
        Assert.Equal("Raya", player.name);
        Assert.True(player.Anim.GetCurrentAnimatorStateInfo(0).IsName("talk"));
        // Talk holds for its 0.5 s wait: it is still playing at 0.4 s and has given way to glance
        // by 0.6 s.
        Seconds(0.4f);
        Assert.True(player.Anim.GetCurrentAnimatorStateInfo(0).IsName("talk"));
        Seconds(0.2f);
        Assert.True(player.Anim.GetCurrentAnimatorStateInfo(0).IsName("glance"));

        // Shift is held to try running, yet 1 s to the right gives 1.25 units, a walk faster than
        // 1 and no run.
        Engine.PressKey(KeyCode.LeftShift);
        Hold(KeyCode.RightArrow, 1f);
        Engine.ReleaseKey(KeyCode.LeftShift);
        Assert.Equal(1.25f, player.transform.position.x, 1);
    }

    [Fact]
    public void ATweenBySpeedTakesDistanceOverSpeedAWalkToWhereThePlayerStandsOnlyTurnsItAndANewWalkTakesOverARunningOne()
    {
        Block block = null;
        var player = InRoom(() =>
        {
            block = NewBlock("Slide");
            // 6 units at speed 2 take 3 s, and waitForCompletion delays the control command until
            // then, so control is still on at 2.9 s and off at 3.1 s.
            Add<TweenPlayerPositionBySpeed>(block, "{\"position\":{\"x\":-6},\"speed\":2,\"waitForCompletion\":true}");
            Add<SetPlayerControl>(block, "{\"IsControllable\":false}");
        });

        block.StartExecution();
        Seconds(2.9f);
        Assert.True(player.isControllable);
        Seconds(0.2f);
        Assert.Equal(-6f, player.transform.position.x);
        Assert.False(player.isControllable);

        bool arrived = false;
        // A target only 0.03 away just turns the player: the state is WalkTurn, and after 0.4 s
        // the callback has run with x still at -6.
        player.automatedController.MovePlayerTo(-5.97f, PlayerAutomatedController.SetFacing.Left, () => arrived = true);
        Frames(1);
        Assert.Equal(CharacterState.WalkTurn, player.State);
        Seconds(0.4f);
        Assert.True(arrived);
        Assert.Equal(-6f, player.transform.position.x);
        Assert.Equal(Direction.Left, player.CurrentDirection);
        Assert.False(player.automatedController.enabled);

        bool first = false;
        player.automatedController.MovePlayerTo(-4f, PlayerAutomatedController.SetFacing.Right, () => first = true);
        Seconds(1f);
        // The second walk's callback copies first into arrived, so the final check needs the first
        // walk's callback to have run by the time the second walk ends.
        player.automatedController.MovePlayerTo(-6f, PlayerAutomatedController.SetFacing.Left, () => arrived = first);
        float x = player.transform.position.x;
        Seconds(0.3f);
        // After the new order, x stays the same for 0.3 s.
        Assert.Equal(x, player.transform.position.x);
        Seconds(2f);
        Assert.True(first && arrived);
    }
}
