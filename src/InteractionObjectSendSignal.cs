/*
 * Three Fungus commands that change how interactable objects are offered to the player: one opens
 * the player's interaction menu for an object, one replaces an object's list of interaction
 * options, and one rewrites where the player stands to interact. Each applies its serialized
 * values in OnEnter and continues the block at once, and each editor summary shows "Error" until
 * an object is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Interaction", "OpenInteractionMenu", "OpenInteractionMenu")]
public class OpenInteractionMenu : Command
{
    [SerializeField] private InteractableObject interactableObject = null;
    [SerializeField] private List<InteractionOptionType> interactionOptionList;
    [SerializeField] private bool enableCancel = true;
    [SerializeField] private Vector2 offsetPosition;
    [SerializeField] private bool changeStateToIdle = true;
    public override void OnEnter()
    {
        // The player controller singleton gets all five settings unchanged; offsetPosition and the
        // two flags are passed straight through.
        PlayerController.Instance.OpenInteractionMenu(interactableObject, interactionOptionList, enableCancel, offsetPosition,changeStateToIdle);

        Continue();
    }

    public override string GetSummary()
    {
        if(interactableObject == null)
        {
            return "Error";
        }
        return interactableObject.name;
    }
}

[CommandInfo("Interaction", "SetInteraction", "SetInteraction")]
public class SetInteraction : Command
{
    public InteractableObject_OpenInteractionMenu interactableObject = null;

    public List<InteractionOptionType> interactionOptionList = new List<InteractionOptionType>();

    public override void OnEnter()
    {
        // A new list is built from this command's list, so later edits to the object's list do not
        // reach the command's serialized data.
        interactableObject.interactionOptionList = new List<InteractionOptionType>(interactionOptionList);
        Continue();
    }

    public override string GetSummary()
    {
        if (interactableObject == null)
        {
            return "Error";
        }
        return interactableObject.name;
    }
}

[CommandInfo("Interaction", "SetInteractionPosition", "SetInteractionPosition")]
public class SetInteractionPosition : Command
{
    public InteractableObject interactableObject = null;
    [SerializeField] protected Vector2 position = Vector2.zero;
    [SerializeField] protected bool positionIsRelative = true;
    [SerializeField] protected bool positionIsRelativeToDirection = true;
    [SerializeField] protected bool canBeFlipped = true;

    public override void OnEnter()
    {
        // All four settings are overwritten together, so the defaults here replace any earlier
        // values on the object.
        interactableObject.interactPosition = position;
        interactableObject.interactPositionIsRelative = positionIsRelative;
        interactableObject.interactPositionIsRelativeToDirection = positionIsRelativeToDirection;
        interactableObject.canBeFlipped = canBeFlipped;

        Continue();
    }

    public override string GetSummary()
    {
        if (interactableObject == null)
        {
            return "Error";
        }
        // The summary is the name, then the position, then [R], [D] and [F] for each flag that is
        // set.
        return interactableObject.name + " " + position.ToString() + (positionIsRelative ? " [R]" : " ") + (positionIsRelativeToDirection ? "[D]" : "") + (canBeFlipped ? "[F]" : "");
    }
}
