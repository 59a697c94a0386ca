/*
 * Fungus command that clears the navigator's target room by passing a null room and an empty
 * target object name, then continues.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Navigator", "ClearTargetRoom", "ClearTargetRoom")]

public class ClearTargetRoom : Command
{
    public override void OnEnter ()
    {
        NavigatorManager nav = NavigatorManager.Instance ;        
        nav.SetTargetRoom(null, "");

        Continue ();
    }
   
}
