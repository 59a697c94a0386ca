// Stand-in for the Unity engine (not rebuilt): UnityEngine.Object, the base of everything the engine owns.
// A destroyed object compares equal to null and is false in `if (obj)`, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Objects get increasing ids from one static counter, and destroying, cloning and lookup all
    /// hand off to Engine and Cloner; the asset classes keep settable sizes, texts and lengths with
    /// fixed defaults.
    /// </summary>
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => instanceId;

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, (position, rotation));

        public static T FindObjectOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type, false).ToArray();
    }

    /// <summary>Assets that hold no more than a name here: art, sound, fonts and animation controllers are not drawn or heard.</summary>
    public class Texture : Object { public virtual int width { get; set; } = 100; public virtual int height { get; set; } = 100; }
    public class Texture2D : Texture { }
    /// <summary>A blank sprite: its texture's size in pixels over pixelsPerUnit gives its size in the world.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
        public float pixelsPerUnit { get; set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(texture.width / pixelsPerUnit, texture.height / pixelsPerUnit, 0));
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        /// <summary>
        /// Always one shape, the rectangle of bounds, where Unity returns the outline generated for
        /// the sprite.
        /// </summary>
        public int GetPhysicsShapeCount() => 1;
        public int GetPhysicsShape(int shapeIdx, System.Collections.Generic.List<Vector2> physicsShape)
        {
            var e = bounds.extents;
            physicsShape.Clear();
            physicsShape.AddRange(new[] { new Vector2(-e.x, -e.y), new Vector2(e.x, -e.y), new Vector2(e.x, e.y), new Vector2(-e.x, e.y) });
            return physicsShape.Count;
        }
    }
    /// <summary>
    /// length can be set here; in Unity it is read-only and comes from the clip's data.
    /// </summary>
    public class AudioClip : Object { public float length { get; set; } }
    public class Font : Object { public Material material { get; set; } }
    public class RuntimeAnimatorController : Object { }
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        /// <summary>
        /// text can be set here; in Unity it is read-only.
        /// </summary>
        public string text { get; set; } = "";
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Message(so, "Awake");
            Engine.Message(so, "OnEnable");
            return so;
        }
    }
}
