/*
 * Boots an expo build and checks its idle behaviour. On the title, idle time plays a promo video
 * that a key can stop. In game, idle time shows a countdown and returns to the title, and a video
 * started in game ends on a thank-you screen. BootExpo saves English, resets the engine and sets
 * the expo flag's starting value before Boot.
 */
using com.alvaren.asftu;
using UnityEngine;
using Xunit;

// The trade-show build: idle time plays the promo video on the title and counts down to it in game.
public class ExpoTests : GameTest
{
    static ExpoManager Expo => ExpoManager.instance;

    /// <summary>Boots an expo build: its flag is set in the global variable's asset.</summary>
    static void BootExpo()
    {
        AsftuSaveManager.Instance.mainData.activeLanguage = "English";
        AsftuSaveManager.Instance.SaveMainData();
        Engine.Reset();
        GameScenes.Register();
        Engine.RegisterScene("ThankYouScene", () => GameScenes.Place<ThankYouScreenManager>("ThankYou"));
        // The flag is set on the loaded asset after Reset and before Boot, so the booting game
        // reads it as true.
        Resources.Load<VariableBoolScriptableObject>("GlobalVariable/general_isExpoBuild").StartingValue = true;
        Boot();
        Until(() => ActiveScene == "MainMenu" && !SceneLoad.Instance.IsLoading, 10f);
    }

    [Fact]
    public void OnTheTitleIdleTimePlaysThePromoVideoAndAKeyStopsItAfterItsFirstHalfSecond()
    {
        BootExpo();
        // At 44 s no video has started; it is expected to start within the next 2 s.
        Seconds(44);
        Assert.False(Expo.expoVideoIsplayed);
        Until(() => Expo.expoVideoIsplayed, 2f);
        Assert.True(Expo.expoVideo.isPlaying);
        // A key pressed in the video's first half second is ignored, while a later key stops it
        // and leaves the title in place.
        Press(KeyCode.Z);
        Assert.True(Expo.expoVideoIsplayed);
        Seconds(0.5f);
        Press(KeyCode.Z);
        Assert.False(Expo.expoVideoIsplayed);
        Assert.Equal("MainMenu", ActiveScene);

        // Shift+Escape is expected to request a quit on the expo build.
        Engine.PressKey(KeyCode.LeftShift);
        Press(KeyCode.Escape);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void InGameIdleTimeCountsDownBackToTheTitleAndTheVideoEndsOnTheThankYouScreen()
    {
        BootExpo();
        Press(KeyCode.Z);
        Until(() => ActiveScene == "BaseCamp" && !SceneLoad.Instance.IsLoading);
        // 45.5 s of idle in game brings up the countdown notice, and within 6 s more the title
        // loads.
        Seconds(45.5f);
        Assert.Contains("return to main menu in", Field<TMPro.TextMeshProUGUI>(Expo, "notificationText").text);
        Until(() => ActiveScene == "MainMenu", 6f);

        Press(KeyCode.Z);
        Until(() => ActiveScene == "BaseCamp" && !SceneLoad.Instance.IsLoading);
        // A key pressed 10 s into this video does not end it; when it ends, the thank-you screen
        // loads, and a key there returns to the title.
        Expo.PlayExpoVideo(false);
        Seconds(10);
        Press(KeyCode.Z);
        Assert.True(Expo.expoVideoIsplayed);
        Until(() => ActiveScene == "ThankYouScene" && !SceneLoad.Instance.IsLoading, 25f);
        Frames(10);
        Press(KeyCode.Z);
        Until(() => ActiveScene == "MainMenu");

        // Shift+R is expected to start a scene load.
        Engine.PressKey(KeyCode.LeftShift);
        Engine.PressKey(KeyCode.R);
        Frames(1);
        Assert.True(SceneLoad.Instance.IsLoading);
    }
}
