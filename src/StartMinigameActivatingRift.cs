/*
 * Finds the first MinigameRiftFinding in the scene, starts its rift-activation step for the
 * assigned rift, then continues; the summary shows the rift's name.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame/RiftFinding","StartMinigameActivatingRift","StartMinigameActivatingRift")]
public class StartMinigameActivatingRift : Command
{
    public MinigameRiftFinding_Rift rift;

    public override void OnEnter()
    {
        GameObject.FindObjectOfType<MinigameRiftFinding>().StartMinigameActivatingRift(rift);

        Continue();
    }
    public override string GetSummary()
    {
        if(rift != null)
        {
            return rift.name;
        }
        return "";
    }
}
