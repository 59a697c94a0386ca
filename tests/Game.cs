// Shared set-up for the job tests: a fresh engine, a temporary persistentDataPath, the start program's scene
// builders, and ways to build a scene, press keys and step frames.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        GameScenes.Register();
    }

    /// <summary>Loads a scene holding what the builder creates; placeholders fill what it leaves empty.</summary>
    protected static void Scene(string name, Action builder)
    {
        Engine.RegisterScene(name, builder);
        Engine.LoadSceneNow(name);
    }

    /// <summary>Starts the game as the player does: the scene "Initializer".</summary>
    protected static void Boot() => Engine.LoadSceneNow("Initializer");

    /// <summary>Starts the game as a second launch would: the main data already holds a language.</summary>
    protected static void BootWithSavedLanguage(string language = "English")
    {
        AsftuSaveManager.Instance.mainData.activeLanguage = language;
        AsftuSaveManager.Instance.SaveMainData();
        Engine.Reset();
        GameScenes.Register();
        Boot();
    }

    /// <summary>Waits for the title menu after a boot, then reveals its buttons with a key.</summary>
    protected static void ToTitleMenu(KeyCode key = KeyCode.Z)
    {
        Until(() => ActiveScene == "MainMenu" && !com.alvaren.asftu.SceneLoad.Instance.IsLoading);
        Frames(10);
        Press(key);
        Frames(30);
    }

    /// <summary>Boots, picks New Game on the title menu and waits until BaseCamp has loaded.</summary>
    protected static void NewGame()
    {
        BootWithSavedLanguage();
        ToTitleMenu();
        Press(KeyCode.Z);
        Until(() => ActiveScene == "BaseCamp" && !com.alvaren.asftu.SceneLoad.Instance.IsLoading);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(1f / 60f);
    }

    protected static void Seconds(float seconds) => Engine.Run(seconds);

    /// <summary>Steps frames until the condition holds; fails after the given seconds.</summary>
    protected static void Until(Func<bool> condition, float seconds = 60f)
    {
        for (float t = 0; !condition(); t += 1f / 60f)
        {
            Assert.True(t < seconds, "timed out");
            Frames(1);
        }
    }

    /// <summary>Presses a key for one frame, then lets it go.</summary>
    protected static void Press(KeyCode key)
    {
        Engine.PressKey(key);
        Frames(1);
        Engine.ReleaseKey(key);
        Frames(1);
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>Reads an inspector field, private ones included.</summary>
    protected static T Field<T>(object owner, string name)
    {
        for (var type = owner.GetType(); type != null; type = type.BaseType)
        {
            var f = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(owner);
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    /// <summary>A flowchart's block, built in a scene builder: Add appends a command (private values as JSON), On adds a handler starting it.</summary>
    protected sealed class FlowBlock
    {
        public readonly Fungus.Flowchart Flowchart;
        public readonly Fungus.Block Block;

        public FlowBlock(string blockName, GameObject flowchart = null)
        {
            flowchart = flowchart ?? new GameObject("Flowchart");
            Flowchart = flowchart.GetComponent<Fungus.Flowchart>() ?? flowchart.AddComponent<Fungus.Flowchart>();
            Block = flowchart.AddComponent<Fungus.Block>();
            Block.BlockName = blockName;
        }

        public T Add<T>(string json = "{}") where T : Fungus.Command
        {
            var command = Flowchart.gameObject.AddComponent<T>();
            JsonUtility.FromJsonOverwrite(json, command);
            Block.CommandList.Add(command);
            return command;
        }

        public T On<T>() where T : Fungus.EventHandler
        {
            var handler = Flowchart.gameObject.AddComponent<T>();
            handler.ParentBlock = Block;
            return handler;
        }

        /// <summary>Runs the block and steps one frame.</summary>
        public void Run()
        {
            Flowchart.ExecuteBlock(Block);
            Frames(1);
        }
    }

    /// <summary>The persistent managers (input, player, sound, menus) and a fresh session, as a level finds them.</summary>
    protected static void BootToSession()
    {
        Boot();
        Frames(2);
        AsftuMainManager.ResetGame(true, false);
    }

    /// <summary>Holds a key for the given frames, then lets it go for one.</summary>
    protected static void Hold(KeyCode key, int frames)
    {
        Engine.PressKey(key);
        Frames(frames);
        Engine.ReleaseKey(key);
        Frames(1);
    }

    /// <summary>Boots to a fresh session, keeping the choice menu (a root object in the start builder) across scene loads as
    /// the game does, its panel in a frame of its own as in its prefab (Show hides the panel's parent until it animates in).</summary>
    protected static void BootKeepingChoiceMenu()
    {
        BootToSession();
        var menu = SpaceDialogMenuBox.Instance;
        UnityEngine.Object.DontDestroyOnLoad(menu.gameObject);
        Field<RectTransform>(menu, "dialogPanel").SetParent(GameScenes.Place<RectTransform>("Frame", menu.transform, true), false);
    }

    /// <summary>Opens the choice menu (J31) with the given options, each marked by its own marker, and waits until it takes keys.</summary>
    protected static SpaceDialogMenuBox OpenChoiceMenu(params string[] options)
    {
        var menu = SpaceDialogMenuBox.Instance;
        var markers = Field<System.Collections.Generic.List<UnityEngine.UI.Image>>(menu, "optionMarkerList");
        for (int i = markers.Count; i < options.Length; i++) markers.Add(GameScenes.Place<UnityEngine.UI.Image>("Marker" + i, menu.transform, true));
        menu.Show(Vector2.zero, true, false);
        foreach (var option in options) menu.AddOption(option, () => { });
        Seconds(1f);
        return menu;
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        Directory.Delete(DataPath, true);
    }
}
