/*
 * Turns off the AutomatedFacingController on the target transform, adding one first when it has
 * none, so the component exists but stays disabled; the block then continues.
 */
using Fungus;

[CommandInfo("NPC","DisableAutomatedFacing","DisableAutomatedFacing")]
public class DisableAutomatedFacing : Command
{
    [UnityEngine.SerializeField] private UnityEngine.Transform targetObjectToControl;
    public override void OnEnter()
    {
        AutomatedFacingController controller = targetObjectToControl.GetComponent<AutomatedFacingController>();

        if(controller == null)
        {
            controller = targetObjectToControl.gameObject.AddComponent<AutomatedFacingController>(); 
        }

        controller.enabled = false;

        Continue();
    }
}
