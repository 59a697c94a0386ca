/*
 * Fungus command that moves to another scene through the assigned Gate. It builds a gate-type
 * SceneLoadSetting from the gate's target reference and direction, with the eye fade and autosave
 * on, then continues in the same call.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

[CommandInfo("Scene", "MoveSceneUsingGate", "Move to another scene")]
public class MoveSceneUsingGate : Command
{
    public Gate gate;
    public override void OnEnter()
    {
        SceneLoad.MoveScene(new SceneLoadSetting()
        {
            targetType = TargetSceneToMoveType.Gate,
            moveToGate = gate.targetGateReferenceToMove,
            isDirectLeft = InteractableObject_MoveScene.GetDirection(gate.setDirection),
            fadeType = SceneLoad.SceneLoadFadeType.Eye
        }, true);
        Continue();
    }
    
    public override string GetSummary()
    {
        string summary = "";
        if (gate != null)
        {
            summary += gate.name;
        }
        return summary;
    }
}
