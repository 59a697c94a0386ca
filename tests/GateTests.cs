/*
 * Checks how gates move the player between the BaseCamp and Classroom rooms built by the Rooms
 * helpers. Walking into a gate or pressing its key starts a scene load, and Rooms.Arrive lets the
 * load finish before assertions check where the player stands, whether the player has control and
 * whether an autosave was written. Further tests cover a flowchart GoTo handler that takes a move
 * over, the MoveSceneUsingGate command, and how Rooms.Gate sets up a gate's areas from its sign
 * direction.
 */
using System.IO;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using TestWorld;
using Xunit;

// Walking into a gate, or pressing its key, moves to the scene of the gate it leads to.
public class GateTests : GameTest
{
    /// <summary>
    /// GameObject.Find returns null when no object has that name, and GetComponent on it then
    /// throws a NullReferenceException.
    /// </summary>
    static Gate GateIn(string name) => GameObject.Find(name).GetComponent<Gate>();

    [Fact]
    public void WalkingIntoAGateWhileInControlTakesControlAndMovesBesideTheGateItLeadsToWithAnAutosave()
    {
        Rooms.BootInto("BaseCamp");
        var player = PlayerController.Instance;
        // Standing on the gate at x = 5 without control starts no load; giving control back starts
        // one within three frames and takes control away while the scene is still BaseCamp.
        player.SetControllable(false);
        player.transform.position = new Vector3(5f, 0f, 0f);
        Frames(3);
        Assert.False(SceneLoad.Instance.IsLoading);
        player.SetControllable(true);
        Frames(3);
        Assert.True(SceneLoad.Instance.IsLoading);
        Assert.False(player.getControllable());
        Assert.Equal("BaseCamp", ActiveScene);

        Rooms.Arrive("Classroom");
        // The player arrives at (-4, 0, -0.001) beside the linked gate, has control again, and
        // Slot0.sav exists in the data path.
        Assert.Equal(new Vector3(-4f, 0f, -0.001f), player.transform.position);
        Assert.True(player.getControllable());
        Assert.True(File.Exists(Path.Combine(DataPath, "Slot0.sav")));
    }

    [Fact]
    public void InAGatesKeyAreaItsBalloonShowsAndItsDirectionKeyMoves()
    {
        Rooms.BootInto("BaseCamp");
        // At (4, 0.25) the balloon shows signRight at (4.5, 0.95); the left arrow starts no load
        // and the right arrow does.
        PlayerController.Instance.transform.position = new Vector3(4f, 0.25f, 0f);
        Frames(3);
        var balloon = InteractionBalloon.Instance;
        Assert.True(balloon.gameObject.activeSelf);
        Assert.True(balloon.animator.GetCurrentAnimatorStateInfo(0).IsName("signRight"));
        Assert.Equal(new Vector3(4.5f, 0.95f, 0f), balloon.transform.position);
        Press(KeyCode.LeftArrow);
        Assert.False(SceneLoad.Instance.IsLoading);

        Press(KeyCode.RightArrow);
        Assert.True(SceneLoad.Instance.IsLoading);
        Rooms.Arrive("Classroom");
        Assert.Equal(-4f, PlayerController.Instance.transform.position.x);
    }

    [Fact]
    public void AFlowchartHandlingGoToTheTargetRoomTakesTheMoveOver()
    {
        Block intercept = null;
        // BaseCamp is registered again so that, after the usual room is built, a Locked block with
        // a GoTo handler for the Classroom gate is added to it.
        Rooms.BootInto("BaseCamp", () => Engine.RegisterScene("BaseCamp", () =>
        {
            Rooms.BaseCamp();
            intercept = Flow.Block("Locked");
            var handler = intercept.gameObject.AddComponent<GoTo>();
            handler.gate = GateIn("GateToClassroom");
            handler.ParentBlock = intercept;
        }));
        PlayerController.Instance.transform.position = new Vector3(5f, 0f, 0f);
        Frames(3);
        // Walking into the gate runs Locked once, starts no load, and leaves the player in
        // control.
        Assert.Equal(1, intercept.GetExecutionCount());
        Assert.False(SceneLoad.Instance.IsLoading);
        Assert.True(PlayerController.Instance.getControllable());
    }

    [Fact]
    public void MoveSceneUsingGateGoesThroughTheGatesTargetFacingTheGatesDirection()
    {
        Rooms.BootInto("Classroom");
        var block = Flow.Block("Back");
        var gate = GateIn("GateToBaseCamp");
        // With the gate's direction set to LEFT, arriving in BaseCamp leaves the player flipped at
        // x = 4.
        gate.setDirection = InteractableObject_MoveScene.Direction.LEFT;
        block.Add<MoveSceneUsingGate>().gate = gate;
        block.Run();
        Rooms.Arrive("BaseCamp");
        Assert.True(PlayerController.Instance.sr.flipX);
        Assert.Equal(4f, PlayerController.Instance.transform.position.x);
    }

    [Fact]
    public void AGateSetsUpItsAreasByItsSign()
    {
        Scene("Gates", () =>
        {
            Rooms.Gate("Up", 0, 1, 0f, InteractableObject_MoveScene.SignDirection.signUp);
            Rooms.Gate("Plain", 2, 3, 0f, InteractableObject_MoveScene.SignDirection.none).navigatorPosition.Add(new Vector2(2f, 0f));
            Rooms.Gate("Left", 1, 0, 0f, InteractableObject_MoveScene.SignDirection.signLeft);
        });
        var up = GateIn("Up");
        var walkIn = up.collisionArea.GetComponent<InteractableObject_MoveScene>();
        // The signUp gate's collision area moves on touch with the Up key, refers to gate counter
        // 1, has no interactable on its key area, and navigates only to its spawn point.
        Assert.Equal((InteractableObject.InteractionTriggerType.Collission, InputKeyType.Up), (walkIn.TriggerType, walkIn.inputKeyType));
        Assert.Equal(1, walkIn.gateReference.gateCounterId);
        Assert.Null(up.keyArea.GetComponent<InteractableObject>());
        Assert.Equal(new[] { up.spawnPosition }, up.navigatorPosition);

        var plain = GateIn("Plain");
        // A gate with no sign shows the signLeft icon in its key area and keeps the navigator
        // point added to it.
        Assert.Equal(InteractionBalloon.Icon.signLeft, plain.keyArea.GetComponent<InteractableObject_ShowIcon>().icon);
        Assert.Equal(new[] { new Vector2(2f, 0f) }, plain.navigatorPosition);

        var key = GateIn("Left").keyArea.GetComponent<InteractableObject_MoveScene>();
        // The signLeft gate's key area moves on a key press, using the Left input.
        Assert.Equal((InteractableObject.InteractionTriggerType.Key, InputKeyType.Left), (key.TriggerType, key.inputKeyType));
    }
}
