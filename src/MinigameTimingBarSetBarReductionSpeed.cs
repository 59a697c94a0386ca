/*
 * Passes the serialized speed to the assigned timing-bar minigame as its bar reduction speed and
 * continues; the editor summary shows the speed.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame", "MinigameTimingBarSetBarReductionSpeed", "MinigameTimingBarSetBarReductionSpeed")]
public class MinigameTimingBarSetBarReductionSpeed : Command
{
    public MinigameTimingBarBase minigame;
    public float speed;
    public override void OnEnter()
    {
        minigame.SetBarReductionSpeed(speed);
        Continue();
    }

    public override string GetSummary()
    {
        return speed.ToString();
    }
}
