/*
 * Fungus command that sets the blocked state of one map gate and then asks NavigatorManager to
 * update its path.
 */
using UnityEngine;
using Fungus;
using NodeEditorFramework;
using com.alvaren.asftu;

[CommandInfo("Navigator", "SetGateBlock", "Set Gate Block")]

public class SetGateBlock : Command
{
    [SerializeField] protected GateReference gateReference;
    [SerializeField] protected bool block = false ;

    public override void OnEnter ()
    {
        GateConnectionKnob gate = MapNodeCanvas.GetGate (gateReference);
        if (gate != null)
        {
            gate.Blocked = block;
            // The first connected knob gets the same state so both ends of the link agree. Any
            // further connections are left untouched.
            if (gate.connected ()) gate.connections [0].Blocked = block;
        }
        // This runs even when the gate reference resolves to nothing.
        NavigatorManager.Instance.UpdatePath();
        Continue ();
    }

    public override string GetSummary ()
    {
        GateConnectionKnob gate = MapNodeCanvas.GetGate (gateReference);
        if (gate != null)
        {
            return gate.body.name + " " + gate.name;
        }
        return "";
    }
}
