/*
 * An event handler that runs its block when a Fungus message names both the object and a kind of
 * interaction, ignoring case.
 */
using System;
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    [EventHandlerInfo("",
                      "Interactable Object Interaction",
                      "The block will execute when the player interact with an object.")]
    [AddComponentMenu("")]
    public class InteractableObjectInteraction : MessageReceived
    {
        public InteractableObject interactableObject;
        public InteractionOptionType interactionType = InteractionOptionType.Interact;
    
        public override bool OnSendFungusMessage (string message)
        {
            string msg = GetMessage();
            if (!string.IsNullOrEmpty(msg) &&
                msg.Equals(message, StringComparison.OrdinalIgnoreCase))
            {
                ExecuteBlock();
                return true;
            }
            return false;
        }
        
        public override string GetSummary()
        {
            return GetMessage();
        }

        public string GetMessage()
        {
            string msg = "";

            if (interactableObject != null)
            {
                msg += interactableObject.FungusMessage;
            }

            // The expected message is the object's FungusMessage, an underscore, the interaction
            // type's enum name, then message. For example, "Door" with Interact and an empty
            // message gives "Door_Interact". Because of the underscore and type name, the result
            // is never empty.
            return msg + "_" + interactionType.ToString() + message;
        }

    }
}
