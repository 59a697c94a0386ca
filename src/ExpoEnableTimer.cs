/*
 * Sets the static runTimer flag on ExpoManager to the serialized value, true by default, and
 * continues; the editor summary shows that value.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Space Singleton","ExpoEnableTimer","ExpoEnableTimer")]
public class ExpoEnableTimer : Command
{
    [SerializeField] bool enable=true;
    public override void OnEnter()
    {
        ExpoManager.runTimer = enable;

        Continue();
    }

    public override string GetSummary()
    {
        return enable.ToString();
    }
}
