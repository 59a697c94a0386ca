/*
 * A Fungus command that asks AchievementManager to unlock every achievement and then continues
 * immediately.
 */
using UnityEngine;

namespace Fungus
{

    [CommandInfo("Space Singleton",
                 "UnlockAllAchievements",
                 "UnlockAllAchievements")]
    public class UnlockAllAchievements : Command
    {
        public override void OnEnter()
        {
            AchievementManager.UnlockAllAchievements();
            Continue();
        }
        
    }
}
