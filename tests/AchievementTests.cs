/*
 * Checks the achievement flow from boot to reset. An entry already in the main data's
 * UnlockedAchievements list is set on Steam when the game boots. A scene then builds one flowchart
 * whose blocks unlock a single achievement, unlock all of them, and reset all of them. The blocks
 * run in the order shown because each assertion depends on the saved list and Steam state the
 * earlier blocks left behind.
 */
using Fungus;
using Steamworks;
using UnityEngine;
using Xunit;

// Achievements, recorded once in the main data and set on Steam (the stand-in keeps them in memory).
public class AchievementTests : GameTest
{
    /// <summary>
    /// True only when the Steam query succeeds and reports the achievement as achieved, so a failed
    /// query counts as not unlocked.
    /// </summary>
    static bool OnSteam(string id) => SteamUserStats.GetAchievement(id, out var achieved) && achieved;

    [Fact]
    public void AchievementsAreRecordedOnceSentToSteamAndSentAgainAtBoot()
    {
        // Clearing first means the later check proves that booting sets the saved achievement,
        // rather than seeing a value left over from earlier.
        SteamUserStats.ClearAchievement("ACH_WATCH_TV");
        AsftuSaveManager.Instance.mainData.UnlockedAchievements.Add("WatchTV");
        BootWithSavedLanguage();
        Assert.True(OnSteam("ACH_WATCH_TV"));

        Flowchart flowchart = null;
        Scene("Achievements", () =>
        {
            var go = new GameObject("Flowchart");
            flowchart = go.AddComponent<Flowchart>();
            Block Add(string name, params Command[] commands)
            {
                var block = go.AddComponent<Block>();
                block.BlockName = name;
                block.CommandList.AddRange(commands);
                return block;
            }
            var unlock = go.AddComponent<Fungus.UnlockAchievement>();
            unlock.Set("achievement", Resources.Load<AchievementData>("Achievement/CompletePrologue"));
            Add("Prologue", unlock);
            Add("All", go.AddComponent<UnlockAllAchievements>());
            Add("Reset", go.AddComponent<ResetAllAchievements>());
        });
        // Holds a reference to the live list, so the assertions below see entries added after this
        // line.
        var saved = AsftuSaveManager.Instance.mainData.UnlockedAchievements;

        flowchart.ExecuteBlock("Prologue");
        // Running the block a second time checks that an achievement already recorded is not added
        // again.
        flowchart.ExecuteBlock("Prologue");
        Assert.Equal(new[] { "WatchTV", "CompletePrologue" }, saved);
        Assert.True(OnSteam("ACH_COMPLETE_PROLOGUE"));

        flowchart.ExecuteBlock("All");
        // Only CompleteChapter1 is added, so unlock-all leaves existing entries in place without
        // duplicating them.
        Assert.Equal(new[] { "WatchTV", "CompletePrologue", "CompleteChapter1" }, saved);

        flowchart.ExecuteBlock("Reset");
        Assert.Empty(AsftuSaveManager.Instance.mainData.UnlockedAchievements);
        Assert.False(OnSteam("ACH_WATCH_TV") || OnSteam("ACH_COMPLETE_PROLOGUE") || OnSteam("ACH_COMPLETE_CHAPTER_1"));
    }
}
