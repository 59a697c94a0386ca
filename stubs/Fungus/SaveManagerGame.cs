// Stand-in for Fungus (not rebuilt): the part of this game's SaveManager that reaches into the game. A save
// point also holds the SessionData (play time included), the blocked map gates and the GlobalFlowchart's once-only
// commands met; loading a slot restores them with the variables and moves to the saved scene through SceneLoad.
using System.Collections.Generic;
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    public partial class SaveManager
    {
        partial void SaveGameState()
        {
            history.sessionData = JsonUtility.ToJson(AsftuMainManager.CurrentSessionData);
            history.playTime = AsftuMainManager.CurrentSessionData.playTime;
            history.blockedGateIds = MapNodeCanvas.GetBlockedGateIdList();
            history.encounteredCommandOnceList = new List<string>(GlobalFlowchart.GetFlowchart().encounteredCommandOnceList);
        }

        public void Load(string key) => Load(AsftuSaveManager.Instance.GetFungusSaveDataWithKey(key));

        /// <summary>The saved scene's flowcharts get their variables back once it has loaded.</summary>
        partial void LoadGameState()
        {
            GlobalFlowchart.GetFlowchart().encounteredCommandOnceList = new List<string>(history.encounteredCommandOnceList);
            AsftuMainManager.CurrentSessionData = JsonUtility.FromJson<SessionData>(history.sessionData);
            AsftuMainManager.CurrentSessionData.RepairData();
            MapNodeCanvas.SetBlockedGatesFromIdList(history.blockedGateIds);
            SceneLoad.MoveScene(new SceneLoadSetting
            {
                sceneName = history.sceneName,
                fadeType = SceneLoad.SceneLoadFadeType.Fade,
                onSceneLoadedActionBeforeSave = (scene, mode) => RestoreVariables(scene.name),
            });
        }
    }
}
