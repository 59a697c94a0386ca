/*
 * Drives the pause menu with simulated key presses after NewGame, and checks whether it opens,
 * what it shows, the time scale and the popup outcomes. Menu and Main read the menu singleton on
 * every access. The key sequences follow the cursor's order of options: Escape opens the menu, the
 * arrows move, Z confirms and X cancels.
 */
using com.alvaren.asftu;
using Fungus;
using TMPro;
using UnityEngine;
using Xunit;

// The pause menu opened with the Pause key, its main page, its confirmation popup and SetPauseEnability.
public class PauseMenuTests : GameTest
{
    static PauseMenu Menu => PauseMenu.Instance;
    /// <summary>
    /// A plain cast, so it throws InvalidCastException if childMain is another type.
    /// </summary>
    static PauseMenuChildMain Main => (PauseMenuChildMain)Menu.childMain;

    /// <summary>The popup's two buttons carry their labels, as in the scene.</summary>
    static void LabelPopupButtons()
    {
        Menu.popup.button1.gameObject.AddComponent<TextMeshProUGUI>();
        Menu.popup.button2.gameObject.AddComponent<TextMeshProUGUI>();
    }

    static void Presses(KeyCode key, int count)
    {
        // A count of zero or less presses nothing.
        for (int i = 0; i < count; i++) Press(key);
    }

    [Fact]
    public void ThePauseKeyOpensTheMenuAndStopsTimeResumeOrThePauseKeyClosesIt()
    {
        NewGame();
        Press(KeyCode.Escape);
        Assert.True(Menu.isOpen);
        // Opening the menu stops time entirely.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Paused", Menu.titleText.text);
        Assert.Equal("v" + Application.version, Menu.versionText.text);
        Assert.False(Menu.backButton.gameObject.activeSelf);

        // Z on the starting option closes the menu and sets the time scale back to 1.
        Press(KeyCode.Z);
        Assert.False(Menu.isOpen);
        Assert.Equal(1f, Time.timeScale);

        Press(KeyCode.Escape);
        // A second Escape also closes the menu.
        Press(KeyCode.Escape);
        Assert.False(Menu.isOpen);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void BackToTitleAsksFirstThenMovesToTheTitleMenuAndResetsTheSession()
    {
        NewGame();
        LabelPopupButtons();
        // The chapter is set to 3 so that its reset to 0 can be seen.
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 3;
        Press(KeyCode.Escape);
        // Five presses of Down move the cursor from the starting option to Back to Title.
        Presses(KeyCode.DownArrow, 5);
        Press(KeyCode.Z);
        Assert.True(Menu.popup.IsOpen);
        Assert.Equal("Return to the title screen?", Menu.popup.messageText.text);

        // X closes only the popup and leaves the menu open.
        Press(KeyCode.X);
        Assert.False(Menu.popup.IsOpen);
        Assert.True(Menu.isOpen);

        // The first Z reopens the popup and the second confirms it.
        Press(KeyCode.Z);
        Press(KeyCode.Z);
        Assert.False(Menu.isOpen);
        // Waits until the scene load has finished before checking the reset.
        Until(() => ActiveScene == "MainMenu" && !SceneLoad.Instance.IsLoading);
        Assert.Equal(0, GlobalVariableLibrary.Instance.general_chapter.RuntimeValue);
        Assert.False(AsftuMainManager.IsIngame);
    }

    [Fact]
    public void ExitAsksFirstThenQuits()
    {
        NewGame();
        LabelPopupButtons();
        Press(KeyCode.Escape);
        // One Up from the starting option reaches Exit.
        Press(KeyCode.UpArrow);
        Press(KeyCode.Z);
        Assert.Equal("Exit to desktop?", Menu.popup.messageText.text);
        // Right then Left leaves the popup's selection where it began, and Z there confirms the
        // exit.
        Press(KeyCode.RightArrow);
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Z);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheMenuDoesNotOpenInTheExpoVideoInASpacediveWhileLoadingOrWhenDisabled()
    {
        NewGame();
        void Refused()
        {
            Press(KeyCode.Escape);
            Assert.False(Menu.isOpen);
        }
        // Each blocking condition is set, checked and then cleared, so the next one is tested on
        // its own.
        ExpoManager.instance.expoVideoIsplayed = true;
        Refused();
        ExpoManager.instance.expoVideoIsplayed = false;

        SpacediveManager.Instance.Set("isAnimating", true);
        Refused();
        SpacediveManager.Instance.Set("isAnimating", false);

        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Room", fadeType = SceneLoad.SceneLoadFadeType.Fade });
        // Two frames into the fading load, IsLoading is true and Escape is refused.
        Frames(2);
        Assert.True(SceneLoad.Instance.IsLoading);
        Refused();
        Until(() => ActiveScene == "Room" && !SceneLoad.Instance.IsLoading);

        Flowchart flowchart = null;
        Engine.RegisterScene("Cutscene", () =>
        {
            var go = new GameObject("Flowchart");
            flowchart = go.AddComponent<Flowchart>();
            // Builds two blocks, Disable and then Enable, each holding one SetPauseEnability with
            // its flag set through JSON.
            foreach (var enable in new[] { false, true })
            {
                var block = go.AddComponent<Block>();
                block.BlockName = enable ? "Enable" : "Disable";
                var command = go.AddComponent<SetPauseEnability>();
                JsonUtility.FromJsonOverwrite("{\"enable\":" + (enable ? "true" : "false") + "}", command);
                block.CommandList.Add(command);
            }
        });
        // Loaded additively so the game scene stays loaded.
        Engine.LoadSceneNow("Cutscene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        flowchart.ExecuteBlock("Disable");
        Refused();
        flowchart.ExecuteBlock("Enable");
        Press(KeyCode.Escape);
        Assert.True(Menu.isOpen);
    }

    [Fact]
    public void ThePrologueHidesSaveLoadAndHistoryAndLeavesThemOutOfTheCursorPath()
    {
        // The prologue flag is set inside the NewGame callback; the three options are already
        // hidden before the menu is opened.
        NewGame(() => GlobalVariableLibrary.Instance.general_isPrologue.RuntimeValue = true);
        Assert.False(Main.saveOption.gameObject.activeSelf);
        Assert.False(Main.loadOption.gameObject.activeSelf);
        Assert.False(Main.historyOption.gameObject.activeSelf);

        Press(KeyCode.Escape);
        Press(KeyCode.DownArrow);
        // Two presses of Down land on the main menu option, because the hidden options are
        // skipped.
        Press(KeyCode.DownArrow);
        Assert.True(Main.mainMenuOption.menuCursor.gameObject.activeSelf);
    }
}
