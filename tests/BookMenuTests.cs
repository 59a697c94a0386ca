/*
 * Exercises the book menu from a running level. BookTest's InLevel boots, walks the title menu
 * into a BaseCamp built by a registered scene callback, then grants the red book and player
 * control; every test here starts with it. Command and Run add Fungus commands and blocks to the
 * flowchart that callback creates, so they work only after InLevel. The other helpers read the
 * book's private state by field name: the page-turn flag, the title text, the close button, the
 * last sound's path and the notification queue. The tests then drive the book through key presses
 * and game commands and assert on those readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

/// <summary>A level after the boot: the red book owned, the player in control, a flowchart to run commands from.</summary>
public abstract class BookTest : GameTest
{
    /// <summary>
    /// Assigned only inside the BaseCamp scene callback, so it stays null until InLevel has loaded
    /// that scene.
    /// </summary>
    protected Flowchart flowchart;
    protected static BookMenuUI Book => BookMenuUI.Instance;
    protected static SessionData Session => AsftuMainManager.CurrentSessionData;

    /// <summary>A new game from the title menu, in BaseCamp as the builder holds it (room: the map room it stands for).</summary>
    protected void InLevel(int room = 0, Action builder = null)
    {
        BootWithSavedLanguage();
        // The callback runs when the new game loads BaseCamp, so it must be registered before the
        // title-menu presses below.
        Engine.RegisterScene("BaseCamp", () =>
        {
            var info = GameScenes.Place<MapInfo>("MapInfo");
            info.room = new RoomReference(room);
            info.showDriftingCloud = false;
            flowchart = new GameObject("Flowchart").AddComponent<Flowchart>();
            builder?.Invoke();
        });
        // Waits for the title menu to finish loading, then two Z presses spaced by frames start
        // the new game; the next Until waits for BaseCamp to finish loading.
        Until(() => ActiveScene == "MainMenu" && !SceneLoad.Instance.IsLoading);
        Frames(10);
        Press(KeyCode.Z);
        Frames(30);
        Press(KeyCode.Z);
        Until(() => ActiveScene == "BaseCamp" && !SceneLoad.Instance.IsLoading);
        // Set only after BaseCamp has loaded; the refusal test shows the book stays shut while
        // this flag is false.
        GlobalVariableLibrary.Instance.general_hasMagicRedBook.RuntimeValue = true;
        AsftuMainManager.SetPlayerControl(true);
        Frames(2);
    }

    /// <summary>A command on the level's flowchart; the JSON sets its inspector values.</summary>
    protected T Command<T>(string json = "{}") where T : Command
    {
        var command = flowchart.gameObject.AddComponent<T>();
        // FromJsonOverwrite changes only the fields named in the JSON, so the default "{}" keeps
        // every inspector default; the keys must match the command's serialized field names.
        JsonUtility.FromJsonOverwrite(json, command);
        return command;
    }

    /// <summary>Runs the commands as one block of the level's flowchart.</summary>
    protected Block Run(params Command[] commands)
    {
        var block = flowchart.gameObject.AddComponent<Block>();
        // The count includes the block just added, so on a flowchart with no other blocks the
        // first Run names its block "Block1".
        block.BlockName = "Block" + flowchart.GetComponents<Block>().Length;
        block.CommandList.AddRange(commands);
        flowchart.ExecuteBlock(block);
        // One frame lets the block's first commands run; a command that takes longer needs an
        // Until or a wait after Run.
        Frames(1);
        return block;
    }

    /// <summary>
    /// Reads the book's private page-turn flag; Settle and OpenBook wait for it to drop.
    /// </summary>
    protected static bool Turning => Field<bool>(Book, "isTransition");

    protected static void Settle() => Until(() => !Turning, 5f);

    protected static void OpenBook()
    {
        Press(KeyCode.Tab);
        // Waits up to five seconds for the book to be open with its opening turn finished.
        Until(() => Book.IsOpen && !Turning, 5f);
    }

    /// <summary>The book's pages that show.</summary>
    protected static string[] Pages() =>
        Book.mainContainer.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<BookMenuSection>()).Select(t => t.name).ToArray();

    /// <summary>Opens the book at a section (0 Quest, 1 Map, 2 Inventory, 3 Collectible, 4 Story) with the game's command.</summary>
    protected void OpenAt(int section)
    {
        // Builds the JSON from the index, so a section of 2 gives {"section":2}, which the second
        // test shows opens Inventory.
        Run(Command<OpenBookMenu>("{\"section\":" + section + "}"));
        Until(() => Book.IsOpen && !Turning, 5f);
    }

    /// <summary>
    /// Reads the book's private header text, which holds the shown section's title.
    /// </summary>
    protected static string Title() => Field<TMPro.TextMeshProUGUI>(Book, "sectionTitleText").text;

    /// <summary>
    /// Without includeInactive, GetComponentInChildren finds only a section on an active object.
    /// </summary>
    protected static T Page<T>() where T : BookMenuSection => Book.mainContainer.GetComponentInChildren<T>();

    /// <summary>The event the last sound effect played.</summary>
    protected static string LastSound() =>
        Field<string>(Field<object>(Field<FMOD.Studio.EventInstance>(AudioManager.Instance, "sfxInstance"), "state"), "path");

    /// <summary>The notification on screen, then those waiting.</summary>
    protected static string[] Notifications()
    {
        var n = NotificationManager.Instance;
        // The on-screen text counts only while the panel is active; the pending queue follows in
        // the order it will be shown.
        var shown = n.panel.activeSelf ? new[] { n.text.text } : new string[0];
        return shown.Concat(Field<Queue<string>>(n, "pending")).ToArray();
    }
}

// The book menu's shell — opening, flipping tabs, closing, and the book commands.
public class BookMenuTests : BookTest
{
    [Fact]
    public void TheBookKeyOpensTheBookOverThePausedGameQAndEFlipTabsAndCancelClosesIt()
    {
        InLevel();
        // A BookMenuClosed handler whose parent is this block, so closing the book runs the block;
        // its execution count is checked once the book shuts.
        var closed = flowchart.gameObject.AddComponent<Block>();
        flowchart.gameObject.AddComponent<BookMenuClosed>().ParentBlock = closed;

        OpenBook();
        Assert.Equal(new[] { "Quest" }, Pages());
        Assert.Equal("OBJECTIVES", Title());
        // A time scale of 0 and no player control show that the book pauses the game while open.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(PlayerController.Instance.isControllable);

        // E turns forward one tab, from Quest to Map.
        Press(KeyCode.E);
        Settle();
        Assert.Equal(new[] { "Map" }, Pages());
        Assert.Equal("MAP", Title());
        // Two Q presses from Map go back past Quest and wrap to Story, the last tab.
        Press(KeyCode.Q);
        Settle();
        Press(KeyCode.Q);
        Settle();
        Assert.Equal(new[] { "Story" }, Pages());

        Press(KeyCode.X);
        Until(() => !Book.IsOpen, 5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(PlayerController.Instance.isControllable);
        Assert.Equal(1, closed.GetExecutionCount());
        // Once closed, no section page stays active.
        Assert.Empty(Pages());
    }

    [Fact]
    public void BookCommandsOpenAtASectionTurnThePageShowTheCloseButtonTakeAwayControlAndClose()
    {
        InLevel();
        OpenAt(2);
        Assert.Equal(new[] { "Inventory" }, Pages());

        // With book control turned off, neither the cancel nor the next-tab key does anything, so
        // the book stays open on Inventory.
        Run(Command<SetControlBookMenu>("{\"enableControl\":false}"));
        Press(KeyCode.X);
        Press(KeyCode.E);
        Assert.True(Book.IsOpen);
        Assert.Equal(new[] { "Inventory" }, Pages());
        // Control is restored before the next command so the book answers again.
        Run(Command<SetControlBookMenu>("{\"enableControl\":true}"));

        // The command turns one tab forward, from Inventory to Collectible.
        Run(Command<BookMenuNextSection>());
        Settle();
        Assert.Equal(new[] { "Collectible" }, Pages());

        var close = Field<RectTransform>(Book, "closeBtn");
        Run(Command<SetBookMenuCloseButtonVisibility>("{\"visible\":true}"));
        // Half a second passes before the close button and its legend icon are checked as shown;
        // hiding is checked at once.
        Seconds(0.5f);
        Assert.True(close.gameObject.activeSelf);
        Assert.True(Book.topButtonLegendIconClose.gameObject.activeSelf);
        Run(Command<SetBookMenuCloseButtonVisibility>("{\"visible\":false}"));
        Assert.False(close.gameObject.activeSelf);

        Run(Command<CloseBookMenu>());
        Until(() => !Book.IsOpen, 5f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheBookStaysShutWithoutTheRedBookInThePrologueOrDemoWhilePausedLoadingOrWithoutControl()
    {
        InLevel();
        // Each pair sets one refusing condition and its undo, so each case tests only its own
        // condition.
        var refusals = new (Action set, Action undo)[]
        {
            (() => GlobalVariableLibrary.Instance.general_hasMagicRedBook.RuntimeValue = false, () => GlobalVariableLibrary.Instance.general_hasMagicRedBook.RuntimeValue = true),
            (() => GlobalVariableLibrary.Instance.general_isPrologue.RuntimeValue = true, () => GlobalVariableLibrary.Instance.general_isPrologue.RuntimeValue = false),
            (() => GlobalVariableLibrary.Instance.general_isChorusDemo.RuntimeValue = true, () => GlobalVariableLibrary.Instance.general_isChorusDemo.RuntimeValue = false),
            (() => PauseMenu.Instance.Open(), () => PauseMenu.Instance.ForceCloseMenu()),
            (() => AsftuMainManager.SetPlayerControl(false), () => AsftuMainManager.SetPlayerControl(true)),
        };
        foreach (var (set, undo) in refusals)
        {
            set();
            Frames(2);
            Press(KeyCode.Tab);
            Seconds(1);
            // A second after Tab the book must still be shut under the condition just set.
            Assert.False(Book.IsOpen);
            undo();
            // The undo and a second's wait clear the condition before the next case.
            Seconds(1);
        }
        // Reloading BaseCamp keeps the game loading for at least two frames, so the open command
        // below arrives mid-load and is refused.
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "BaseCamp" });
        Frames(2);
        Assert.True(SceneLoad.Instance.IsLoading);
        Run(Command<OpenBookMenu>());
        Seconds(0.5f);
        Assert.False(Book.IsOpen);
    }

    [Fact]
    public void InChapterSixTheBookLeavesOutTheMapAndInventoryTabsAndATrailerBuildItsTabKeyPrompts()
    {
        InLevel();
        OpenAt(3);
        // Tab also closes the open book.
        Press(KeyCode.Tab);
        Until(() => !Book.IsOpen, 5f);
        // Chapter 6 and the trailer flag are set while the book is shut, then it is opened afresh
        // at Quest.
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 6;
        GlobalVariableLibrary.Instance.general_isTrailerBuild.RuntimeValue = true;
        OpenAt(0);
        Assert.False(Field<GameObject>(Book, "buttonLegendSelectionContainer").activeSelf);
        Assert.False(Book.mapSelectionButton.gameObject.activeSelf);
        Assert.False(Book.inventorySelectionButton.gameObject.activeSelf);
        // With Map and Inventory left out, E from Quest goes straight to Collectible.
        Press(KeyCode.E);
        Settle();
        Assert.Equal(new[] { "Collectible" }, Pages());
        Press(KeyCode.Tab);
        Until(() => !Book.IsOpen, 5f);
    }
}
