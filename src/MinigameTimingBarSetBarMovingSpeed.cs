/*
 * Passes the serialized speed to the assigned timing-bar minigame as its bar moving speed and
 * continues at once; the editor summary shows the speed.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame", "MinigameTimingBarSetBarMovingSpeed", "MinigameTimingBarSetBarMovingSpeed")]
public class MinigameTimingBarSetBarMovingSpeed : Command
{
    public MinigameTimingBarBase minigame;
    public float speed;
    public override void OnEnter()
    {
        minigame.SetBarMovingSpeed(speed);
        Continue();
    }

    public override string GetSummary()
    {
        return speed.ToString();
    }
}
