/*
 * Fungus command that pauses or resumes an NPC's patrol through SetPaused and continues. The
 * summary reads "<name> paused" or "<name> not paused", or "Error" when no NPC is set.
 */
using UnityEngine;
using Fungus;


[CommandInfo("NPC", "SetNPCPatrolPaused", "SetNPCPatrolPaused")]

public class SetNPCPatrolPaused : Command
{
    public NPCController npc;
    public bool paused;
    
    public override void OnEnter ()
    {
        npc.SetPaused(paused);

        Continue ();
    }

    public override string GetSummary()
    {
        if(npc == null)
        {
            return "Error";
        }

        return npc.name + (paused?" paused":" not paused");
    }

}
