/*
 * An event handler that runs its block when a Fungus message equals the assigned object's
 * FungusMessage exactly, ignoring case. With no object assigned, the expected message is empty.
 * OnSendFungusMessage rejects empty messages, so that handler never fires. GetSummary shows the
 * same string that is matched.
 */
using System;
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    [EventHandlerInfo("",
                      "Interactable Object Fungus Message",
                      "The block will execute when the player interact or collide with target object")]
    [AddComponentMenu("")]
    public class InteractableObjectFungusMessage : MessageReceived
    {
        public InteractableObject_FungusMessage interactableObject;
    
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

            return msg;
        }

    }
}
