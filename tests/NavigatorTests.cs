/*
 * Boots the TestWorld BaseCamp room, sets a target room and spawns a navigator through Fungus
 * commands, then steps time and checks the position, facing and animation clip of
 * NavigatorManager's current navigator. Tests move the player by writing its position, since the
 * navigator reacts to where the player is. The session data keeps the current navigator and target
 * room in step with the manager. The checks assume the second gate of the path to room 2 lies at x
 * 4.
 */
using System.Collections.Generic;
using System.Linq;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using TestWorld;
using Xunit;

// The navigator companion leads the player to the target room, gate by gate; the navigator commands.
public class NavigatorTests : GameTest
{
    static CharacterNavigator Navigator => NavigatorManager.Instance.CurrentNavigator;
    /// <summary>
    /// Write-only shortcut that teleports the player.
    /// </summary>
    static Vector3 Player { set => PlayerController.Instance.transform.position = value; }

    /// <summary>Boots into BaseCamp with the target room set by SetTargetRoom and the navigator spawned by SpawnNavigator at the player.</summary>
    static void Guide(NavigatorManager.NavigatorType type, int room = 2, string targetObject = "")
    {
        // Starting the player at the origin fixes where the navigator spawns, x 0.5 with
        // positionType 0.
        Player = Vector3.zero;
        var block = Flow.Block("Guide");
        block.Add<SetTargetRoom>("{\"roomRef\":{\"roomCounterId\":" + room + "},\"targetObject\":\"" + targetObject + "\"}");
        block.Add<SpawnNavigator>("{\"type\":" + (int)type + ",\"positionType\":0}");
        block.Run();
    }

    /// <summary>
    /// Single throws unless exactly one clip plays on layer 0, so a state is read only when no
    /// blend is under way.
    /// </summary>
    static string State => Navigator.Anim.GetCurrentAnimatorClipInfo(0).Single().clip.name;

    [Fact]
    public void AHumanNavigatorWalksAheadToTheFirstGateOfThePathWaitsForThePlayerAndAnnouncesArrival()
    {
        Block arrived = null;
        // The registered scene adds a block that listens for the Navigator_Raya_Arrived message,
        // counted at the end.
        Rooms.BootInto("BaseCamp", () => Engine.RegisterScene("BaseCamp", () => { Rooms.BaseCamp(); arrived = Flow.Block("Arrived", "Navigator_Raya_Arrived"); }));
        Guide(NavigatorManager.NavigatorType.Raya);
        Assert.Equal(new Vector3(0.5f, 0f, 0f), Navigator.transform.position);
        Assert.Equal(NavigatorManager.NavigatorType.Raya, AsftuMainManager.CurrentSessionData.currentNavigator);
        Assert.Equal(2, AsftuMainManager.CurrentSessionData.currentNavigatorTargetRoom.roomCounterId);

        Seconds(3f);
        Assert.InRange(Navigator.transform.position.x, 1.6f, 1.8f);
        Assert.Equal("idle", State);
        Seconds(1f);
        // Having reached about 1.7 the navigator idles there and does not go on while the player
        // stays behind.
        Assert.InRange(Navigator.transform.position.x, 1.6f, 1.8f);

        Player = new Vector3(3.5f, 0f, 0f);
        Seconds(3f);
        // Once the player has caught up, the navigator reaches the gate at x 4, faces right and
        // sends its arrival message, which runs the block once.
        Assert.Equal(4f, Navigator.transform.position.x);
        Assert.False(Navigator.Sr.flipX);
        Assert.Equal(1, arrived.GetExecutionCount());
    }

    [Fact]
    public void ACatNavigatorTurnsCautiousWhenLeftBehindSitsWhenFarAndMovesThroughItsTransitions()
    {
        Rooms.BootInto("BaseCamp");
        Guide(NavigatorManager.NavigatorType.Bosque);
        var states = new List<string>();
        // Samples the clip once per 1/60 frame and records each change, so states holds the
        // sequence of distinct clips.
        void Watch(float seconds)
        {
            for (float t = 0; t < seconds; t += 1f / 60f)
            {
                if (states.LastOrDefault() != State) states.Add(State);
                Frames(1);
            }
        }
        Watch(6f);
        Assert.Equal(new[] { "idleA", "idleToWalk", "cautious", "walkToIdle", "idleA" }, states);
        Watch(6f);
        // Standing longer moves the cat into one of its other idles.
        Assert.Contains(states.Last(), new[] { "idleB", "idleC" });

        Player = new Vector3(-3f, 0f, 0f);
        Watch(0.5f);
        // With the player far behind at x -3 the cat sits within half a second.
        Assert.Equal("sitLick", states.Last());
        float sitting = Navigator.transform.position.x;
        Player = new Vector3(3.5f, 0f, 0f);
        Watch(4f);
        Assert.Equal(new[] { "sitLick", "sitToWalk", "walkToIdle", "idleA" }, states.Skip(states.IndexOf("sitLick")));
        // The sit is followed by sitToWalk, walkToIdle and idleA, ending at the gate at x 4.
        Assert.Equal(4f, Navigator.transform.position.x);
    }

    [Fact]
    public void FromChapterTwoTheAdmiralWearsItsBraceInEveryTransition()
    {
        Rooms.BootInto("BaseCamp");
        // The chapter is set before spawning so the Admiral spawns with its brace clips.
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 2;
        Guide(NavigatorManager.NavigatorType.Admiral);
        Assert.IsType<AdmiralNavigator>(Navigator);
        Frames(2);
        Assert.Equal("wBraceIdleToWalk", State);
        Player = new Vector3(3.5f, 0f, 0f);
        Seconds(4f);
        Assert.Equal(4f, Navigator.transform.position.x);
        Assert.Equal("idleA", State);
    }

    [Fact]
    public void InTheTargetRoomOnlyATargetObjectCallsTheNavigatorAndABlockedWayLeavesItStanding()
    {
        Rooms.BootInto("BaseCamp", () => Engine.RegisterScene("BaseCamp", () =>
        {
            Rooms.BaseCamp();
            var tent = new GameObject("Tent").AddComponent<NavigatorTarget>();
            tent.transform.position = new Vector3(-3f, 0f, 0f);
            tent.navigatorPosition = new List<Vector2> { new Vector2(1f, 0f), new Vector2(-1f, 0f) };
        }));
        // Room 0 is the room the player is in, so the navigator heads for the tent's spot instead
        // of a gate.
        Guide(NavigatorManager.NavigatorType.Lulu, 0, "Tent");
        Player = new Vector3(-2.5f, 0f, 0f);
        Seconds(3f);
        // The tent at -3 with a first offset of (1, 0) sends the navigator to x -2, facing left.
        Assert.Equal(-2f, Navigator.transform.position.x);
        Assert.True(Navigator.Sr.flipX);

        Flow.Do<RemoveNavigator>();
        Assert.Null(Navigator);
        Guide(NavigatorManager.NavigatorType.Lulu, 0);
        // In the target room with no target object, Guide spawns no navigator.
        Assert.Null(Navigator);

        Flow.Do<SetGateBlock>("{\"gateReference\":{\"gateCounterId\":0},\"block\":true}");
        Guide(NavigatorManager.NavigatorType.Lulu, 2);
        Seconds(2f);
        // With gate 0 blocked the navigator stays at its spawn point, x 0.5.
        Assert.Equal(0.5f, Navigator.transform.position.x);
    }

    [Fact]
    public void TheNavigatorCommandsTurnAnimatePauseAndMoveTheCurrentNavigator()
    {
        Rooms.BootInto("BaseCamp");
        Player = Vector3.zero;
        NavigatorManager.Instance.SetTargetRoom(new RoomReference(2), "");
        // Although type is 3 in the JSON, this command spawns Raya, and positionType 2 uses the
        // custom position (2, 0, 0).
        Flow.Do<SpawnNavigatorRaya>("{\"type\":3,\"positionType\":2,\"customPosition\":{\"x\":2,\"y\":0,\"z\":0}}");
        Assert.Equal(NavigatorManager.NavigatorType.Raya, Navigator.NavigatorType);
        Assert.Equal(new Vector3(2f, 0f, 0f), Navigator.transform.position);

        Flow.Do<SetNavigatorDirection>("{\"flipX\":true}");
        Assert.True(Navigator.Sr.flipX);
        var tree = new GameObject("Tree").transform;
        tree.position = new Vector3(5f, 0f, 0f);
        Flow.Do<SetNavigatorDirectionToObject>(set: c => c.objectTransform = tree);
        // The tree at x 5 lies to the right of the navigator at x 2, so flipX turns off.
        Assert.False(Navigator.Sr.flipX);
        Flow.Do<SetNavigatorDirectionToObject>("{\"targetType\":1}");
        // targetType 1 turns it back to face left, towards the player at x 0.
        Assert.True(Navigator.Sr.flipX);
        Flow.Do<PlayNavigatorAnimState>("{\"navigator\":1,\"animationEnumIndex\":2}");
        Assert.Equal("talk", State);

        Flow.Do<SetNavigatorPauseState>("{\"pause\":{\"booleanVal\":true}}");
        // Pausing switches the clip to idle and stops it following the player for the next second.
        Assert.Equal("idle", State);
        Player = new Vector3(2.5f, 0f, 0f);
        Seconds(1f);
        Assert.Equal(2f, Navigator.transform.position.x);
        Flow.Do<SetNavigatorPauseState>("{\"pause\":{\"booleanVal\":false}}");
        Seconds(0.5f);
        // Unpaused, it moves more than 0.3 towards the player within half a second.
        Assert.True(Navigator.transform.position.x > 2.3f);

        Flow.Do<TweenNavigatorPositionByDuration>("{\"position\":{\"x\":-3,\"y\":0,\"z\":0},\"duration\":1}");
        Flow.Do<SetNavigatorPauseState>("{\"pause\":{\"booleanVal\":true}}");
        Seconds(1f);
        // The duration tween still moves a paused navigator, reaching x -3 in one second.
        Assert.Equal(-3f, Navigator.transform.position.x);
        Flow.Do<TweenNavigatorPositionBySpeed>("{\"position\":{\"x\":1,\"y\":0,\"z\":0},\"speed\":2}");
        Seconds(1f);
        // At speed 2 the 4 units from -3 to 1 take 2 seconds, so after one second it is near -1.
        Assert.InRange(Navigator.transform.position.x, -1.1f, -0.9f);
        Seconds(1.1f);
        Assert.Equal(1f, Navigator.transform.position.x);
    }

    [Fact]
    public void SetCurrentRoomReplansClearTargetRoomForgetsTheTargetAndRemoveNavigatorForgetsTheNavigator()
    {
        Rooms.BootInto("BaseCamp");
        Guide(NavigatorManager.NavigatorType.Lulu);
        var lulu = Navigator;
        Guide(NavigatorManager.NavigatorType.Marin);
        // Spawning Marin deactivates the earlier Lulu.
        Assert.False(lulu.gameObject.activeSelf);
        Flow.Do<SetCurrentRoom>("{\"roomRef\":{\"roomCounterId\":1}}");
        // From room 1 the replanned path holds the single gate g2, and the navigator's target is
        // cleared.
        Assert.Equal(new[] { "g2" }, Field<List<NodeEditorFramework.GateConnectionKnob>>(NavigatorManager.Instance, "path").Select(g => g.name));
        Assert.Null(Navigator.target);

        Flow.Do<ClearTargetRoom>();
        Assert.Null(NavigatorManager.Instance.TargetRoom);
        Assert.Null(AsftuMainManager.CurrentSessionData.currentNavigatorTargetRoom);
        var marin = Navigator;
        Flow.Do<RemoveNavigator>("{\"clearTargetRoom\":false,\"setCurrentNavigatorNull\":false}");
        Assert.False(marin.gameObject.activeSelf);
        // With both flags false, the navigator is deactivated and put back under the manager,
        // while the session still records Marin.
        Assert.Same(NavigatorManager.Instance.transform, marin.transform.parent);
        Assert.Equal(NavigatorManager.NavigatorType.Marin, AsftuMainManager.CurrentSessionData.currentNavigator);
        Flow.Do<RemoveNavigator>();
        // The default RemoveNavigator also clears the session's navigator.
        Assert.Null(AsftuMainManager.CurrentSessionData.currentNavigator);
    }
}
