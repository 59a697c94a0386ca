/*
 * Drives the game through scene changes and checks what each move leaves behind: the order of
 * active scenes, the fader's alpha, where the player stands, what is saved, and which room blocks
 * ran. Each test boots into a room with Rooms.BootInto, sometimes registering scene builders that
 * add objects and flowchart blocks. It then starts a move, either by running a block that holds a
 * MoveScene or FungusUnbound command or by calling SceneLoad.MoveScene with a SceneLoadSetting.
 * After Rooms.Arrive or an Until condition, the assertions read shared singletons such as
 * SceneLoad.Instance, PlayerController.Instance and the save manager.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using TestWorld;
using Xunit;

// Moving between scenes with SceneLoad.MoveScene and the MoveScene, FungusUnbound commands; MapInfo; InitializerChecker.
public class SceneMoveTests : GameTest
{
    [Fact]
    public void AnUnbootedRoomSleepsGoesToInitializerAndComesBackBooted()
    {
        // The language is written to the main data and saved before Engine.Reset, so the reset
        // starts from main data that already holds a language.
        AsftuSaveManager.Instance.mainData.activeLanguage = "English";
        AsftuSaveManager.Instance.SaveMainData();
        Engine.Reset();
        GameScenes.Register();
        Rooms.Register();
        Engine.LoadSceneNow("Classroom");
        // FindObjectsOfTypeAll also returns inactive objects, which is needed here because the map
        // is expected to be inactive; Single fails if there is not exactly one.
        var map = Resources.FindObjectsOfTypeAll<MapInfo>().Single();
        Assert.False(map.gameObject.activeSelf);
        Frames(3);
        Assert.Equal("Classroom", ActiveScene);
        var seen = new List<string>();
        Until(() =>
        {
            // A scene is recorded only when it differs from the last one recorded, so seen holds
            // the order of distinct consecutive scenes rather than one entry per check.
            if (seen.LastOrDefault() != ActiveScene) seen.Add(ActiveScene);
            // ActiveScene is already Classroom before initialization, so the condition also needs
            // HasInitialized and no load in progress; otherwise it would stop at the first entry.
            return AsftuMainManager.HasInitialized && ActiveScene == "Classroom" && !SceneLoad.Instance.IsLoading;
        }, 20f);
        Assert.Equal(new[] { "Classroom", "Initializer", "LoadingScene", "Classroom" }, seen);
        // Once the round trip through Initializer has finished, FindObjectOfType finds the map,
        // which it does only for an active object, and activeSelf confirms it.
        Assert.True(UnityEngine.Object.FindObjectOfType<MapInfo>().gameObject.activeSelf);
    }

    [Fact]
    public void MoveSceneFadesThroughTheLoadingSceneIntoTheRoomPlacesThePlayerSavesAndGreetsTheRoom()
    {
        // These are assigned inside the scene builder lambdas, so they are declared as null locals
        // that the assertions read after the move.
        Block leave = null, welcome = null;
        GameObject chapter1 = null, chapter2 = null;
        Rooms.BootInto("BaseCamp", () =>
        {
            Engine.RegisterScene("BaseCamp", () =>
            {
                Rooms.BaseCamp();
                leave = Flow.Block("Leave");
                // The setting names room counter id 1 and the object "Desk", with autoSave on; the
                // assertions expect the player at Desk's position and a Slot0.sav written by the
                // move.
                leave.Add<MoveScene>("{\"sceneLoadSetting\":{\"targetType\":2,\"moveToRoom\":{\"roomCounterId\":1},\"moveToObjectName\":\"Desk\",\"fadeType\":2,\"fadeTimer\":0.5},\"autoSave\":true}");
            });
            Engine.RegisterScene("Classroom", () =>
            {
                Rooms.Classroom();
                // Desk stands at (2, 0.5, 0), and the player is expected at (2, 0.5, -0.001): it
                // takes the target's x and y with z set to -0.001.
                new GameObject("Desk").transform.position = new Vector3(2f, 0.5f, 0f);
                // Both containers exist so that, with general_chapter set to 1 below, chapter 1's
                // object is expected to stay active and chapter 2's to be deactivated.
                chapter1 = new GameObject("Chapter1").AddComponent<ChapterObjectContainer>().gameObject;
                chapter1.GetComponent<ChapterObjectContainer>().chapter = 1;
                chapter2 = new GameObject("Chapter2").AddComponent<ChapterObjectContainer>().gameObject;
                chapter2.GetComponent<ChapterObjectContainer>().chapter = 2;
                welcome = Flow.Block("Welcome", "EnterFrom_BaseCamp");
            });
        });
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 1;
        // No save file exists before the move, so the file checked after arrival must come from
        // the command's autoSave.
        Assert.False(File.Exists(Path.Combine(DataPath, "Slot0.sav")));

        leave.Run();
        var seen = new List<string>();
        float darkest = 0f;
        Until(() =>
        {
            if (seen.LastOrDefault() != ActiveScene) seen.Add(ActiveScene);
            // darkest keeps the highest fader alpha seen on any check, so the later assertion of 1
            // shows the screen went fully dark at some point in the move.
            darkest = Mathf.Max(darkest, SceneLoad.Instance.fader.color.a);
            return ActiveScene == "Classroom" && !SceneLoad.Instance.IsLoading;
        }, 10f);
        // The extra second after arrival gives the fade-in time to bring the fader back to an
        // alpha of 0 within three decimals.
        Seconds(1f);

        Assert.Equal(new[] { "BaseCamp", "LoadingScene", "Classroom" }, seen);
        Assert.Equal(1f, darkest);
        Assert.Equal(0f, SceneLoad.Instance.fader.color.a, 3);
        // Unity's bool conversion is false for a destroyed object, so this checks that the
        // BaseCamp block went away with its scene.
        Assert.False(leave);
        Assert.Equal(new Vector3(2f, 0.5f, -0.001f), PlayerController.Instance.transform.position);
        Assert.True(PlayerController.Instance.getControllable());
        Assert.True(chapter1.activeSelf);
        Assert.False(chapter2.activeSelf);
        var save = FungusManager.Instance.SaveManager.GetSaveHistory();
        // The chapter is stored as the string "1", taken from general_chapter's runtime value of
        // 1.
        Assert.Equal(("Classroom", "Classroom", "1"), (save.key, save.sceneName, save.chapter));
        Assert.True(File.Exists(Path.Combine(DataPath, "Slot0.sav")));
        Assert.Equal(1, welcome.GetExecutionCount());

        // Field reads a member by name, so these checks break if currentRoom or currentBGM is
        // renamed in the managers.
        Assert.Equal("Classroom", Field<NodeEditorFramework.Standard.RoomNode>(NavigatorManager.Instance, "currentRoom").name);
        Assert.Equal((-7f, 7f), (AsftuMainCamera.Instance.minX, AsftuMainCamera.Instance.maxX));
        Assert.Equal("event:/BGM/Room1", Field<FMODUnity.EventReference>(AudioManager.Instance, "currentBGM").Path);
    }

    /// <summary>
    /// Every other field of the setting keeps its default; only the gate counter id and the fade
    /// type are set.
    /// </summary>
    static SceneLoadSetting ToGate(int gate, SceneLoad.SceneLoadFadeType fade) =>
        new SceneLoadSetting { targetType = TargetSceneToMoveType.Gate, moveToGate = new GateReference { gateCounterId = gate }, fadeType = fade };

    [Fact]
    public void AGateTargetClosesTheEyesAndPlacesThePlayerAtTheGateSpawnOnTheSideItFaces()
    {
        Rooms.BootInto("BaseCamp");
        var eyes = Field<Transform[]>(AsftuMainCamera.Instance, "transitionEye");
        var setting = ToGate(1, SceneLoad.SceneLoadFadeType.Eye);
        setting.isDirectLeft = true;
        SceneLoad.MoveScene(setting);
        Seconds(0.6f);
        Assert.Equal("BaseCamp", ActiveScene);
        // At 0.6 s the eyes have moved 7 units from their rest y of 2.1 and -2.1, in opposite
        // directions, giving -4.9 and 4.9, while the scene has not changed yet.
        Assert.Equal((2.1f - 7f, -2.1f + 7f), (eyes[0].localPosition.y, eyes[1].localPosition.y));

        Rooms.Arrive("Classroom");
        Assert.Equal((2.1f, -2.1f), (eyes[0].localPosition.y, eyes[1].localPosition.y));
        // Setting isDirectLeft leads to a flipped sprite and a spawn at (-4, 0, -0.001) beside
        // gate 1.
        Assert.True(PlayerController.Instance.sr.flipX);
        Assert.Equal(new Vector3(-4f, 0f, -0.001f), PlayerController.Instance.transform.position);
        Assert.Equal(0f, SceneLoad.Instance.fader.color.a);
    }

    [Fact]
    public void AGateTargetMissingFromItsSceneIsAnError()
    {
        // The Classroom builder here is a bare Rooms.Room(1) with no gate objects, so the gate
        // lookup has nothing to find.
        Rooms.BootInto("BaseCamp", () => Engine.RegisterScene("Classroom", () => Rooms.Room(1)));
        SceneLoad.MoveScene(ToGate(1, SceneLoad.SceneLoadFadeType.None));
        Until(() => Engine.Exceptions.Count > 0, 5f);
        // Gate counter id 1 appears in the message as "g1"; clearing the list afterwards keeps
        // this expected exception from staying in Engine.Exceptions.
        Assert.Equal("Cant Find Gate g1", Engine.Exceptions.Single().Message);
        Engine.Exceptions.Clear();
    }

    [Fact]
    public void NoFadeBlacksOutAtOnceTheRiftWaitsForItsAnimationAndFadeInStartsFromTheColour()
    {
        Rooms.BootInto("BaseCamp");
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Library", moveToPosition = new Vector2(1f, 2f), fadeType = SceneLoad.SceneLoadFadeType.None });
        // The fader is checked in the same frame as the call, so with no fade it turns opaque
        // black at once.
        Assert.Equal(Color.black, SceneLoad.Instance.fader.color);
        Rooms.Arrive("Library");
        Assert.Equal(new Color(0f, 0f, 0f, 0f), SceneLoad.Instance.fader.color);
        Assert.Equal(new Vector3(1f, 2f, -0.001f), PlayerController.Instance.transform.position);
        Assert.Equal("Library", FungusManager.Instance.SaveManager.GetSaveHistory().key);
        // The save history moves to Library, but autoSave is left unset here, so no slot file is
        // written.
        Assert.False(File.Exists(Path.Combine(DataPath, "Slot0.sav")));

        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Classroom", fadeType = SceneLoad.SceneLoadFadeType.DimensionalRift });
        Assert.True(SceneLoad.Instance.animator.GetCurrentAnimatorStateInfo(0).IsName("DimensionalRift"));
        Seconds(3.8f);
        // 3.8 s after the rift starts, Library is still active: the change waits for the rift
        // animation.
        Assert.Equal("Library", ActiveScene);
        Rooms.Arrive("Classroom");
        Assert.Equal(0f, SceneLoad.Instance.fader.color.a);

        var white = new Color(1f, 1f, 1f, 1f);
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "BaseCamp", fadeType = SceneLoad.SceneLoadFadeType.FadeIn, fadeColor = white, fadeTimer = 2f });
        // FadeIn sets the fader to the given colour at once, and the alpha then falls over
        // fadeTimer: 1 s after arrival it is between 0.1 and 0.9, and after 2.1 s it is 0.
        Assert.Equal(white, SceneLoad.Instance.fader.color);
        Until(() => ActiveScene == "BaseCamp" && !SceneLoad.Instance.IsLoading, 5f);
        Seconds(1f);
        Assert.InRange(SceneLoad.Instance.fader.color.a, 0.1f, 0.9f);
        Seconds(1.1f);
        Assert.Equal(0f, SceneLoad.Instance.fader.color.a);
    }

    [Fact]
    public void TheSessionsCompanionsComeAlongIntoRoomsThatShowThem()
    {
        // Library's map is changed to show neither navigator nor follower, so gate 3's trip into
        // it checks that companions are hidden there.
        Rooms.BootInto("BaseCamp", () => Engine.RegisterScene("Library", () => { Rooms.Library(); var map = UnityEngine.Object.FindObjectOfType<MapInfo>(); map.showFollower = map.showNavigator = false; }));
        NavigatorManager.Instance.SetTargetRoom(new RoomReference(2), "");
        NavigatorManager.Instance.ShowNavigator(NavigatorManager.NavigatorType.Lulu, null, PlayerController.Instance.transform.position, true);
        FollowerManager.Instance.ShowFollower(FollowerManager.FollowerType.Marin, null, PlayerController.Instance.transform.position, true);

        SceneLoad.MoveScene(ToGate(1, SceneLoad.SceneLoadFadeType.Fade));
        Until(() => ActiveScene == "LoadingScene", 3f);
        Assert.Null(NavigatorManager.Instance.CurrentNavigator);
        // While LoadingScene is active, neither manager holds a current companion.
        Assert.Null(FollowerManager.Instance.CurrentFollower);
        Rooms.Arrive("Classroom");
        var navigator = NavigatorManager.Instance.CurrentNavigator;
        var follower = FollowerManager.Instance.CurrentFollower;
        Assert.Equal(NavigatorManager.NavigatorType.Lulu, navigator.NavigatorType);
        Assert.Equal(FollowerManager.FollowerType.Marin, follower.FollowerType);
        Assert.True(navigator.gameObject.activeInHierarchy && follower.gameObject.activeInHierarchy);
        // The follower lands at -4 - 0.2 - 0.5 = -4.7, offset from gate 1's spawn x of -4.
        Assert.Equal(-4f - 0.2f - 0.5f, follower.transform.position.x, 3);

        SceneLoad.MoveScene(ToGate(3, SceneLoad.SceneLoadFadeType.Fade));
        Rooms.Arrive("Library");
        Assert.Null(NavigatorManager.Instance.CurrentNavigator);
        Assert.Null(FollowerManager.Instance.CurrentFollower);
        Assert.False(navigator.gameObject.activeSelf);
        // The companions are gone from the room but still in the session data, so a later room
        // that shows them can bring them back.
        Assert.Equal(NavigatorManager.NavigatorType.Lulu, AsftuMainManager.CurrentSessionData.currentNavigator);
        Assert.Equal(FollowerManager.FollowerType.Marin, AsftuMainManager.CurrentSessionData.currentFollower);
    }

    [Fact]
    public void FungusUnboundSwapsTheActiveSceneForUnboundModeAndBackThenGoesOn()
    {
        Rooms.BootInto("BaseCamp");
        var block = Flow.Block("Unbound");
        // The block must survive both scene swaps to reach its second command, which is why it is
        // kept from being destroyed on load.
        UnityEngine.Object.DontDestroyOnLoad(block.gameObject);
        block.Add<FungusUnbound>("{\"isEnteringUnbound\":true}");
        block.Add<FungusUnbound>("{\"scene\":\"Library\"}");
        block.Run();
        var seen = new List<string>();
        Until(() =>
        {
            if (seen.LastOrDefault() != ActiveScene) seen.Add(ActiveScene);
            return ActiveScene == "Library" && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("UnboundMode").isLoaded;
        }, 2f);
        // The first command enters UnboundMode and the second moves on to Library; the condition
        // waits until UnboundMode is also unloaded.
        Assert.Equal(new[] { "BaseCamp", "UnboundMode", "Library" }, seen);
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("BaseCamp").isLoaded);
        Frames(2);
        // After two more frames the block has still run only once, so it continued after the swaps
        // rather than being run again.
        Assert.Equal(1, block.GetExecutionCount());
    }

    [Fact]
    public void InTheRainARoomHidesItsSunnyObjectsAndPlaysRainInsteadOfItsMusicAndMayHideAtma()
    {
        GameObject flowers = null;
        Rooms.BootInto("BaseCamp", () => Engine.RegisterScene("Classroom", () =>
        {
            Rooms.Classroom();
            flowers = new GameObject("Flowers");
            var map = UnityEngine.Object.FindObjectOfType<MapInfo>();
            // Flowers is listed as an object to deactivate when not sunny, and the rain level set
            // below triggers that.
            map.deactivatedObjectsWhenNotSunny = new[] { flowers };
            map.showAtma = false;
        }));
        GlobalVariableLibrary.Instance.general_weatherLevel.RuntimeValue = WeatherManager.WEATHER_LEVEL_RAINNORMAL;
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Classroom", fadeType = SceneLoad.SceneLoadFadeType.None });
        Rooms.Arrive("Classroom");
        Assert.False(flowers.activeSelf);
        Assert.Equal("event:/AMBN/Rain", Field<FMODUnity.EventReference>(AudioManager.Instance, "currentAmbience").Path);
        // In rain the ambience becomes the rain event, and the BGM reference is left null instead
        // of the room's music.
        Assert.True(Field<FMODUnity.EventReference>(AudioManager.Instance, "currentBGM").IsNull);
        Assert.False(WeatherManager.Instance.gameObject.activeSelf);
        // With showAtma false on this map, the player controller's object is expected to be
        // inactive.
        Assert.False(PlayerController.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void ARoomKeepsTheMusicWhenTheMoveMayNotChangeItAndARoomOffTheMapLeavesTheNavigatorsRoom()
    {
        Rooms.BootInto("BaseCamp", () => Engine.RegisterScene("Shed", () => Rooms.Room(99)));
        SceneLoad.MoveScene(new SceneLoadSetting
        {
            sceneName = "Shed", fadeType = SceneLoad.SceneLoadFadeType.None,
            onSceneLoadedActionBeforeSave = (scene, mode) => MapInfo.CAN_CHANGE_BGM = false,
        });
        Rooms.Arrive("Shed");
        Assert.Equal("event:/BGM/Room0", Field<FMODUnity.EventReference>(AudioManager.Instance, "currentBGM").Path);
        // Room 99 leaves the navigator's current room at BaseCamp, and the save history's scene
        // name stays BaseCamp.
        Assert.Equal("BaseCamp", Field<NodeEditorFramework.Standard.RoomNode>(NavigatorManager.Instance, "currentRoom").name);
        Assert.Equal("BaseCamp", FungusManager.Instance.SaveManager.GetSaveHistory().sceneName);
    }
}
