/*
 * Works the pause menu's settings page through simulated key presses: Escape, Down and Z open it
 * in game, Up and Down move between rows, Left and Right change a value, and X closes the page.
 * Each change is checked against the live state it drives: Screen size and mode, FMOD bus volumes,
 * AudioListener volume and the active language. After Engine.Reset, the main data is read back to
 * show what closing the page saved.
 */
using System.Linq;
using com.alvaren.asftu;
using FMODUnity;
using UnityEngine;
using Xunit;

// The settings page of the pause menu: resolution, window mode, volumes and language, kept in the main data.
public class SettingsTests : GameTest
{
    static PauseMenuChildSettings Settings => (PauseMenuChildSettings)PauseMenu.Instance.childSettings;

    static float Bus(string path)
    {
        // Only the bus's set volume is returned; getVolume's second out value is discarded.
        RuntimeManager.GetBus(path).getVolume(out float volume, out _);
        return volume;
    }

    static void OpenSettingsInGame()
    {
        // From a new game, Escape opens the pause menu, Down moves to the second entry and Z opens
        // it as the settings page.
        NewGame();
        Press(KeyCode.Escape);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
    }

    [Fact]
    public void LeftAndRightChangeResolutionWindowModeAndVolumesWhichAreSavedOnClose()
    {
        OpenSettingsInGame();
        Assert.True(Settings.gameObject.activeSelf);
        Assert.True(PauseMenu.Instance.backButton.gameObject.activeSelf);
        Assert.False(Settings.languageOption.gameObject.activeSelf);
        Assert.Equal("2560x1440", Settings.resolutionValueOption.text);

        Press(KeyCode.RightArrow);
        // 2560x1440 is the last of the four resolutions, so Right wraps around to the first,
        // 1280x720, and applies it to the screen at once.
        Assert.Equal("1280x720", Settings.resolutionValueOption.text);
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Press(KeyCode.RightArrow);
        Assert.Equal("1600x900", Settings.resolutionValueOption.text);

        Press(KeyCode.DownArrow);
        // Down reaches the window mode row; Left switches to windowed mode and keeps the chosen
        // 1600x900.
        Press(KeyCode.LeftArrow);
        Assert.False(Screen.fullScreen);
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        Assert.Equal("Windowed", Settings.displayValueOption.text);

        Press(KeyCode.DownArrow);
        Press(KeyCode.LeftArrow);
        Assert.Equal(0.9f, Bus("bus:/SFX"), 3);
        Assert.Equal(0.9f, AudioListener.volume, 3);
        // One Left lowers the sound volume by 0.1, from 1 to 0.9, and the bar is 64 units wide per
        // unit of volume.
        Assert.Equal(0.9f * 64, Settings.soundBarOption.rectTransform.sizeDelta.x, 3);

        Press(KeyCode.DownArrow);
        Press(KeyCode.LeftArrow);
        Press(KeyCode.LeftArrow);
        Press(KeyCode.RightArrow);
        Press(KeyCode.RightArrow);
        Press(KeyCode.RightArrow);
        // Two Lefts take music to 0.8, and three Rights stop at the maximum of 1 rather than 1.1.
        Assert.Equal(1f, Bus("bus:/MUSIC"));
        Press(KeyCode.LeftArrow);
        Assert.Equal(0.9f, Bus("bus:/MUSIC"), 3);
        // The ambience bus follows the music setting.
        Assert.Equal(0.9f, Bus("bus:/AMBN"), 3);

        Press(KeyCode.X);
        Assert.False(Settings.gameObject.activeSelf);
        Assert.True(PauseMenu.Instance.childMain.gameObject.activeSelf);

        Engine.Reset();
        var saved = AsftuSaveManager.Instance.mainData;
        // Index 1 is 1600x900 in the resolution list checked below.
        Assert.Equal(1, saved.resolutionIndex);
        Assert.Equal(0.9f, saved.masterSoundVolume, 3);
        Assert.Equal(0.9f, saved.masterMusicVolume, 3);
    }

    [Fact]
    public void TheDisplayOffersOnlyWideSizesOnceEachAndTheDefaultRowRestoresTheLargestFullscreenAndFullVolumes()
    {
        OpenSettingsInGame();
        Assert.Equal(new[] { "1280x720", "1600x900", "1920x1080", "2560x1440" }, ResolutionManager.Resolutions.Select(r => r.width + "x" + r.height));
        Press(KeyCode.LeftArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.RightArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.LeftArrow);
        Assert.False(Screen.fullScreen);

        // Clicking the default row restores the largest resolution, fullscreen and full volume,
        // and the volume is in the main data without the page being closed.
        Settings.ClickOption(Settings.defaultOption);
        Frames(2);
        Assert.True(Screen.fullScreen);
        Assert.Equal("Fullscreen", Settings.displayValueOption.text);
        Assert.Equal("2560x1440", Settings.resolutionValueOption.text);
        Assert.Equal(1f, Bus("bus:/SFX"));
        Assert.Equal(1f, AsftuSaveManager.Instance.mainData.masterSoundVolume);
    }

    [Fact]
    public void OnTheTitleScreenTheLanguageRowCyclesTheLanguagesAndTheChoiceIsSaved()
    {
        // On the title screen, Z and then Down and Z reach the settings page; unlike in game, the
        // language row is shown there.
        BootWithSavedLanguage();
        Until(() => ActiveScene == "MainMenu" && !SceneLoad.Instance.IsLoading);
        Frames(10);
        Press(KeyCode.Z);
        Frames(30);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        Assert.True(Settings.languageOption.gameObject.activeSelf);

        Press(KeyCode.RightArrow);
        Assert.Equal("Japanese", LocalizationManager.ActiveLanguage);
        Assert.Equal("日本語", Settings.languageValueOption.text);
        Press(KeyCode.RightArrow);
        // With two languages, a second Right wraps back to English.
        Assert.Equal("English", LocalizationManager.ActiveLanguage);
        Press(KeyCode.LeftArrow);
        Assert.Equal("Japanese", LocalizationManager.ActiveLanguage);
        Assert.Equal(2, PauseMenu.Instance.bottomButtonLegendArr.Count(l => l.gameObject.activeSelf));
        Press(KeyCode.DownArrow);
        // Down from the language row moves the cursor to resolution, so the language row sits
        // above it.
        Assert.True(Settings.resolutionOption.menuCursor.gameObject.activeSelf);

        Press(KeyCode.X);
        // Closing the settings from the title screen also leaves the pause menu closed, and the
        // language choice survives Engine.Reset.
        Assert.False(PauseMenu.Instance.isOpen);
        Engine.Reset();
        Assert.Equal("Japanese", AsftuSaveManager.Instance.mainData.activeLanguage);
    }
}
