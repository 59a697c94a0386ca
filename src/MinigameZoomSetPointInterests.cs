/*
 * Gives the assigned zoom minigame its array of points of interest and continues.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame", "MinigameZoomSetPointInterests", "MinigameZoomSetPointInterests")]
public class MinigameZoomSetPointInterests : Command
{
    [SerializeField] private MinigameZoom minigameZoom = null;
    [SerializeField] private Transform[] pointInterests = null;
    public override void OnEnter()
    {
        minigameZoom.SetPointInterests(pointInterests);
        Continue();
    }

    /// <summary>
    /// Lists the names of assigned points, each followed by ", "; empty or destroyed entries are
    /// skipped, and a null array gives an empty string.
    /// </summary>
    public override string GetSummary()
    {
        string s = "";
        if (pointInterests != null)
        {
            foreach (var item in pointInterests)
            {
                if(item)
                {
                    s += item.name + ", ";
                }
            }
        }
        return s;
    }
}
