// Stand-in for Steamworks.NET and its SteamManager script (not rebuilt): no Steam client is reached. Steam is
// always initialized here and keeps the achievements in memory.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => true;
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            if (string.IsNullOrEmpty(pchName)) return false;
            achieved.Add(pchName);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            if (string.IsNullOrEmpty(pchName)) return false;
            achieved.Remove(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName ?? "");
            return !string.IsNullOrEmpty(pchName);
        }

        /// <summary>Sends the achievements to the server: there is none, so nothing is lost by not sending.</summary>
        public static bool StoreStats() => true;
    }
}
