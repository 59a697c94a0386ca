/*
 * Fungus command that sets flipX on an NPC's SpriteRenderer by comparing only the x positions of
 * the NPC and the player.
 */
using UnityEngine;
using Fungus;


[CommandInfo("NPC", "Look At Player", "Set NPC Patrolling on or off")]

public class LookAtPlayer : Command
{
    [SerializeField] Transform npc;
    
    public override void OnEnter ()
    {
        float playerPositionX = com.alvaren.asftu.PlayerController.Instance.transform.position.x;
        float npcPositionX = npc.transform.position.x;
        SpriteRenderer sr = npc.GetComponent<SpriteRenderer>();
        bool faceLeft = false;

        // NPC at x 2 and player at x 5 gives flipX false. Equal x values fall to the else branch,
        // so flipX becomes true.
        if(npcPositionX < playerPositionX)
        {

            faceLeft = false;
        }
        else
        {

            faceLeft = true;
        }

        sr.flipX = faceLeft;

        Continue ();
    }

    public override string GetSummary()
    {
        if(npc) return npc.name;
        return "no npc";
    }

}
