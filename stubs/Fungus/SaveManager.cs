// Stand-in for Fungus (not rebuilt): SaveManager and SaveHistory as this game's copy of Fungus had them. The
// history holds the latest save point: its key, description, chapter and scene, when it was made, and the
// values of every flowchart's variables (the global ones live on the persistent GlobalFlowchart). The game's
// own state and moving to the saved scene are in SaveManagerGame.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Fungus
{
    [Serializable]
    public class SaveHistory
    {
        public string key = "", description = "", chapter = "", sceneName = "";
        public long modified;
        public double playTime;
        public List<StringVar> variables = new List<StringVar>();
        public string sessionData = "";
        public List<int> blockedGateIds = new List<int>();
        public List<string> encounteredCommandOnceList = new List<string>();

        public static SaveHistory Duplicate(SaveHistory history) => JsonUtility.FromJson<SaveHistory>(JsonUtility.ToJson(history));
    }

    public partial class SaveManager : MonoBehaviour
    {
        SaveHistory history = new SaveHistory();

        public SaveHistory GetSaveHistory() => history;
        public bool CheckIfThereIsSavePoint() => history.sceneName != "";

        // The one caller of this form (SceneLoad) passes the chapter as the description.
        public void AddSavePoint(string key, string description) => AddSavePoint(key, description, description);

        public void AddSavePoint(string key, string description, string chapter)
        {
            history.key = key;
            history.description = description;
            history.chapter = chapter;
            // Every caller passes as key the scene to come back to: the room entered, the active scene, or the room
            // an AsftuSavePoint names (a room's name is its scene's name: SceneLoadSetting.GetTargetSceneName).
            history.sceneName = key;
            history.modified = DateTime.Now.Ticks;
            history.variables = (from f in FindObjectsOfType<Flowchart>()
                                 from v in f.Variables
                                 let value = v.GetValue() as IConvertible
                                 where value != null
                                 select new StringVar { Key = f.name + "/" + v.Key, Value = value.ToString(CultureInfo.InvariantCulture) }).ToList();
            SaveGameState();
        }

        partial void SaveGameState();

        /// <summary>The global variables come back at once; the game's state and scene with LoadGameState.</summary>
        public void Load(FungusSaveData saveData)
        {
            if (saveData == null) return;
            history = SaveHistory.Duplicate(saveData.saveHistory);
            RestoreVariables();
            LoadGameState();
        }

        partial void LoadGameState();

        /// <summary>Gives the variables of the flowcharts (all, or those of one scene) their saved values.</summary>
        void RestoreVariables(string sceneName = null)
        {
            foreach (var f in FindObjectsOfType<Flowchart>())
                if (sceneName == null || f.gameObject.scene.name == sceneName)
                    foreach (var v in f.Variables)
                    {
                        var saved = history.variables.Find(s => s.Key == f.name + "/" + v.Key);
                        if (saved != null) v.Restore(saved.Value);
                    }
        }
    }
}
