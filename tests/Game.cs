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

    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        Directory.Delete(DataPath, true);
    }

    /// <summary>A block on the flowchart's object, running the given commands in order (built inside a scene builder).</summary>
    protected static Fungus.Block Block(Fungus.Flowchart flowchart, string name, params Fungus.Command[] commands)
    {
        var block = flowchart.gameObject.AddComponent<Fungus.Block>();
        block.BlockName = name;
        block.CommandList.AddRange(commands);
        return block;
    }

    /// <summary>A command on the flowchart's object, its inspector values given as JSON.</summary>
    protected static T Command<T>(Fungus.Flowchart flowchart, string json = "{}") where T : Fungus.Command
    {
        var command = flowchart.gameObject.AddComponent<T>();
        JsonUtility.FromJsonOverwrite(json, command);
        return command;
    }

    /// <summary>Boots the game with a saved language, lets the persistent managers start, then loads a room 0 to 20 wide
    /// with no weather (unless the map callback says otherwise) and a flowchart the builder fills.</summary>
    protected static Fungus.Flowchart BootIntoRoom(Action<Fungus.Flowchart> build, Action<com.alvaren.asftu.MapInfo> map = null)
    {
        BootWithSavedLanguage();
        Frames(3);
        Fungus.Flowchart flowchart = null;
        Scene("Room", () =>
        {
            var info = new GameObject("MapInfo").AddComponent<com.alvaren.asftu.MapInfo>();
            info.cameraBoundRight = 20;
            info.showWeather = false;
            map?.Invoke(info);
            flowchart = new GameObject("Flowchart").AddComponent<Fungus.Flowchart>();
            build(flowchart);
        });
        return flowchart;
    }

    /// <summary>The event path an FMOD stand-in instance was made for; null for one never created.</summary>
    protected static string EventPath(FMOD.Studio.EventInstance instance) =>
        Field<object>(instance, "state") is object state ? Field<string>(state, "path") : null;
}
