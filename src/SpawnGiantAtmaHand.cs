/*
 * Calls Spawn on the assigned MinigameGiantAtmaAvoider_Hand and continues at once; the editor
 * summary shows its name, or nothing when unassigned.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame/GiantAtmaAvoider", "SpawnGiantAtmaHand", "SpawnGiantAtmaHand")]
public class SpawnGiantAtmaHand : Command
{
    public MinigameGiantAtmaAvoider_Hand hand;
    public override void OnEnter()
    {
        hand.Spawn();
        Continue();
    }

    public override string GetSummary()
    {
        if(hand != null)
        {
            return hand.name;
        }
        return "";
    }
}
