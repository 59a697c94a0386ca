/*
 * Writes the chosen level into the global weather-level variable and, only when updateImmediately
 * is set, asks WeatherManager to update the weather now; otherwise only the stored value changes
 * before the command continues.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Space Singleton", "SetWeatherLevel", "0: sunny\n1: rainNormal\n2: rainHeavy\n3: cloudy")]
public class SetWeatherLevel : Command
{

    [SerializeField]
    private int level;
    [SerializeField]
    private bool updateImmediately;

    public override void OnEnter()
    {
        GlobalVariableLibrary.Instance.general_weatherLevel.RuntimeValue = level;
        if (updateImmediately)
        {
            WeatherManager.Instance.UpdateWeather();
        }
        Continue();
    }

    public override string GetSummary()
    {
        return level.ToString();
    }
}
