/*
 * Checks the map asset's room and gate lookups and gate blocking against the navigator's route and
 * the save slot. Rooms are booted or moved into, and Fungus blocks run SetGateBlock and
 * ResetBlockedGates. The navigator's private path list is read by field name so that each route
 * can be compared as gate names.
 */
using System.Linq;
using com.alvaren.asftu;
using NodeEditorFramework;
using TestWorld;
using Xunit;

// The world map asset's rooms and gates, and gates blocked from flowcharts.
public class WorldMapTests : GameTest
{
    /// <summary>
    /// Wraps a counter id in a GateReference; an id with no gate, such as 9, yields null.
    /// </summary>
    static GateConnectionKnob Gate(int id) => MapNodeCanvas.GetGate(new GateReference { gateCounterId = id });
    /// <summary>
    /// Gate names on the navigator's current route; an empty array means no route.
    /// </summary>
    static string[] Path() => Field<System.Collections.Generic.List<GateConnectionKnob>>(NavigatorManager.Instance, "path").Select(g => g.name).ToArray();

    [Fact]
    public void TheMapFindsRoomsAndGatesByIdAndEachGateLeadsIntoTheNextRoom()
    {
        Assert.Equal(new[] { "BaseCamp", "Classroom", "Library" }, Enumerable.Range(0, 3).Select(i => MapNodeCanvas.GetRoom(new RoomReference(i)).name));
        var classroomToLibrary = Gate(2);
        Assert.Equal("Classroom", classroomToLibrary.body.name);
        // Gate 2 has one connection, gate 3, whose body is the Library.
        Assert.Same(Gate(3), classroomToLibrary.connections.Single());
        Assert.Equal("Library", Gate(3).body.name);
        Assert.Null(MapNodeCanvas.GetRoom(new RoomReference()));
        Assert.Null(MapNodeCanvas.GetRoom((RoomReference)null));
        Assert.Null(Gate(9));
        Assert.Null(MapNodeCanvas.GetGate((GateReference)null));
    }

    [Fact]
    public void BlockingAGateShutsBothEndsAndReplansTheNavigatorUntilTheGatesAreReset()
    {
        Rooms.BootInto("Classroom");
        // From the Classroom, room 2 (the Library) is reached through gate g2 alone.
        NavigatorManager.Instance.SetTargetRoom(new RoomReference(2), "");
        Assert.Equal(new[] { "g2" }, Path());

        var block = Flow.Block("Block");
        block.Add<SetGateBlock>("{\"gateReference\":{\"gateCounterId\":3},\"block\":true}");
        block.Run();
        // Blocking gate 3 also blocks its partner gate 2, which empties the route. The blocked
        // list then holds both ids, 2 and 3.
        Assert.True(Gate(3).Blocked && Gate(2).Blocked);
        Assert.Empty(Path());
        Assert.Equal(new[] { 2, 3 }, MapNodeCanvas.GetBlockedGateIdList());

        var reset = Flow.Block("Reset");
        reset.Add<ResetBlockedGates>();
        reset.Run();
        Assert.False(Gate(3).Blocked || Gate(2).Blocked);
        Assert.Equal(new[] { "g2" }, Path());
    }

    [Fact]
    public void BlockedGatesAreSavedWithTheSlotAndComeBackWhenItLoads()
    {
        Rooms.BootInto("Classroom");
        var block = Flow.Block("Block");
        block.Add<SetGateBlock>("{\"gateReference\":{\"gateCounterId\":0},\"block\":true}");
        block.Run();
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Library", fadeType = SceneLoad.SceneLoadFadeType.None }, true);
        Rooms.Arrive("Library");
        // Clearing the blocks in memory means the asserts below pass only if loading the autosave
        // slot restores them.
        MapNodeCanvas.ResetBlockedGates();

        AsftuSaveManager.Instance.LoadSlot(AsftuSaveManager.AUTO_SAVE_SLOT_INDEX);
        // Gate 0's block carries to its partner, gate 1, but not to gate 2.
        Assert.True(Gate(0).Blocked && Gate(1).Blocked);
        Assert.False(Gate(2).Blocked);
        Rooms.Arrive("Library");
    }

    [Fact]
    public void TheWarungStaysFromItsCheckpointOnward()
    {
        // With TRto at 2 and the warung's checkpoint at 1, the warung stays active.
        MapManager.TRto = 2;
        MapManager warung = null;
        Scene("Warung", () => (warung = new UnityEngine.GameObject("warung").AddComponent<MapManager>()).checkpoint = 1);
        Frames(1);
        Assert.True(warung.gameObject.activeSelf);
    }
}
