/*
 * Fungus command that pauses the current navigator when the BooleanData is true and otherwise
 * returns it to idle, then continues.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Navigator", "SetNavigatorPauseState", "SetNavigatorPauseState")]

public class SetNavigatorPauseState : Command
{
    public BooleanData pause;

    public override void OnEnter ()
    {
        // The if tests pause through BooleanData's conversion to bool, so it reads the variable's
        // current value each time the command runs.
        if(pause) NavigatorManager.Instance.CurrentNavigator.Pause();

        else NavigatorManager.Instance.CurrentNavigator.ChangeStateToIdle(false);
        
        Continue ();
    }

    public override string GetSummary()
    {
        if(pause==false)
        {
            return "false";
        }
        return "true";
    }

}
