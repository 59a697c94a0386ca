/*
 * An event handler that runs its block when a Fungus message names the gate this gate leads to.
 * The expected message is "GoTo_" plus the name of the target gate's body, looked up through
 * MapNodeCanvas.GetGate. Matching ignores case.
 */
using System;
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    [EventHandlerInfo("",
                      "GoTo",
                      "The block will execute when the player trying to move to another scene")]
    [AddComponentMenu("")]
    public class GoTo : MessageReceived
    {
        public Gate gate;
    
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

            // Without a gate or a target reference the message stays empty, and an empty message
            // never matches.
            if (gate != null && gate.targetGateReferenceToMove != null)
            {
                msg += "GoTo_" + MapNodeCanvas.GetGate(gate.targetGateReferenceToMove).body.name;
            }

            return msg;
        }

    }
}
