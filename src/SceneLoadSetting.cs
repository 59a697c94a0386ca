/*
 * Serializable bundle of options for one scene transition. It holds the destination, where to
 * place the player, how to fade, the player's state afterwards, the load mode, and callbacks run
 * on load before and after saving.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using com.alvaren.asftu;

[System.Serializable]
public class SceneLoadSetting
{
    public TargetSceneToMoveType targetType;
    public string sceneName;
    public GateReference moveToGate;
    public RoomReference moveToRoom;
    public string moveToObjectName = "";
    public Vector2 moveToPosition;
    public bool isDirectLeft;

    public SceneLoad.SceneLoadFadeType fadeType;
    public bool hideLoadingAnimation = false;
    public Color fadeColor = Color.black;
    public float fadeTimer = 1f;

    public bool setPlayerAnimationToIdle = true;
    public bool playerControl = true;

    public bool automaticallySelectedPreviousObject = false;

    public LoadSceneMode loadSceneMode;
    public float waitTimer;
    public UnityAction<Scene, LoadSceneMode> onSceneLoadedActionBeforeSave;
    public UnityAction<Scene, LoadSceneMode> onSceneLoadedActionAfterSave;

    public string GetTargetSceneName()
    {
        // Resolves the scene from targetType. A gate gives its body object's name and a room gives
        // its own name; any other type gives an empty string.
        switch (targetType)
        {
            case TargetSceneToMoveType.SceneName:
                return sceneName;
            case TargetSceneToMoveType.Gate:

                return MapNodeCanvas.GetGate(moveToGate).body.name;
            case TargetSceneToMoveType.Room:
                return MapNodeCanvas.GetRoom(moveToRoom).name;
        }
        return "";
    }
}
