// Shared set-up for the tests: a fresh engine, a temporary persistentDataPath, the start program's scene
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
    protected static void BootWithSavedLanguage(string language = "English", Action beforeBoot = null)
    {
        AsftuSaveManager.Instance.mainData.activeLanguage = language;
        AsftuSaveManager.Instance.SaveMainData();
        Engine.Reset();
        GameScenes.Register();
        beforeBoot?.Invoke();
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
    protected static void NewGame(Action beforeBoot = null)
    {
        BootWithSavedLanguage("English", beforeBoot);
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

    /// <summary>The text the dialog's writer has typed so far.</summary>
    protected static string WrittenBy(Fungus.SayDialog dialog) =>
        (string)typeof(Fungus.Writer).GetProperty("Text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog.GetWriter());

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

    /// <summary>Presses a control of the attached gamepad for one frame, then lets it go.</summary>
    protected static void Pad(InControl.InputControlType control)
    {
        InControl.InputManager.SetControl(control, 1);
        Frames(1);
        InControl.InputManager.SetControl(control, 0);
        Frames(1);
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

    /// <summary>Opens the choice menu with the given options and waits until it takes keys.</summary>
    protected static SpaceDialogMenuBox OpenChoiceMenu(params string[] options)
    {
        var menu = SpaceDialogMenuBox.Instance;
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

// The world of the scene-move, gate, map, companion and NPC tests: rooms of the map asset, companions, flowcharts.
namespace TestWorld
{
    using com.alvaren.asftu;
    using Fungus;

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
}
