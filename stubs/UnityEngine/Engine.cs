// Stand-in for the Unity engine (not rebuilt): the headless player loop. Engine is this stand-in's own
// host API (Unity has no such class): the start program and the tests register scene builders, load
// scenes, press keys and advance frames with it. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int nextHandle;
        public readonly int handle = ++nextHandle;
        public string name;
        public int buildIndex = -1;
        public bool isLoaded;
        /// <summary>
        /// The path is built from the name here; in Unity it is the scene asset's real project
        /// path, which need not lie under Assets/Scenes.
        /// </summary>
        public string path => name == "DontDestroyOnLoad" ? "" : "Assets/Scenes/" + name + ".unity";
    }

    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> buildOrder = new List<string>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData activeScene;
        static SceneData dontDestroyScene;
        static SceneData buildingScene;
        static List<Component> placing;
        static int deferring;
        internal static int loadingAssets;
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<(AsyncOperation op, string name, LoadSceneMode mode)> pendingLoads = new List<(AsyncOperation, string, LoadSceneMode)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Exceptions thrown by game code inside engine callbacks: logged and carried on from, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Set by Application.Quit: the start program stops.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Registers what a scene holds: the builder creates its objects when the scene loads.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            if (!builders.ContainsKey(name)) buildOrder.Add(name);
            builders[name] = builder;
        }
        internal static IReadOnlyList<string> BuildScenes => buildOrder;

        /// <summary>Loads a scene at once (as if a frame ended): its objects are built, filled with placeholders, woken and enabled.</summary>
        public static Scene LoadSceneNow(string name, LoadSceneMode mode = LoadSceneMode.Single) => new Scene(Load(name, mode));

        /// <summary>Advances one frame of dt seconds.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            RunStarts();
            // FixedUpdate and the physics step run exactly once per Step here, whatever dt is;
            // Unity runs them as many times as fixed time steps fit into the frame, which can be
            // zero or several.
            ForLive("FixedUpdate");
            Physics2D.Step();
            RunCoroutines(Phase.Fixed);
            ForLive("Update");
            RunInvokes();
            RunCoroutines(Phase.Frame);
            ForLive("LateUpdate");
            // OnGUI is called once per frame here; Unity calls it several times a frame, at least
            // once for the layout event and once for the repaint event.
            ForLive("OnGUI");
            GUI.EndFrame();
            RunCoroutines(Phase.EndOfFrame);
            // Delayed destroys are carried out only here, after the end-of-frame coroutines; Unity
            // carries them out after the current Update loop and before rendering, so ahead of
            // WaitForEndOfFrame.
            foreach (var d in pendingDestroy.Where(d => d.at <= Time.time).ToList()) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
            RunLoads();
            Input.EndFrame();
        }

        /// <summary>Advances frames for the given seconds.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += dt) Step(dt);
        }

        public static void PressKey(KeyCode key) => Input.Press(key);
        /// <summary>In the next frame, the IMGUI button (or toggle) with this label is clicked.</summary>
        public static void ClickGUI(string label) => GUI.clicked = label;
        /// <summary>In the next frame, the text field drawn at this place in OnGUI holds this text.</summary>
        public static void TypeGUI(string text, int fieldIndex = 0) => GUI.typed[fieldIndex] = text;
        public static void ReleaseKey(KeyCode key) => Input.Release(key);

        /// <summary>
        /// Forgets every object, scene, builder, coroutine, key and loaded asset, and puts the static fields of the
        /// game and the stand-ins back to their first values, as Unity's domain reload does: a fresh start for the next test.
        /// </summary>
        public static void Reset()
        {
            RestoreStatics();
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); builders.Clear(); buildOrder.Clear(); loadedScenes.Clear();
            pendingStart.Clear(); pendingDestroy.Clear(); pendingLoads.Clear(); coroutines.Clear(); invokes.Clear();
            Exceptions.Clear();
            activeScene = dontDestroyScene = buildingScene = null; placing = null; deferring = 0;
            QuitRequested = false;
            Time.Reset(); Input.Reset(); Resources.Reset(); SceneManager.ClearHandlers(); Physics2D.Reset(); GUI.Reset();
        }

        static readonly List<(FieldInfo field, object value)> firstStatics = new List<(FieldInfo, object)>();

        /// <summary>The first call runs every static initializer and keeps the values (collections by their contents); later calls restore them.</summary>
        static void RestoreStatics()
        {
            if (firstStatics.Count == 0)
            {
                var fields = typeof(Engine).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                    .SelectMany(t => { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                        return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly); })
                    .Where(f => !f.IsInitOnly && !f.IsLiteral);
                firstStatics.AddRange(fields.Select(f => (f, Copy(f.GetValue(null)))));
                return;
            }
            foreach (var (field, value) in firstStatics) field.SetValue(null, Copy(value));
        }

        static object Copy(object value)
        {
            switch (value)
            {
                case Array array: return array.Clone();
                case IDictionary dictionary:
                    var d = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary) d.Add(entry.Key, entry.Value);
                    return d;
                case IList list:
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) l.Add(item);
                    return l;
                default: return value;
            }
        }

        // ---- object registry ----
        internal static SceneData SceneForNewObject()
        {
            if (loadingAssets > 0) return null;
            if (buildingScene != null) return buildingScene;
            if (activeScene == null)
            {
                activeScene = new SceneData { name = "Untitled", isLoaded = true };
                loadedScenes.Add(activeScene);
            }
            return activeScene;
        }
        internal static void Register(GameObject g) { if (g.sceneData != null) objects.Add(g); }
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            var live = LiveObjects().Where(g => includeInactive || g.activeInHierarchy);
            if (type == typeof(GameObject) || type == typeof(Object)) return live;
            return live.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.sceneData == null) return;
            if (placing != null) placing.Add(c);
            Refresh(c.gameObject);
        }

        /// <summary>Brings the components of a hierarchy up to date with its activity: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (deferring > 0 || go.sceneData == null || go.destroyed) return;
            foreach (var g in go.SelfAndDescendants().ToList())
                foreach (var c in g.components.ToList())
                {
                    if (c.destroyed) continue;
                    if (g.activeInHierarchy && !c.awoken) { c.awoken = true; Message(c, "Awake"); }
                    if (!(c is Behaviour) || c.destroyed) continue;
                    bool live = c.Live;
                    if (live && !c.enabledCalled)
                    {
                        c.enabledCalled = true;
                        if (!c.started && !pendingStart.Contains(c)) pendingStart.Add(c);
                        Message(c, "OnEnable");
                    }
                    else if (!live && c.enabledCalled)
                    {
                        c.enabledCalled = false;
                        Message(c, "OnDisable");
                        if (!g.activeInHierarchy && c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
        }

        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            foreach (var g in go.SelfAndDescendants()) g.sceneData = scene;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null || go.sceneData == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            if (dontDestroyScene == null)
            {
                dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
                loadedScenes.Add(dontDestroyScene);
            }
            MoveToScene(go, dontDestroyScene);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) pendingDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in go.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (var c in g.components.ToList()) Retire(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Detach();
            }
            else if (obj is Component c && !(c is Transform))
            {
                Retire(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Retire(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledCalled) { c.enabledCalled = false; Message(c, "OnDisable"); }
            if (c.awoken) Message(c, "OnDestroy");
            if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvoke(mb, null); }
            pendingStart.Remove(c);
            c.destroyed = true;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
            return methodCache[key] = found;
        }

        /// <summary>Calls a message method by name, as Unity does; an exception is logged and the frame goes on.</summary>
        internal static bool Message(Object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return false;
            var types = m.GetParameters();
            for (int i = 0; i < args.Length; i++)
                if (args[i] is IConvertible && !types[i].ParameterType.IsInstanceOfType(args[i]) && types[i].ParameterType.IsPrimitive)
                    args[i] = Convert.ChangeType(args[i], types[i].ParameterType);
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void SendMessage(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var g in targets.ToList())
                foreach (var c in g.components.ToList().OfType<MonoBehaviour>())
                {
                    if (c.destroyed) continue;
                    var m = FindMethod(c.GetType(), name, 1);
                    received |= m != null ? Message(c, name, value) : Message(c, name);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {name} has no receiver!");
        }

        /// <summary>Sends a message with arguments to the live behaviours of one object (used for physics and animation events).</summary>
        internal static void SendToLive(GameObject go, string name, params object[] args)
        {
            foreach (var c in go.components.ToList())
                if (c is Behaviour && c.Live && !Message(c, name, args) && args.Length > 0) Message(c, name);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToList();
                pendingStart.Clear();
                foreach (var c in batch)
                {
                    if (c.destroyed || c.started) continue;
                    if (!c.Live) continue;
                    c.started = true;
                    Message(c, "Start");
                }
            }
        }

        /// <summary>A behaviour enabled or activated while the phase runs joins in the next frame's phase, as in Unity.</summary>
        static void ForLive(string message)
        {
            var live = objects.ToArray().SelectMany(g => g.components.ToArray())
                .Where(c => c is Behaviour && c.started && !c.destroyed && FindMethod(c.GetType(), message, 0) != null && c.Live).ToList();
            foreach (var c in live)
                if (!c.destroyed && c.Live) Message(c, message);
        }

        // ---- coroutines and invokes ----
        internal enum Phase { Frame, Fixed, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co) { if (co != null && co.owner == owner) co.done = true; }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.root == routine)) co.done = true;
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner)) co.done = true;
        }

        /// <summary>Runs a coroutine until its next yield, and records what it waits on.</summary>
        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.wait = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is Coroutine child && child.done) continue;
                co.wait = current;
                co.waitStart = Time.time;
                co.waitStartRealtime = Time.realtimeSinceStartup;
                return;
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed && co.lastFrame < Time.frameCount;
                case Coroutine child: return child.done && phase != Phase.Fixed;
                case AsyncOperation op: return op.isDone && phase == Phase.Frame;
                case WaitForSeconds w: return phase == Phase.Frame && Time.time - co.waitStart >= w.seconds && co.lastFrame < Time.frameCount;
                default: return phase == Phase.Frame && co.lastFrame < Time.frameCount;
            }
        }

        static void RunCoroutines(Phase phase)
        {
            bool progressed = true;
            for (int pass = 0; progressed && pass < 100; pass++)
            {
                progressed = false;
                foreach (var co in coroutines.ToList())
                {
                    if (co.done || co.owner.destroyed) { co.done = true; continue; }
                    if (!Ready(co, phase)) continue;
                    Advance(co);
                    progressed |= co.done;
                }
                coroutines.RemoveAll(c => c.done);
            }
        }

        sealed class InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Any(i => i.owner == (object)owner && i.method == method);

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                Message(i.owner, i.method);
            }
        }

        // ---- scenes ----
        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pendingLoads.Add((op, name, mode));
            return op;
        }

        static void RunLoads()
        {
            foreach (var load in pendingLoads.ToList())
            {
                if (!load.op.allowSceneActivation) { load.op.progress = 0.9f; continue; }
                pendingLoads.Remove(load);
                // Each load queued before this pass, with activation allowed, completes here at
                // the end of the frame; Unity's asynchronous loads usually take several frames.
                Load(load.name, load.mode);
                load.op.Finish();
            }
        }

        static SceneData Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in loadedScenes.Where(s => s != dontDestroyScene).ToList()) Unload(s);
            var scene = new SceneData { name = name, buildIndex = buildOrder.IndexOf(name), isLoaded = true };
            loadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            // A name with no builder still loads here, as an empty scene with build index -1;
            // Unity refuses to load a scene missing from the build settings and logs an error.
            if (builders.TryGetValue(name, out var builder)) Build(scene, builder);
            SceneManager.RaiseLoaded(new Scene(scene), mode);
            return scene;
        }

        /// <summary>Runs a builder into a scene: lifecycle waits until the builder is done and placeholders are in.</summary>
        static void Build(SceneData scene, Action builder)
        {
            var outerScene = buildingScene;
            buildingScene = scene;
            Placed(builder, null);
            buildingScene = outerScene;
            foreach (var g in LiveObjects().Where(g => g.sceneData == scene && g.transform.parent == null)) Refresh(g);
        }

        /// <summary>Places an instantiated copy of an asset: its placeholders are filled before it wakes.</summary>
        internal static GameObject Place(Func<GameObject> create, bool fill)
        {
            GameObject root = null;
            Placed(() => root = create(), () => root, fill);
            if (root.sceneData != null) Refresh(root);
            return root;
        }

        static void Placed(Action create, Func<GameObject> root, bool fill = true)
        {
            var outer = placing;
            placing = new List<Component>();
            var placed = placing;
            deferring++;
            try
            {
                try { create(); }
                finally { placing = outer; }
                if (fill) Placeholders.Fill(placed, root?.Invoke());
            }
            finally { deferring--; }
        }

        internal static void Unload(SceneData scene)
        {
            foreach (var g in LiveObjects().Where(g => g.sceneData == scene && g.transform.parent == null)) DestroyNow(g);
            scene.isLoaded = false;
            loadedScenes.Remove(scene);
            if (activeScene == scene) activeScene = loadedScenes.FirstOrDefault(s => s != dontDestroyScene);
            SceneManager.RaiseUnloaded(new Scene(scene));
        }
    }
}
