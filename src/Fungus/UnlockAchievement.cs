/*
 * A Fungus command that passes the configured achievement asset to
 * AchievementManager.UnlockAchievement and continues immediately without waiting. The summary
 * shows the asset's name or an error.
 */
using UnityEngine;

namespace Fungus
{

    [CommandInfo("Space Singleton",
                 "UnlockAchievement",
                 "UnlockAchievement")]
    public class UnlockAchievement : Command
    {
        [SerializeField] private AchievementData achievement;

        public override void OnEnter()
        {
            AchievementManager.UnlockAchievement(achievement);
            Continue();
        }

        public override string GetSummary()
        {
            if (achievement != null)
            {
                return achievement.name;
            }
            return "Error: no achievement";
        }
        
    }
}
