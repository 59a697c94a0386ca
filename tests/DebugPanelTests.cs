/*
 * Opens the debug panel of a new game with F1 and works each tab by clicking its labelled GUI
 * controls, checking the variable, item list, achievements and scene that the clicks change. After
 * the panel is closed, the F2 and F3 hotkeys are checked on their own.
 */
using UnityEngine;
using Xunit;

// The developer panel of a debug build, and the F2/F3 hotkeys.
public class DebugPanelTests : GameTest
{
    /// <summary>
    /// Each click gets one frame, so the panel has handled it before the next click or assertion
    /// reads the game state.
    /// </summary>
    static void Click(string label)
    {
        Engine.ClickGUI(label);
        Frames(1);
    }

    [Fact]
    public void F1OpensThePanelWhoseTabsEditVariablesAndItemsRunDebugBlocksAndJumpScenes()
    {
        NewGame();
        Press(KeyCode.F1);
        Assert.True(DebugPanel.Instance.Active);

        Click("Variable");
        Engine.TypeGUI("general_chapter");
        Frames(1);
        Engine.TypeGUI("3", 1);
        Frames(1);
        Assert.Equal(3, GlobalVariableLibrary.Instance.general_chapter.RuntimeValue);

        Click("Inventory");
        Click("Ladder");
        Click("Remove");
        Click("Baton");
        Assert.Equal(new[] { "Ladder", "Ladder" }, AsftuMainManager.CurrentSessionData.currentItemList);

        Click("Misc");
        Click("UnlockAllAchievements");
        Assert.Equal(3, AsftuSaveManager.Instance.mainData.UnlockedAchievements.Count);

        Click("Scene");
        Click("MainMenu");
        Until(() => ActiveScene == "MainMenu");
        Click("Close");
        Assert.False(DebugPanel.Instance.Active);

        // The hotkeys work with the panel closed: F2 changes what GetCurrentPlatform reports, and
        // F3 sets the trailer-build flag.
        Press(KeyCode.F2);
        Assert.Equal(AsftuMainManager.Platform.Playstation, AsftuMainManager.GetCurrentPlatform());
        Press(KeyCode.F3);
        Assert.True(GlobalVariableLibrary.Instance.general_isTrailerBuild.RuntimeValue);
    }
}
