/*
 * Fungus command that passes an array of patrol positions to the NPC, with a flag saying whether
 * they are relative, then continues.
 */
using UnityEngine;
using Fungus;


[CommandInfo("NPC", "SetNPCPatrolPosition", "SetNPCPatrolPosition")]

public class SetNPCPatrolPosition : Command
{
    public NPCController npc;
    
    /// <summary>
    /// Each entry is a single float, so each is one coordinate value rather than a full point.
    /// </summary>
    public float[] patrolingPosition;
    public bool positionIsRelative;
    
    public override void OnEnter ()
    {
        npc.SetPatrollingPosition(patrolingPosition, positionIsRelative);

        Continue ();
    }

    public override string GetSummary()
    {
        if(npc == null)
        {
            return "Error";
        }

        return npc.name;
    }

}
