/*
 * Fungus command that makes one object keep facing either the player or another object, adding an
 * AutomatedFacingController on first use. OnEnter enables that controller and sets its target.
 * GetSummary builds the editor label from the same three fields.
 */
using UnityEngine;
using Fungus;

[CommandInfo("NPC", "EnableAutomatedFacing", "EnableAutomatedFacing")]

public class EnableAutomatedFacing : Command
    {
    [SerializeField] Transform targetObjectToControl;
    [SerializeField]  public AutomatedFacingController.TargetType targetType;
    [SerializeField] Transform targetObjetToFace;
    
    public override void OnEnter ()
    {
        AutomatedFacingController controller = targetObjectToControl.GetComponent<AutomatedFacingController>();

        // A controller already on the object is reused, so running the command again does not
        // stack components.
        if(controller==null)
        { 
            controller = targetObjectToControl.gameObject.AddComponent<AutomatedFacingController>();
        }

        controller.enabled = true ;

        switch(targetType)
        {
            case AutomatedFacingController.TargetType.Player:
                controller.SetTargetToPlayer();
                break;
            case AutomatedFacingController.TargetType.Object:
                controller.SetTargetToObject(targetObjetToFace);
                break;
        }

        Continue ();
    }

    public override string GetSummary()
    {
        string result = "";

        if(targetObjectToControl !=null) 
        {
            result += targetObjectToControl.name + " To ";

            result += targetType.ToString();

            // An Object target with nothing to face replaces the whole label, e.g. "Door To
            // Object" becomes "Error: no object".
            if(targetType == AutomatedFacingController.TargetType.Object)
            {
                if (targetObjetToFace) result += " " + targetObjetToFace.name;
                else result = "Error: no object";
            }
        }
        else 
        {
            result = "Error: no object";
        }

        return result;
    }

}
