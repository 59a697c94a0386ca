/*
 * Sets the Active flag of the assigned interactable object to the enable value and continues; with
 * no object assigned nothing changes and the block still continues.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Interaction", "EnableInteraction", "EnableInteraction")]
public class EnableInteraction : Command
{
    [SerializeField] private InteractableObject interactableObject = null;
    [SerializeField]private bool enable = false;

    public override void OnEnter()
    {
        if(interactableObject != null)
        {
            interactableObject.Active = enable;
        }
        Continue();
    }

    public override string GetSummary()
    {
        if(interactableObject == null)
        {
            return "Error";
        }

        return interactableObject.name + " " + enable;
    }
}
