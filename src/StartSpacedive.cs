/*
 * Hands the target NPC, the scene name from the SceneLoadSetting and the isRayaTitan flag to
 * SpacediveManager, then continues at once; the summary shows the NPC name, or is empty when none
 * is set.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Space Singleton", "StartSpacedive", "StartSpacedive")]
public class StartSpacedive : Command
{
    [SerializeField] NPCController targetNPC;
    [SerializeField] SceneLoadSetting targetScene;
    [SerializeField] bool isRayaTitan;

    public override void OnEnter()
    {
        SpacediveManager.Instance.StartSpacedive(targetNPC, targetScene.GetTargetSceneName(), isRayaTitan);
        Continue();
    }

    public override string GetSummary()
    {
        if (targetNPC != null)
        {
            return targetNPC.name;
        }
        return "";
    }
}
