using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.alvaren.asftu;
using Fungus;
using UnityEngine;
using Xunit;

/// <summary>
/// The rooms of the world map asset as scenes: BaseCamp (0) ⇄ Classroom (1) ⇄ Library (2), each with its MapInfo,
/// its InitializerChecker and a gate on each joined side (gate ids as in ASFTU_MAP: BaseCamp g0 → Classroom g1,
/// Classroom g2 → Library g3).
/// </summary>
public static class Rooms
{
    public static void Register()
    {
        Engine.RegisterScene("BaseCamp", BaseCamp);
        Engine.RegisterScene("Classroom", Classroom);
        Engine.RegisterScene("Library", Library);
    }

    public static void BaseCamp() { Room(0); Gate("GateToClassroom", 0, 1, 5f, InteractableObject_MoveScene.SignDirection.signRight); }
    public static void Classroom()
    {
        Room(1);
        Gate("GateToBaseCamp", 1, 0, -5f, InteractableObject_MoveScene.SignDirection.signLeft);
        Gate("GateToLibrary", 2, 3, 5f, InteractableObject_MoveScene.SignDirection.signRight);
    }
    public static void Library() { Room(2); Gate("GateToClassroom", 3, 2, -5f, InteractableObject_MoveScene.SignDirection.signLeft); }

    /// <summary>An indoor room: no weather, its own music, camera bounds a little wider than its gates.</summary>
    public static MapInfo Room(int id)
    {
        new GameObject("InitializerChecker").AddComponent<InitializerChecker>();
        var map = new GameObject("MapInfo").AddComponent<MapInfo>();
        map.room = new RoomReference(id);
        map.cameraBoundLeft = -6f - id;
        map.cameraBoundRight = 6f + id;
        map.showWeather = false;
        map.Set("BGMEvent", new FMODUnity.EventReference { Path = "event:/BGM/Room" + id });
        map.deactivatedObjectsWhenNotSunny = new GameObject[0];
        return map;
    }

    /// <summary>A gate at the room's edge: a thin walk-in strip at the edge and a key area half a unit inside.</summary>
    public static Gate Gate(string name, int id, int target, float x, InteractableObject_MoveScene.SignDirection sign)
    {
        var gate = new GameObject(name).AddComponent<Gate>();
        gate.transform.position = new Vector3(x, 0f, 0f);
        float inward = -Mathf.Sign(x);
        gate.collisionArea = Area("Collision", gate.transform, 0f, 0.25f);
        gate.keyArea = Area("Key", gate.transform, 0.5f * inward, 0.5f);
        gate.spawnPosition = gate.spawnPositionLeft = gate.spawnPositionRight = new Vector2(inward, 0f);
        gate.gateReference = new GateReference { gateCounterId = id };
        gate.targetGateReferenceToMove = new GateReference { gateCounterId = target };
        gate.signDirection = sign;
        return gate;
    }

    static BoxCollider2D Area(string name, Transform gate, float x, float width)
    {
        var area = new GameObject(name).AddComponent<BoxCollider2D>();
        area.transform.SetParent(gate, false);
        area.transform.localPosition = new Vector3(x, 0f, 0f);
        area.size = new Vector2(width, 2f);
        return area;
    }

    /// <summary>
    /// Starts the game in a room, as playing a level from the editor does: its InitializerChecker sends it to
    /// Initializer, which boots (a language is saved, so no language screen) and comes back. <paramref name="scenes"/>
    /// registers what the test's rooms hold instead.
    /// </summary>
    public static void BootInto(string scene, Action scenes = null)
    {
        AsftuSaveManager.Instance.mainData.activeLanguage = "English";
        AsftuSaveManager.Instance.SaveMainData();
        Engine.Reset();
        GameScenes.Register();
        Register();
        scenes?.Invoke();
        Engine.LoadSceneNow(scene);
        Arrive(scene);
        PlayerController.Instance.tag = "Player";
    }

    /// <summary>Steps until a move has ended in the scene.</summary>
    public static void Arrive(string scene)
    {
        for (float t = 0; !(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == scene && SceneLoad.Instance != null && !SceneLoad.Instance.IsLoading); t += 1f / 60f)
        {
            Assert.True(t < 30f, "never arrived in " + scene);
            Engine.Step(1f / 60f);
        }
        Engine.Run(1.5f);
    }

}

/// <summary>
/// The companions the Initializer scene's NavigatorManager and FollowerManager hold, set up as there: each knows its
/// kind and walks at one unit a second, its animator on its own object (the cat's transition clips call back into
/// it), standing half a unit right of the player when it appears beside them. The admiral is an AdmiralNavigator.
/// </summary>
public static class Companions
{
    public static void Configure()
    {
        var navigators = NavigatorManager.Instance;
        var admiral = new GameObject("AdmiralNavigator").AddComponent<AdmiralNavigator>();
        admiral.transform.SetParent(navigators.transform, false);
        navigators.Set("admiralNavigator", admiral);
        admiral.Init();
        foreach (NavigatorManager.NavigatorType type in Enum.GetValues(typeof(NavigatorManager.NavigatorType)))
        {
            var navigator = navigators.GetNavigator(type);
            if (navigator == null) continue;
            navigator.Set("navigatorType", type).Set("speed", 1f).Set("defaultRelativePosToPlayer", new Vector3(0.5f, 0f, 0f))
                .Set("anim", Own<Animator>(navigator)).Set("sr", Own<SpriteRenderer>(navigator));
        }
        foreach (FollowerManager.FollowerType type in Enum.GetValues(typeof(FollowerManager.FollowerType)))
        {
            var follower = FollowerManager.Instance.GetFollower(type);
            if (follower == null) continue;
            follower.Set("followerType", type).Set("animationNames", new[] { "idleA", "walk", "run" })
                .Set("defaultRelativePosToPlayer", new Vector3(-0.5f, 0f, 0f)).Set("anim", Own<Animator>(follower)).Set("sr", Own<SpriteRenderer>(follower));
        }
    }

    static T Own<T>(Component c) where T : Component => c.GetComponent<T>() ?? c.gameObject.AddComponent<T>();
}

/// <summary>Flowcharts as a scene holds them: blocks of commands, their inspector values as JSON.</summary>
public static class Flow
{
    /// <summary>A block on its own flowchart, run by the Fungus message when one is given.</summary>
    public static Block Block(string name, string message = null)
    {
        var go = new GameObject("Flowchart" + name);
        go.AddComponent<Flowchart>();
        var block = go.AddComponent<Block>();
        block.BlockName = name;
        if (message != null)
        {
            var handler = go.AddComponent<MessageReceived>();
            JsonUtility.FromJsonOverwrite("{\"message\":\"" + message + "\"}", handler);
            handler.ParentBlock = block;
        }
        return block;
    }

    public static T Add<T>(this Block block, string json = "{}") where T : Command
    {
        var command = block.gameObject.AddComponent<T>();
        JsonUtility.FromJsonOverwrite(json, command);
        block.CommandList.Add(command);
        return command;
    }

    public static void Run(this Block block) => block.GetFlowchart().ExecuteBlock(block);

    /// <summary>Runs one command from a block of its own and steps a frame.</summary>
    public static T Do<T>(string json = "{}", Action<T> set = null) where T : Command
    {
        var block = Block(typeof(T).Name);
        var command = block.Add<T>(json);
        set?.Invoke(command);
        block.Run();
        Engine.Step(1f / 60f);
        return command;
    }
}

// J06: moving between scenes with SceneLoad.MoveScene and the MoveScene, FungusUnbound commands; MapInfo; InitializerChecker.
public class SceneMoveTests : GameTest
{
    [Fact]
    public void AnUnbootedRoomSleepsGoesToInitializerAndComesBackBooted()
    {
        AsftuSaveManager.Instance.mainData.activeLanguage = "English";
        AsftuSaveManager.Instance.SaveMainData();
        Engine.Reset();
        GameScenes.Register();
        Rooms.Register();
        Engine.LoadSceneNow("Classroom");
        var map = Resources.FindObjectsOfTypeAll<MapInfo>().Single();
        Assert.False(map.gameObject.activeSelf);
        Frames(3);
        Assert.Equal("Classroom", ActiveScene);
        var seen = new List<string>();
        Until(() =>
        {
            if (seen.LastOrDefault() != ActiveScene) seen.Add(ActiveScene);
            return AsftuMainManager.HasInitialized && ActiveScene == "Classroom" && !SceneLoad.Instance.IsLoading;
        }, 20f);
        Assert.Equal(new[] { "Classroom", "Initializer", "LoadingScene", "Classroom" }, seen);
        Assert.True(UnityEngine.Object.FindObjectOfType<MapInfo>().gameObject.activeSelf);
    }

    [Fact]
    public void MoveSceneFadesThroughTheLoadingSceneIntoTheRoomPlacesThePlayerSavesAndGreetsTheRoom()
    {
        Block leave = null, welcome = null;
        GameObject chapter1 = null, chapter2 = null;
        Rooms.BootInto("BaseCamp", () =>
        {
            Engine.RegisterScene("BaseCamp", () =>
            {
                Rooms.BaseCamp();
                leave = Flow.Block("Leave");
                leave.Add<MoveScene>("{\"sceneLoadSetting\":{\"targetType\":2,\"moveToRoom\":{\"roomCounterId\":1},\"moveToObjectName\":\"Desk\",\"fadeType\":2,\"fadeTimer\":0.5},\"autoSave\":true}");
            });
            Engine.RegisterScene("Classroom", () =>
            {
                Rooms.Classroom();
                new GameObject("Desk").transform.position = new Vector3(2f, 0.5f, 0f);
                chapter1 = new GameObject("Chapter1").AddComponent<ChapterObjectContainer>().gameObject;
                chapter1.GetComponent<ChapterObjectContainer>().chapter = 1;
                chapter2 = new GameObject("Chapter2").AddComponent<ChapterObjectContainer>().gameObject;
                chapter2.GetComponent<ChapterObjectContainer>().chapter = 2;
                welcome = Flow.Block("Welcome", "EnterFrom_BaseCamp");
            });
        });
        GlobalVariableLibrary.Instance.general_chapter.RuntimeValue = 1;
        Assert.False(File.Exists(Path.Combine(DataPath, "Slot0.sav")));

        leave.Run();
        var seen = new List<string>();
        float darkest = 0f;
        Until(() =>
        {
            if (seen.LastOrDefault() != ActiveScene) seen.Add(ActiveScene);
            darkest = Mathf.Max(darkest, SceneLoad.Instance.fader.color.a);
            return ActiveScene == "Classroom" && !SceneLoad.Instance.IsLoading;
        }, 10f);
        Seconds(1f);

        Assert.Equal(new[] { "BaseCamp", "LoadingScene", "Classroom" }, seen);
        Assert.Equal(1f, darkest);
        Assert.Equal(0f, SceneLoad.Instance.fader.color.a, 3);
        Assert.False(leave);
        Assert.Equal(new Vector3(2f, 0.5f, -0.001f), PlayerController.Instance.transform.position);
        Assert.True(PlayerController.Instance.getControllable());
        Assert.True(chapter1.activeSelf);
        Assert.False(chapter2.activeSelf);
        var save = FungusManager.Instance.SaveManager.GetSaveHistory();
        Assert.Equal(("Classroom", "Classroom", "1"), (save.key, save.sceneName, save.chapter));
        Assert.True(File.Exists(Path.Combine(DataPath, "Slot0.sav")));
        Assert.Equal(1, welcome.GetExecutionCount());

        Assert.Equal("Classroom", Field<NodeEditorFramework.Standard.RoomNode>(NavigatorManager.Instance, "currentRoom").name);
        Assert.Equal((-7f, 7f), (AsftuMainCamera.Instance.minX, AsftuMainCamera.Instance.maxX));
        Assert.Equal("event:/BGM/Room1", Field<FMODUnity.EventReference>(AudioManager.Instance, "currentBGM").Path);
    }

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
        Assert.Equal((2.1f - 7f, -2.1f + 7f), (eyes[0].localPosition.y, eyes[1].localPosition.y));

        Rooms.Arrive("Classroom");
        Assert.Equal((2.1f, -2.1f), (eyes[0].localPosition.y, eyes[1].localPosition.y));
        Assert.True(PlayerController.Instance.sr.flipX);
        Assert.Equal(new Vector3(-4f, 0f, -0.001f), PlayerController.Instance.transform.position);
        Assert.Equal(0f, SceneLoad.Instance.fader.color.a);
    }

    [Fact]
    public void AGateTargetMissingFromItsSceneIsAnError()
    {
        Rooms.BootInto("BaseCamp", () => Engine.RegisterScene("Classroom", () => Rooms.Room(1)));
        SceneLoad.MoveScene(ToGate(1, SceneLoad.SceneLoadFadeType.None));
        Until(() => Engine.Exceptions.Count > 0, 5f);
        Assert.Equal("Cant Find Gate g1", Engine.Exceptions.Single().Message);
        Engine.Exceptions.Clear();
    }

    [Fact]
    public void NoFadeBlacksOutAtOnceTheRiftWaitsForItsAnimationAndFadeInStartsFromTheColour()
    {
        Rooms.BootInto("BaseCamp");
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Library", moveToPosition = new Vector2(1f, 2f), fadeType = SceneLoad.SceneLoadFadeType.None });
        Assert.Equal(Color.black, SceneLoad.Instance.fader.color);
        Rooms.Arrive("Library");
        Assert.Equal(new Color(0f, 0f, 0f, 0f), SceneLoad.Instance.fader.color);
        Assert.Equal(new Vector3(1f, 2f, -0.001f), PlayerController.Instance.transform.position);
        Assert.Equal("Library", FungusManager.Instance.SaveManager.GetSaveHistory().key);
        Assert.False(File.Exists(Path.Combine(DataPath, "Slot0.sav")));

        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Classroom", fadeType = SceneLoad.SceneLoadFadeType.DimensionalRift });
        Assert.True(SceneLoad.Instance.animator.GetCurrentAnimatorStateInfo(0).IsName("DimensionalRift"));
        Seconds(3.8f);
        Assert.Equal("Library", ActiveScene);
        Rooms.Arrive("Classroom");
        Assert.Equal(0f, SceneLoad.Instance.fader.color.a);

        var white = new Color(1f, 1f, 1f, 1f);
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "BaseCamp", fadeType = SceneLoad.SceneLoadFadeType.FadeIn, fadeColor = white, fadeTimer = 2f });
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
        Rooms.BootInto("BaseCamp", () => Engine.RegisterScene("Library", () => { Rooms.Library(); var map = UnityEngine.Object.FindObjectOfType<MapInfo>(); map.showFollower = map.showNavigator = false; }));
        Companions.Configure();
        NavigatorManager.Instance.SetTargetRoom(new RoomReference(2), "");
        NavigatorManager.Instance.ShowNavigator(NavigatorManager.NavigatorType.Lulu, null, PlayerController.Instance.transform.position, true);
        FollowerManager.Instance.ShowFollower(FollowerManager.FollowerType.Marin, null, PlayerController.Instance.transform.position, true);

        SceneLoad.MoveScene(ToGate(1, SceneLoad.SceneLoadFadeType.Fade));
        Until(() => ActiveScene == "LoadingScene", 3f);
        Assert.Null(NavigatorManager.Instance.CurrentNavigator);
        Assert.Null(FollowerManager.Instance.CurrentFollower);
        Rooms.Arrive("Classroom");
        var navigator = NavigatorManager.Instance.CurrentNavigator;
        var follower = FollowerManager.Instance.CurrentFollower;
        Assert.Equal(NavigatorManager.NavigatorType.Lulu, navigator.NavigatorType);
        Assert.Equal(FollowerManager.FollowerType.Marin, follower.FollowerType);
        Assert.True(navigator.gameObject.activeInHierarchy && follower.gameObject.activeInHierarchy);
        Assert.Equal(-4f - 0.2f - 0.5f, follower.transform.position.x, 3);

        SceneLoad.MoveScene(ToGate(3, SceneLoad.SceneLoadFadeType.Fade));
        Rooms.Arrive("Library");
        Assert.Null(NavigatorManager.Instance.CurrentNavigator);
        Assert.Null(FollowerManager.Instance.CurrentFollower);
        Assert.False(navigator.gameObject.activeSelf);
        Assert.Equal(NavigatorManager.NavigatorType.Lulu, AsftuMainManager.CurrentSessionData.currentNavigator);
        Assert.Equal(FollowerManager.FollowerType.Marin, AsftuMainManager.CurrentSessionData.currentFollower);
    }

    [Fact]
    public void FungusUnboundSwapsTheActiveSceneForUnboundModeAndBackThenGoesOn()
    {
        Rooms.BootInto("BaseCamp");
        var block = Flow.Block("Unbound");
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
        Assert.Equal(new[] { "BaseCamp", "UnboundMode", "Library" }, seen);
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("BaseCamp").isLoaded);
        Frames(2);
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
            map.deactivatedObjectsWhenNotSunny = new[] { flowers };
            map.showAtma = false;
        }));
        WeatherManager.Instance.RainAmbienceEvent = new FMODUnity.EventReference { Path = "event:/AMB/Rain" };
        GlobalVariableLibrary.Instance.general_weatherLevel.RuntimeValue = WeatherManager.WEATHER_LEVEL_RAINNORMAL;
        SceneLoad.MoveScene(new SceneLoadSetting { sceneName = "Classroom", fadeType = SceneLoad.SceneLoadFadeType.None });
        Rooms.Arrive("Classroom");
        Assert.False(flowers.activeSelf);
        Assert.Equal("event:/AMB/Rain", Field<FMODUnity.EventReference>(AudioManager.Instance, "currentAmbience").Path);
        Assert.True(Field<FMODUnity.EventReference>(AudioManager.Instance, "currentBGM").IsNull);
        Assert.False(WeatherManager.Instance.gameObject.activeSelf);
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
        Assert.Equal("BaseCamp", Field<NodeEditorFramework.Standard.RoomNode>(NavigatorManager.Instance, "currentRoom").name);
        Assert.Equal("BaseCamp", FungusManager.Instance.SaveManager.GetSaveHistory().sceneName);
    }
}
