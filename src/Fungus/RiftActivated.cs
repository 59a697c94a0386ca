/*
 * An event handler for the rift-finding minigame that runs its block when the rift's activation
 * message arrives, ignoring case.
 */
using System;
using UnityEngine;

namespace Fungus
{
    [EventHandlerInfo("Minigame/RiftFinding",
                      "RiftActivated",
                      "RiftActivated")]
    [AddComponentMenu("")]
    public class RiftActivated : MessageReceived
    {
        public MinigameRiftFinding_Rift rift;
    
        public override bool OnSendFungusMessage (string message)
        {
            // Matching uses the string the rift itself provides. GetMessage builds the summary
            // text separately, from "RiftActivated_" and the rift's name.
            string msg = rift.GetRiftActivatedFungusMessage();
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

            if (rift != null)
            {
                msg += "RiftActivated_" + rift.name;
            }

            return msg;
        }

    }
}
