/*
 * Passes the serialized multiplier to TimeManager's secondary time-scale setter when the command
 * runs, then continues at once; the summary shows the multiplier.
 */
using UnityEngine;
using Fungus;

[CommandInfo("", "SetSecondaryTimeScaleMultiplier", "SetSecondaryTimeScaleMultiplier")]
public class SetSecondaryTimeScaleMultiplier : Command
{

    [SerializeField]
    private float timeScaleMultiplier;

    public override void OnEnter()
    {
        TimeManager.Instance.SetSecondaryTimeScaleMultiplier(timeScaleMultiplier);
        Continue();
    }

    public override string GetSummary()
    {
        return timeScaleMultiplier.ToString();
    }
}
