/*
 * Fungus command that calls AchievementManager.ResetAllAchievements and then continues the block.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Space Singleton", "ResetAllAchievements", "ResetAllAchievements")]

public class ResetAllAchievements : Command
{
    public override void OnEnter ()
    {
        AchievementManager.ResetAllAchievements();
        Continue ();
    }
}
