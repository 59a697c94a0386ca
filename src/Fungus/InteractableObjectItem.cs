/*
 * An event handler that runs its block when an item is used on an object. The expected message is
 * the object's FungusMessage, then "_", then the item's asset name. For example, "Door" and "Key"
 * give "Door_Key". Either part may be missing; with neither, the message is empty and never
 * matches.
 */
using System;
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    [EventHandlerInfo("",
                      "Interactable Object Item",
                      "The block will execute when the player use item on an object.")]
    [AddComponentMenu("")]
    public class InteractableObjectItem : MessageReceived
    {
        public InteractableObject interactableObject;
        public InteractionItemObject item;
    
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

            if (item != null)
            {
                msg += "_" + item.name;
            }

            return msg;
        }

    }
}
