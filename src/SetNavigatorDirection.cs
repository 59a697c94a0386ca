/*
 * Fungus command that sets flipX directly on the current navigator's sprite renderer and
 * continues. The summary is the flag as True or False.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Navigator", "Set Navigator direction", "Set navigator direction")]

public class SetNavigatorDirection : Command
{
    public bool flipX = false;

    public override void OnEnter ()
    {
        NavigatorManager.Instance.CurrentNavigator.Sr.flipX = flipX;
        
        Continue ();
    }

    public override string GetSummary()
    {            
        return flipX.ToString();
    }
}
