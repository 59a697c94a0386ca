/*
 * Parses the assigned text asset as JSON into FungusSaveData and hands it to the Fungus save
 * manager to load, then continues; the summary shows the asset's name, or nothing when unassigned.
 */
using com.alvaren.asftu;
using Fungus;
using UnityEngine;

[CommandInfo("", "LoadSaveData", "LoadSaveData")]
public class LoadSaveData : Command
{
    [SerializeField] protected TextAsset saveFile;
    public override void OnEnter()
    {

        FungusSaveData loadedData = JsonUtility.FromJson<FungusSaveData>(saveFile.text);

        FungusManager.Instance.SaveManager.Load(loadedData);

        Continue();
    }

    public override string GetSummary()
    {
        if (saveFile != null)
        {
            return saveFile.name;
        }
        return "";
    }
}
