/*
 * Passes the current Fungus save history through SaveHistory.Duplicate, wraps it in
 * FungusSaveData, serializes that to JSON and puts it on the system clipboard, then continues.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

[CommandInfo("","ExportSaveData","ExportSaveData")]
public class ExportSaveData : Command
{
    public override void OnEnter()
    {
        SaveHistory saveHistory = FungusManager.Instance.SaveManager.GetSaveHistory();

        GUIUtility.systemCopyBuffer = JsonUtility.ToJson(new FungusSaveData("")
        {
            saveHistory = SaveHistory.Duplicate(saveHistory)
        });
        Continue();
    }
}
