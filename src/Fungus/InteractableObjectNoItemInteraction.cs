/*
 * An event handler that runs its block when the Fungus message equals the object's FungusMessage
 * followed by "_NoItemInteraction", ignoring case. For example, "Chest" expects
 * "Chest_NoItemInteraction". The suffix is always added, so even without an object the expected
 * message is non-empty.
 */
using System;
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    [EventHandlerInfo("",
                      "InteractableObjectNoItemInteraction",
                      "The block will execute when the player use item on an object.")]
    [AddComponentMenu("")]
    public class InteractableObjectNoItemInteraction : MessageReceived
    {
        public InteractableObject interactableObject;
    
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

            msg += "_NoItemInteraction";

            return msg;
        }

    }
}
