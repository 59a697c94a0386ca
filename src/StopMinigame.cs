/*
 * Calls StopMinigame on the assigned minigame and continues at once; the editor summary shows the
 * minigame's name, or "Error : " when none is set.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame","StopMinigame", "StopMinigame")]
public class StopMinigame : Command
{
    [SerializeField] Minigame minigame;
    public override void OnEnter()
    {
        minigame.StopMinigame();
        Continue();
    }

    public override string GetSummary()
    {
        if(minigame != null)
        {
            return minigame.name;
        }
        return "Error : ";
    }
}
