/*
 * Fungus command that registers a save point named after either the active scene or a chosen map
 * room, tagged with the current chapter value. If autoSave is set, it then writes the auto-save
 * slot and the main data before the flowchart continues.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;
using UnityEngine.SceneManagement;

[CommandInfo("Space Singleton", "AsftuSavePoint", "AsftuSavePoint")]
public class AsftuSavePoint : Command
{
    public bool customRoom = false;
    public RoomReference moveToRoom;

    public bool autoSave = true;

    public override void OnEnter()
    {
        // With customRoom off, moveToRoom is ignored; the resolved name is passed as both the save
        // point key and its description.
        var name = customRoom ? MapNodeCanvas.GetRoom(moveToRoom).name: SceneManager.GetActiveScene().name;

        FungusManager.Instance.SaveManager.AddSavePoint(name, name, GlobalVariableLibrary.Instance.general_chapter.RuntimeValue.ToString());

        if(autoSave)
        {
            // The auto-save slot is written before the main data.
            AsftuSaveManager.Instance.SaveSlot(AsftuSaveManager.AUTO_SAVE_SLOT_INDEX);
            AsftuSaveManager.Instance.SaveMainData();
        }

        Continue();
    }

    /// <summary>
    /// The editor summary only shows which room source is used, not the room itself.
    /// </summary>
    public override string GetSummary()
    {
        if(!customRoom)
        {
            return "CurrentRoom";
        }
        else
        {
            return "CustomRoom";
        }
    }
}
