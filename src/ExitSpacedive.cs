/*
 * Asks the spacedive manager singleton to exit spacedive toward the scene named by the serialized
 * load setting, then continues the block.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Space Singleton", "ExitSpacedive", "ExitSpacedive")]
public class ExitSpacedive : Command
{
    [SerializeField] public SceneLoadSetting sceneLoadSetting;
    public override void OnEnter()
    {
        SpacediveManager.Instance.ExitSpacedive(sceneLoadSetting.GetTargetSceneName());

        Continue();
    }
}
