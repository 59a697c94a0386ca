/*
 * Covers saving, loading and deleting through the pause menu's save/load page and through the
 * save-related story commands. Rooms come from RegisterRooms, which is repeated after each
 * Engine.Reset; NewGame and ToTitleMenu here wrap the base versions with it. Commands are added to
 * one static Block through Story and Add and then run with Run, so Story must come before Add in
 * every test. Slot files are read straight from persistentDataPath to show what reached disk.
 * Restarting with Engine.Reset, GameScenes.Register and Boot shows that state comes back from
 * files rather than memory.
 */
using System.IO;
using System.Linq;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

// Save to a slot from the pause menu's Save page, load it back, delete it; and the save commands.
public class SaveTests : GameTest
{
    /// <summary>The rooms of the map as scenes: each holds its MapInfo, so arriving makes a save point.</summary>
    static void RegisterRooms()
    {
        // BaseCamp is room 0 and Classroom is room 1.
        foreach (var (room, id) in new[] { ("BaseCamp", 0), ("Classroom", 1) })
            Engine.RegisterScene(room, () =>
            {
                var map = GameScenes.Place<MapInfo>("MapInfo");
                map.room = new RoomReference(id);
                map.showDriftingCloud = false;
            });
    }

    static void ToTitleMenu()
    {
        RegisterRooms();
        GameTest.ToTitleMenu();
    }

    /// <summary>
    /// Waits until the scene is active and no load is still running, so assertions after a move see
    /// the loaded room.
    /// </summary>
    static void Arrive(string scene) => Until(() => ActiveScene == scene && !SceneLoad.Instance.IsLoading);

    /// <summary>
    /// Hides the base Press to send several keys in order.
    /// </summary>
    static void Press(params KeyCode[] keys)
    {
        foreach (var key in keys) GameTest.Press(key);
    }

    static void NewGame() => GameTest.NewGame(RegisterRooms);

    /// <summary>Pauses and picks Save on the pause menu.</summary>
    static void OpenSavePage() => Press(KeyCode.Escape, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Z);

    /// <summary>
    /// Entry at the index in the save page's private list view; index 0 is the autosave slot.
    /// </summary>
    static PauseMenuChildSaveSlot Slot(int index) => (PauseMenuChildSaveSlot)Field<ListView>(PauseMenu.Instance.childSaveLoad, "listView").entries[index];
    /// <summary>
    /// True while a slot's option buttons are shown, read from the parent of the save/load button.
    /// </summary>
    static bool OptionsOpen => PauseMenu.Instance.childSaveLoad.saveLoadButton.transform.parent.gameObject.activeSelf;
    /// <summary>
    /// Each slot is stored in persistentDataPath as Slot&lt;n&gt;.sav.
    /// </summary>
    static string SlotFile(int index) => Path.Combine(Application.persistentDataPath, "Slot" + index + ".sav");

    /// <summary>
    /// Shared by Story, Add and Run; being static, it points at the last Story built.
    /// </summary>
    static Block block;

    /// <summary>A flowchart in the active scene whose block runs the commands that the action adds.</summary>
    static void Story(System.Action commands)
    {
        var go = new GameObject("Flowchart");
        go.AddComponent<Flowchart>();
        block = go.AddComponent<Block>();
        block.BlockName = "Story";
        commands();
    }

    static T Add<T>(string json = "{}") where T : Command
    {
        var command = block.gameObject.AddComponent<T>();
        // The JSON overwrites only the fields it names and leaves the command's other fields as
        // they were.
        JsonUtility.FromJsonOverwrite(json, command);
        // Appended to the command list, so commands run in the order the action adds them.
        block.CommandList.Add(command);
        return command;
    }

    /// <summary>Adds a SetGlobalVariable that adds one to the chapter: it runs only if the block went on.</summary>
    static void NextChapter() => Add<SetGlobalVariable>("{\"setOperator\":" + (int)SetOperator.Add + ",\"integerData\":{\"integerVal\":1}}").varSO = GlobalVariableLibrary.Instance.general_chapter;

    static int Chapter => GlobalVariableLibrary.Instance.general_chapter.RuntimeValue;

    static void Run()
    {
        block.GetFlowchart().ExecuteBlock("Story");
        // Two frames let the block run its commands before the test checks.
        Frames(2);
    }

    [Fact]
    public void ASlotSavedFromThePausePageComesBackTheSameAfterARestart()
    {
        NewGame();
        InventoryManager.AddItem("Seashell");
        var quest = ScriptableObject.CreateInstance<QuestData>();
        quest.name = "Todo_FindTheKey";
        quest.requirement = 3;
        QuestManager.AddQuestIntoTodoList(quest, false);
        // Progress 2 of 3 checks that partial progress survives a save.
        QuestManager.GetQuestSaveData(quest).progress = 2;
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 1;
        GlobalFlowchart.GetFlowchart().AddEncounteredCommandOnce("Library.Common.TV_Interact.480");
        MapNodeCanvas.SetBlockedGatesFromIdList(new System.Collections.Generic.List<int> { 2 });
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Classroom" });
        Arrive("Classroom");
        // Snapshot of the whole session after arriving, compared with the loaded session later.
        var saved = JsonUtility.ToJson(AsftuMainManager.CurrentSessionData);

        OpenSavePage();
        Assert.True(PauseMenu.Instance.childSaveLoad.gameObject.activeSelf);
        // Down selects slot 1 and Z opens its options with Save offered; the next Z writes the
        // file.
        Press(KeyCode.DownArrow, KeyCode.Z);
        Assert.Equal("Save", PauseMenu.Instance.childSaveLoad.saveLoadButton.Text.text);
        Press(KeyCode.Z);
        Assert.True(File.Exists(SlotFile(1)));
        Assert.Equal("Chapter 1", Slot(1).chapterText.text);

        // Changes made after saving, which the restart must lose: loading has to bring back the
        // snapshot, not these.
        InventoryManager.AddItem("Marble");
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 0;
        Engine.Reset();
        GameScenes.Register();
        Boot();
        ToTitleMenu();
        // On the title menu Down, Z, Z reaches the load page with no slot options open yet.
        Press(KeyCode.DownArrow, KeyCode.Z, KeyCode.Z);
        Assert.True(PauseMenu.Instance.childSaveLoad.gameObject.activeSelf);
        Assert.False(OptionsOpen);
        // Down, Z, Z picks slot 1 and loads it, landing in the Classroom.
        Press(KeyCode.DownArrow, KeyCode.Z, KeyCode.Z);
        Arrive("Classroom");
        Assert.Equal(saved, JsonUtility.ToJson(AsftuMainManager.CurrentSessionData));
        Assert.Contains("Seashell", AsftuMainManager.CurrentSessionData.currentItemList);
        Assert.Equal(2f, QuestManager.GetQuestSaveData(quest).progress);
        Assert.Equal(1, Chapter);
        Assert.Equal(new[] { 2, 3 }, MapNodeCanvas.GetBlockedGateIdList());
        Assert.True(GlobalFlowchart.GetFlowchart().CheckIfEncounteredCommandOnce("Library.Common.TV_Interact.480"));

        // Slot 1's data key is save_data1. Deleting it leaves the slot with no data, and the last
        // slot was never written.
        AsftuSaveManager.Instance.DeleteFungusSaveData("save_data1");
        Assert.Null(AsftuSaveManager.Instance.GetFungusSaveDataFromSlot(1));
        Assert.False(AsftuSaveManager.Instance.SaveDataExist(AsftuSaveManager.MAX_SAVE_SLOT - 1));
    }

    [Fact]
    public void TheSavePageListsTheSlotsRefusesTheAutosaveAsksBeforeOverwritingAndDeletes()
    {
        // A cut-off JSON file in slot 3 must show as an empty slot.
        File.WriteAllText(SlotFile(3), "{\"key\":\"save_data3\",\"saveHis");
        NewGame();
        OpenSavePage();
        Assert.Equal(("Auto Save", true), (Slot(0).indexText.text, Slot(0).emptyText.gameObject.activeSelf));
        Assert.Equal(("Slot 3", "Empty", true), (Slot(3).indexText.text, Slot(3).emptyText.text, Slot(3).emptyText.gameObject.activeSelf));

        // Z on the autosave slot opens no options, so it cannot be saved to from here.
        Press(KeyCode.Z);
        Assert.False(OptionsOpen);
        Press(KeyCode.DownArrow, KeyCode.Z, KeyCode.Z);
        var history = AsftuSaveManager.Instance.GetFungusSaveDataFromSlot(1).saveHistory;
        // modified is read as ticks so the slot's date and time text can be compared.
        var when = new System.DateTime(history.modified);
        Assert.Equal(("Chapter 0", when.ToShortDateString(), when.ToLongTimeString(), "00:00", false),
            (Slot(1).chapterText.text, Slot(1).dateText.text, Slot(1).hourText.text, Slot(1).playTimeText.text, Slot(1).emptyText.gameObject.activeSelf));

        Press(KeyCode.Escape);
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 3;
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Classroom" });
        Arrive("Classroom");
        OpenSavePage();
        Press(KeyCode.Z, KeyCode.Z);
        // Saving over a filled slot asks first.
        Assert.True(PauseMenu.Instance.popup.IsOpen);
        // Right then Z declines, leaving the old chapter in the slot.
        Press(KeyCode.RightArrow, KeyCode.Z);
        Assert.Equal("Chapter 0", Slot(1).chapterText.text);
        // Z, Z opens the options again and accepts the default choice, overwriting the slot with
        // chapter 3 in the Classroom.
        Press(KeyCode.Z, KeyCode.Z);
        Assert.Equal("Chapter 3", Slot(1).chapterText.text);
        Assert.Contains("Classroom", File.ReadAllText(SlotFile(1)));

        // Z opens the options, Down moves to Delete and two Zs confirm, which removes the file and
        // empties the slot.
        Press(KeyCode.Z, KeyCode.DownArrow, KeyCode.Z, KeyCode.Z);
        Assert.False(File.Exists(SlotFile(1)));
        Assert.True(Slot(1).emptyText.gameObject.activeSelf);
    }

    [Fact]
    public void AnAsftuSavePointAutosavesTheRoomItNamesAndContinueGoesThere()
    {
        NewGame();
        Story(() =>
        {
            // The first point names room 2 and autosaves. The second runs after the chapter step
            // and does not autosave, so it updates only the latest history.
            Add<AsftuSavePoint>("{\"customRoom\":true,\"moveToRoom\":{\"roomCounterId\":2}}");
            NextChapter();
            Add<AsftuSavePoint>("{\"autoSave\":false}");
        });
        // Deleted first, so its return shows that the save point wrote it.
        File.Delete(Path.Combine(DataPath, "MainData.sav"));
        Run();
        Assert.True(File.Exists(Path.Combine(DataPath, "MainData.sav")));
        var autosave = JsonUtility.FromJson<FungusSaveData>(File.ReadAllText(SlotFile(AsftuSaveManager.AUTO_SAVE_SLOT_INDEX)));
        // The autosave holds key save_data0 and records room 2 as Library at chapter 0, from
        // before the chapter step.
        Assert.Equal(("save_data0", "Library", "0"), (autosave.Key, autosave.saveHistory.key, autosave.saveHistory.chapter));
        var latest = FungusManager.Instance.SaveManager.GetSaveHistory();
        Assert.Equal(("BaseCamp", "1"), (latest.key, latest.chapter));

        Engine.Reset();
        GameScenes.Register();
        Boot();
        ToTitleMenu();
        // Z on the title menu continues from the autosave, so the chapter is back at 0.
        Press(KeyCode.Z);
        Arrive("Library");
        Assert.Equal(0, Chapter);
        OpenSavePage();
        Press(KeyCode.Z);
        var page = PauseMenu.Instance.childSaveLoad;
        // The autosave slot's options offer Delete but no Save.
        Assert.Equal((true, false, true), (OptionsOpen, page.saveLoadButton.gameObject.activeSelf, page.deleteButton.gameObject.activeSelf));
    }

    [Fact]
    public void OpenSaveMenuAsksThenGoesOnOnlyWhenTheSavePageClosesAndNotAtAllInThePrologue()
    {
        NewGame();
        Story(() =>
        {
            Add<OpenSaveMenu>();
            NextChapter();
        });
        Run();
        // The command asks first and blocks the pause menu while it waits.
        Assert.True(PauseMenu.Instance.popup.IsOpen);
        Assert.False(PauseMenu.enableToOpen);
        Press(KeyCode.Z);
        Assert.True(PauseMenu.Instance.childSaveLoad.gameObject.activeSelf);
        Press(KeyCode.DownArrow, KeyCode.Z, KeyCode.Z);
        Assert.True(File.Exists(SlotFile(1)));
        // The chapter is still 0 because the block waits while the save page is open.
        Assert.Equal(0, Chapter);
        Press(KeyCode.X);
        // Closing with X lets the block go on and lets the player open the pause menu again.
        Assert.Equal((1, false, true), (Chapter, PauseMenu.Instance.isOpen, PauseMenu.enableToOpen));

        Run();
        // Declining the prompt also lets the block go on, without opening the page.
        Press(KeyCode.RightArrow, KeyCode.Z);
        Assert.Equal((2, false), (Chapter, PauseMenu.Instance.isOpen));

        GlobalVariableLibrary.Instance.general_isPrologue.RuntimeValue = true;
        // In the prologue the command neither asks nor waits.
        Run();
        Assert.Equal((3, false), (Chapter, PauseMenu.Instance.popup.IsOpen));
    }

    [Fact]
    public void ExportSaveDataCopiesTheSaveThatLoadSaveDataBringsBack()
    {
        NewGame();
        InventoryManager.AddItem("Seashell");
        Story(() =>
        {
            NextChapter();
            Add<AsftuSavePoint>("{\"autoSave\":false}");
            // Export puts the save's JSON on the system clipboard, which is parsed back below.
            Add<ExportSaveData>();
        });
        Run();
        var exported = JsonUtility.FromJson<FungusSaveData>(GUIUtility.systemCopyBuffer);
        // The save point just before the export recorded BaseCamp at chapter 1.
        Assert.Equal(("BaseCamp", "1"), (exported.saveHistory.key, exported.saveHistory.chapter));

        InventoryManager.AddItem("Marble");
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 0;
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Classroom" });
        Arrive("Classroom");
        Story(() =>
        {
            // The clipboard JSON is wrapped in a TextAsset to serve as the command's save file.
            Add<LoadSaveData>().Set("saveFile", new TextAsset(GUIUtility.systemCopyBuffer));
            NextChapter();
        });
        Run();
        Arrive("BaseCamp");
        // Loading restores chapter 1, and the NextChapter after it still runs, giving 2. Marble,
        // added after the export, is gone.
        Assert.Equal(2, Chapter);
        Assert.Equal(new[] { "Baton", "Ladder", "Seashell" }, AsftuMainManager.CurrentSessionData.currentItemList);
    }
}
