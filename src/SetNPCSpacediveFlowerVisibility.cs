/*
 * Fungus command that shows or hides the spacedive flower on an NPC. It plays a sound through
 * AudioManager only when showing the flower with playVisibleSfx set.
 */
using UnityEngine;
using Fungus;


[CommandInfo("NPC", "SetNPCSpacediveFlowerVisibility", "SetNPCSpacediveFlowerVisibility")]

public class SetNPCSpacediveFlowerVisibility : Command
{
    [SerializeField] NPCController npc;
    [SerializeField] bool visible;
    [SerializeField] bool playVisibleSfx;

    public override void OnEnter ()
    {
        npc.spacediveFlower.SetVisibility(visible);
        // Hiding never plays the sound, even with playVisibleSfx on.
        if (visible && playVisibleSfx)
        {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Flower_Checkpoint");
        }

        Continue ();
    }

    public override string GetSummary()
    {
        string result = "";

        if(!npc)
        {
            result="No NPC Found";
        }
        else
        {
            // The label is the NPC's name plus True or False, e.g. "<name> True".
            result += npc.gameObject.name + " " + visible.ToString();
        }

        return result;
    }
}
