/*
 * Records unlocked achievements by asset name in the save data and reports them to Steam.
 * Unlocking by name loads an AchievementData asset from the Resources folder named by
 * RESOURCE_PATH. Its asset name is added to the saved list if it is not already there. Then its
 * steamId is set on Steam and the stats are stored. TryToUnlockAllAchievedAchievement sends the
 * saved list to Steam again, so unlocks recorded while Steam was not initialized reach Steam on a
 * later call.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

[CreateAssetMenu]
public class AchievementData : ScriptableObject
{
    [SerializeField]
    public string steamId;
    
    [SerializeField]
    public string xboxId;
}

public static class AchievementManager
{
    /// <summary>
    /// This is the folder under Resources where the assets are looked up. It is public and not
    /// readonly, so any code can change it.
    /// </summary>
    public static string RESOURCE_PATH = "Achievement";
    
    private static AchievementData GetAchievementData(string achievementName)
    {
        return Resources.Load<AchievementData>(RESOURCE_PATH + "/" +achievementName);
    }
    
    public static void UnlockAchievement(AchievementData achievement)
    {
        // The Contains check keeps names in the saved list unique. The Steam call below still runs
        // when the name was already saved.
        if (!AsftuSaveManager.Instance.mainData.UnlockedAchievements.Contains(achievement.name))
        {
            AsftuSaveManager.Instance.mainData.UnlockedAchievements.Add(achievement.name);
        }

        UnlockAchievementInternal(achievement);
        
    }
    
    public static void UnlockAchievement(string achievementName)
    {
        AchievementData achievement = GetAchievementData(achievementName);
        // An unknown name makes Resources.Load return null, so nothing is saved or sent.
        if (achievement != null)
        {
            UnlockAchievement(achievement);
        }
    }
    
    private static void UnlockAchievementInternal(AchievementData achievement)
    {
        
        string steamId = achievement.steamId;
        
        // When Steam is not initialized, the unlock is only logged, but any name added to the save
        // data stays there.
        if (SteamManager.Initialized)
        {
            if (SteamUserStats.SetAchievement(steamId))
            {
                Debug.Log("Achievement: " + steamId);

                SteamUserStats.StoreStats();
            }
            else
            {
                Debug.Log("Error Achievement: " + steamId);
            }


        }
        else
        {
            Debug.Log("Steam Failed: " + steamId);
        }
    }

    public static void TryToUnlockAllAchievedAchievement()
    { 
        foreach (var unlockedAchievementName in AsftuSaveManager.Instance.mainData.UnlockedAchievements)
        {
            AchievementData achievement = GetAchievementData(unlockedAchievementName);
            if (achievement == null) continue;
            
            UnlockAchievementInternal(achievement);
        }
    }
    
    public static void ResetAllAchievements()
    {
        AsftuSaveManager.Instance.mainData.UnlockedAchievements = new List<string>();
        
        foreach (var achievement in Resources.LoadAll<AchievementData>(RESOURCE_PATH))
        {
            SteamUserStats.ClearAchievement(achievement.steamId);
            SteamUserStats.StoreStats();
        }
    }

    public static void UnlockAllAchievements()
    {
        foreach (var achievement in Resources.LoadAll<AchievementData>(RESOURCE_PATH))
        {
            UnlockAchievement(achievement);
        }
    }
}
