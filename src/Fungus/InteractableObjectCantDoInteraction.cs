/*
 * An event handler that runs its block when the Fungus message equals the object's FungusMessage
 * followed by "_CantDoInteraction", ignoring case. For example, "Door" expects
 * "Door_CantDoInteraction". With no object assigned, the suffix alone is still a non-empty
 * message, so the handler can still match "_CantDoInteraction".
 */
using System;
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    [EventHandlerInfo("",
                      "InteractableObjectCantDoInteraction",
                      "The block will execute when the player interact with an object.")]
    [AddComponentMenu("")]
    public class InteractableObjectCantDoInteraction : MessageReceived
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

            msg += "_CantDoInteraction";
            return msg;
        }

    }
}
