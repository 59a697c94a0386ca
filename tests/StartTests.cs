/*
 * Boots the real game from the Initializer scene and checks the start chain: saved key bindings
 * and language, the order of the splash cards and skipping them, the first-launch language screen,
 * the title menu's buttons and actions, and a new game's session and play-time clock. MenuButtons
 * reads the private buttonContainer's TMP_Text children in hierarchy order, so its array lists the
 * menu top to bottom.
 */
using System.IO;
using System.Linq;
using com.alvaren.asftu;
using InControl;
using UnityEngine;
using Xunit;

// The start chain from the scene "Initializer" to a new game, through the game's own code.
public class StartTests : GameTest
{
    static string[] MenuButtons() =>
        Field<RectTransform>(Object.FindObjectOfType<MainMenuManager>(), "buttonContainer").GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToArray();

    [Fact]
    public void BootInitialisesTheManagersLoadsTheSavedBindingsAndMovesToTheTitleMenu()
    {
        // Interact's default Z is replaced by A and saved before boot. ToTitleMenu(KeyCode.A)
        // below only works if the boot loaded these bindings.
        var keys = PlayerKeybinding.CreateWithDefaultBindings(0.5f);
        keys.GetKeyBinding(PlayerKeybinding.KeyBindingType.Interact).ReplaceBinding(new KeyBindingSource(new KeyCombo(Key.Z)), new KeyBindingSource(new KeyCombo(Key.A)));
        AsftuSaveManager.Instance.mainData.keyBindingData = keys.Save();
        BootWithSavedLanguage("Japanese");
        Assert.True(AsftuMainManager.HasInitialized);
        Frames(1);
        Assert.Equal("Japanese", LocalizationManager.ActiveLanguage);
        // With a language already saved, no choose-language screen is created.
        Assert.False(Object.FindObjectOfType<ChooseLanguageScreen>());

        ToTitleMenu(KeyCode.A);
        Assert.Equal(new[] { "ニューゲーム", "設定", "終了" }, MenuButtons());
    }

    [Fact]
    public void TheSplashShowsItsCardsInOrderAndOnlyASkippableCardGivesWayToAKey()
    {
        BootWithSavedLanguage();
        var splash = Object.FindObjectOfType<SplashScreen>();
        // Card gives the name of the first splash card with alpha above zero, or null between
        // cards.
        string Card() => splash.GetComponentsInChildren<SplashObject>().Where(c => c.canvasGroup.alpha > 0).Select(c => c.name).FirstOrDefault();
        var shown = new System.Collections.Generic.List<string>();
        Until(() =>
        {
            // A card is recorded only when it differs from the last one, so a card visible for
            // many frames appears once.
            if (Card() != null && shown.LastOrDefault() != Card()) shown.Add(Card());
            return Card() == "alvarenSplash";
        });
        // Z is pressed during the first card. The recorded order must still hold every card up to
        // the warning.
        Press(KeyCode.Z);
        Until(() =>
        {
            if (Card() != null && shown.LastOrDefault() != Card()) shown.Add(Card());
            return Card() == "triggerWarningTheme";
        });
        Assert.Equal(new[] { "alvarenSplash", "togeSplash", "fmodSplash", "triggerWarningTheme" }, shown);

        // Z on the warning card reaches MainMenu within 3. The flash card never exists among the
        // splash children.
        Press(KeyCode.Z);
        Until(() => ActiveScene == "MainMenu", 3f);
        Assert.False(splash.GetComponentsInChildren<SplashObject>().Any(c => c.name == "triggerWarningFlash"));
    }

    [Fact]
    public void OnAFirstLaunchTheLanguageScreenChoosesAndSavesTheLanguage()
    {
        Boot();
        Frames(2);
        var screen = Object.FindObjectOfType<ChooseLanguageScreen>();
        Assert.True(screen);
        Assert.Equal("English", screen.languageText.GetComponent<TMPro.TMP_Text>().text);

        // One step right from English shows the Japanese label. Right then left comes back to it,
        // and Z confirms it.
        Press(KeyCode.RightArrow);
        Assert.Equal("日本語", screen.languageText.GetComponent<TMPro.TMP_Text>().text);
        Press(KeyCode.RightArrow);
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Z);
        Assert.False(screen.gameObject.activeSelf);
        Assert.Equal("Japanese", AsftuSaveManager.Instance.mainData.activeLanguage);
    }

    [Fact]
    public void ASavedLanguageThatNoLongerExistsFallsBackToTheFirstLanguage()
    {
        // "Klingon" matches no language, so index 0, English, is used.
        BootWithSavedLanguage("Klingon");
        Frames(2);
        Assert.Equal(0, LocalizationManager.ActiveLanguageIndex);
        Assert.Equal("English", LocalizationManager.ActiveLanguage);
    }

    [Fact]
    public void TheTitleMenuOffersContinueAndLoadOnlyWithASaveAndExitQuits()
    {
        // A slot-0 save before boot adds Continue and Load Game to the menu.
        File.WriteAllText(Path.Combine(DataPath, "Slot0.sav"), JsonUtility.ToJson(new FungusSaveData("save_data0")));
        BootWithSavedLanguage();
        ToTitleMenu();
        Assert.Equal(new[] { "Continue", "New Game", "Load Game", "Settings", "Exit" }, MenuButtons());
        // Three steps down from Continue, the first of five buttons, reach Settings, which opens
        // the pause menu's settings page.
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        Assert.True(PauseMenu.Instance.isOpen);
        Assert.True(PauseMenu.Instance.childSettings.gameObject.activeSelf);
        PauseMenu.Instance.ForceCloseMenu();

        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Z);
        // Choosing Exit sets the engine's quit request.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void NewGameStartsAFreshSessionInBaseCampAndPlayTimeCountsOnlyWhileNotPaused()
    {
        NewGame();
        var session = AsftuMainManager.CurrentSessionData;
        // A new session starts with a baton and a ladder and with story entry 5 already collected.
        Assert.Equal(new[] { "Baton", "Ladder" }, session.currentItemList);
        Assert.True(session.collectedNirmalaStoryList[5]);

        float played = session.playTime;
        Seconds(2);
        // Two seconds of play add about two seconds of play time, within 0.1.
        Assert.InRange(session.playTime - played, 1.9f, 2.1f);
        Press(KeyCode.Escape);
        Assert.True(PauseMenu.Instance.isOpen);
        played = session.playTime;
        // While the pause menu is open, play time does not advance.
        Seconds(1);
        Assert.Equal(played, session.playTime);

        // Chapter and inventory are changed so the reset can be seen to discard them. ResetGame
        // makes a new session object, restores the starting items and sets the chapter back to 0.
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 3;
        InventoryManager.AddItem("Seashell");
        AsftuMainManager.ResetGame();
        Assert.NotSame(session, AsftuMainManager.CurrentSessionData);
        Assert.Equal(new[] { "Baton", "Ladder" }, AsftuMainManager.CurrentSessionData.currentItemList);
        Assert.Equal(0, GlobalVariableLibrary.Instance.general_chapter.RuntimeValue);
    }
}
