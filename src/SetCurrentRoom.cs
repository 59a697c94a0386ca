/*
 * Fungus command that sets the navigator's current room from a room reference and continues. The
 * summary shows the room's name when the reference resolves.
 */
using UnityEngine;
using Fungus;
using NodeEditorFramework.Standard;
using com.alvaren.asftu;

[CommandInfo("Navigator", "SetCurrentRoom", "Set Current Room")]

public class SetCurrentRoom : Command
{
    /// <summary>
    /// This starts as RoomReference(-1). Whenever GetRoom finds no room for the reference, the
    /// summary is empty.
    /// </summary>
    [SerializeField] protected RoomReference roomRef = new RoomReference (-1);

    public override void OnEnter ()
    {
        NavigatorManager nav = NavigatorManager.Instance ;

        nav.SetCurrentRoom(roomRef);

        Continue ();
    }
   
    public override string GetSummary ()
    {
        RoomNode rm = MapNodeCanvas.GetRoom (roomRef);
        if (rm != null)
        {
            return "to " + rm.name;
        }
        return "";
    }
}
