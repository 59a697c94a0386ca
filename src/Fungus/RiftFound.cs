/*
 * An event handler for the rift-finding minigame that runs its block when the rift's found message
 * arrives, ignoring case.
 */
using System;
using UnityEngine;

namespace Fungus
{
    [EventHandlerInfo("Minigame/RiftFinding",
                      "RiftFound",
                      "RiftFound")]
    [AddComponentMenu("")]
    public class RiftFound : MessageReceived
    {
        public MinigameRiftFinding_Rift rift;
    
        public override bool OnSendFungusMessage (string message)
        {
            // Matching uses the string the rift itself provides. GetMessage builds the summary
            // text separately, from "RiftFound_" and the rift's name.
            string msg = rift.GetRiftFoundFungusMessage();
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
                msg += "RiftFound_" + rift.name;
            }

            return msg;
        }

    }
}
