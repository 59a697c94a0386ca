/*
 * Fungus command that turns an NPC's patrolling on or off and continues.
 */
using UnityEngine;
using Fungus;


[CommandInfo("NPC", "SetNPCPatroling", "Set NPC Patrolling on or off")]

public class SetNPCPatroling : Command
{
    [SerializeField] NPCController npc;
    [SerializeField] bool isPatrolling;
    
    public override void OnEnter ()
    {
        npc.SetPatrolling(isPatrolling);

        Continue ();
    }

    public override string GetSummary()
    {
        string result = "";

        // Unity's bool conversion treats a destroyed NPC the same as an unassigned one.
        if(!npc)
        {
            result="No NPC Found";
        }
        else
        {
            // This builds a label like "<name> is not patrolling" from the GameObject's name. The
            // "not " part is inserted only when isPatrolling is false.
            result += npc.gameObject.name + " is ";
            if(!isPatrolling)
            {
                result +="not ";
            }
            
            result += "patrolling";
        }

        return result;
    }

}
