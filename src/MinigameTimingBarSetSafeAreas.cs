/*
 * Hands the serialized array of safe-area percentages to the assigned timing-bar minigame and
 * continues.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame", "MinigameTimingBarSetSafeAreas", "MinigameTimingBarSetSafeAreas")]
public class MinigameTimingBarSetSafeAreas : Command
{
    public MinigameTimingBarBase minigame;
    public float[] safeAreaPercentages = new float[1];
    public override void OnEnter()
    {
        minigame.ChangeSafeAreaPercentages(safeAreaPercentages);
        Continue();
    }

    /// <summary>
    /// Each value is followed by ", ", so {0.2, 0.5} gives "0.2, 0.5, " and an empty array gives an
    /// empty string.
    /// </summary>
    public override string GetSummary()
    {
        string s = "";
        foreach (var item in safeAreaPercentages)
        {
            s += item + ", ";
        }
        return s;
    }
}
