/*
 * Fungus command that sets the navigator's target room together with a target object name, then
 * continues. The summary shows the room's name when the reference resolves.
 */
using UnityEngine;
using Fungus;
using NodeEditorFramework.Standard;

using com.alvaren.asftu;

[CommandInfo("Navigator", "SetTargetRoom", "Set Target Room")]

public class SetTargetRoom : Command
{
    [SerializeField] protected RoomReference roomRef = new RoomReference (-1);
    /// <summary>
    /// This is passed as a plain name string. ClearTargetRoom passes an empty one through the same
    /// call.
    /// </summary>
    [SerializeField] protected string targetObject;

    public override void OnEnter ()
    {
        NavigatorManager nav = NavigatorManager.Instance ;

        nav.SetTargetRoom(roomRef, targetObject);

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
