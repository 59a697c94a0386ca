/*
 * Switches WeatherManager's activity on or off from the serialized flag when the command runs,
 * then continues at once; the summary shows the flag.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Space Singleton", "SetWeatherManager", "SetWeatherManager")]
public class SetWeatherManager : Command
{
    [SerializeField]
    private bool active;

    public override void OnEnter()
    {
        WeatherManager.Instance.SetActivity(active);
        Continue();
    }

    public override string GetSummary()
    {
        return active.ToString();
    }
}
