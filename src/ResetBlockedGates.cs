/*
 * Fungus command that resets the map's blocked gates and then asks NavigatorManager to update its
 * path so the change is picked up.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Navigator", "ResetBlockedGates", "Reset Blocked Gates")]

public class ResetBlockedGates : Command
{
    public override void OnEnter ()
    {
        MapNodeCanvas.ResetBlockedGates ();
        NavigatorManager.Instance.UpdatePath();
        Continue ();
    }
   
}
