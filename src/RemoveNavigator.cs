/*
 * Fungus command that passes two flags to NavigatorManager.RemoveNavigator, then continues.
 */
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Navigator", "RemoveNavigator", "RemoveNavigator")]

public class RemoveNavigator : Command
{
    public bool clearTargetRoom = true;
    public bool setCurrentNavigatorNull = true;

    public override void OnEnter ()
    {
        // The arguments go in as setCurrentNavigatorNull first and clearTargetRoom second, the
        // reverse of the field order.
        NavigatorManager.Instance.RemoveNavigator(setCurrentNavigatorNull, clearTargetRoom);

        Continue ();
    }
   
}
