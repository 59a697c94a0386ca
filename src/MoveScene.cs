/*
 * Fungus command that passes its SceneLoadSetting and autosave flag to SceneLoad.MoveScene and
 * continues the flowchart in the same call; the summary shows the target scene name.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

[CommandInfo("Scene", "MoveScene", "Move to another scene")]
public class MoveScene : Command
{
    public SceneLoadSetting sceneLoadSetting = new SceneLoadSetting();

    public bool autoSave = true;
    public override void OnEnter()
    {
        SceneLoad.MoveScene(sceneLoadSetting, autoSave);
        Continue();
    }

    public override string GetSummary()
    {
        return sceneLoadSetting.sceneName;
    }
}
