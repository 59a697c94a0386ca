// Stand-in for the Unity engine (not rebuilt): cameras, renderers, materials, particles, audio sources and
// the display. No renderer and no sound device: these hold their state, nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => (Camera)Engine.FindObjects(typeof(Camera), false).FirstOrDefault(c => ((Camera)c).CompareTag("MainCamera"));
        /// <summary>
        /// A new camera starts orthographic here, unlike Unity, where a new camera is perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// The conversions below use only orthographic maths and ignore the camera's rotation and
        /// the orthographic flag, unlike Unity, which follows the camera's projection and rotation.
        /// </summary>
        Vector3 ViewportOffset(Vector3 v) => new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, 0);
        public Vector3 ViewportToWorldPoint(Vector3 v) { var p = transform.position + ViewportOffset(v); p.z = transform.position.z + v.z; return p; }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var d = w - transform.position;
            return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        public Vector3 WorldToScreenPoint(Vector3 w) { var v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
    }

    public class RenderTexture : Texture { }

    public class Shader : Object
    {
        static readonly List<string> ids = new List<string>();
        /// <summary>
        /// Gives a new shader for any name, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            if (!ids.Contains(name)) ids.Add(name);
            return ids.IndexOf(name);
        }
    }

    /// <summary>Keeps the values set on it, by property name or id.</summary>
    public class Material : Object
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; values = new Dictionary<int, object>(source.values); }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => values[id] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => values.TryGetValue(id, out var v) ? (float)v : 0f;
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => values.TryGetValue(Shader.PropertyToID(name), out var v) ? (Color)v : Color.white;
        public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;
        public Vector4 GetVector(string name) => values.TryGetValue(Shader.PropertyToID(name), out var v) ? (Vector4)v : default;
    }

    public class Renderer : Component
    {
        Material shared;
        bool instanced;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
        /// <summary>The renderer's own copy of its material, made on first use as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!instanced) { shared = shared == null ? new Material((Shader)null) : new Material(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// A zero-size box at the transform's position, unlike Unity, which bounds the drawn
        /// geometry.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        Vector2 drawSize = Vector2.one;
        /// <summary>Sliced and tiled sprites draw at this size; a simple one at its sprite's size.</summary>
        public Vector2 size { get => drawMode == SpriteDrawMode.Simple && sprite != null ? (Vector2)sprite.bounds.size : drawSize; set => drawSize = value; }
        /// <summary>
        /// Centred on the transform's position, ignoring the sprite's pivot and the rotation,
        /// unlike Unity.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position, Vector3.Scale((Vector3)size, transform.lossyScale));
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public Font font { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing here, unlike Unity, which draws the source through the material into the
        /// destination.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    /// <summary>Playing state and the count of particles emitted; nothing is simulated.</summary>
    public class ParticleSystem : Component
    {
        Vector3 shapePosition;
        public bool isPlaying { get; private set; }
        public int emitted { get; private set; }
        public ShapeModule shape => new ShapeModule(this);
        public MainModule main => new MainModule(this);
        public void Play(bool withChildren = true) => ForEach(withChildren, p => p.isPlaying = true);
        /// <summary>
        /// The stop behaviour is ignored here, unlike Unity, where StopEmittingAndClear also
        /// removes live particles.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => ForEach(withChildren, p => p.isPlaying = false);
        public void Emit(int count) => emitted += count;
        void ForEach(bool withChildren, Action<ParticleSystem> act)
        {
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
            else act(this);
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public Vector3 position { get => system.shapePosition; set => system.shapePosition = value; }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            /// <summary>
            /// The colour is kept only in this module copy, and every read of main makes a new
            /// copy, so a set value is lost; in Unity the module writes through to its particle
            /// system.
            /// </summary>
            public Color startColor { get; set; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop, unlike Unity, where
        /// it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>A 3D body whose angular velocity (radians a second) turns its transform each physics step.</summary>
    public class Rigidbody : Component
    {
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // The torque changes the angular velocity directly, with no mass or inertia; Unity
            // divides Force and Impulse torques by the body's inertia.
            var v = angularVelocity + transform.rotation * torque * (mode == ForceMode.Acceleration || mode == ForceMode.Force ? Time.deltaTime : 1f);
            angularVelocity = Vector3.ClampMagnitude(v, maxAngularVelocity);
        }
        internal void Simulate(float dt) => transform.Rotate(angularVelocity * (dt * Mathf.Rad2Deg), Space.World);
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    /// <summary>A stand-in display: a fixed list of resolutions; SetResolution and fullScreen are recorded.
    /// As in Unity, currentResolution is the display's own mode (2560x1440), which the window's size leaves as it is.</summary>
    public static class Screen
    {
        public static Resolution[] resolutions => new[] { (800, 600, 60), (1280, 720, 60), (1280, 1024, 60), (1600, 900, 60), (1920, 1080, 60), (1920, 1080, 144), (1920, 1200, 60), (2560, 1440, 60) }
            .Select(r => new Resolution { width = r.Item1, height = r.Item2, refreshRate = r.Item3 }).ToArray();
        public static Resolution currentResolution => new Resolution { width = 2560, height = 1440, refreshRate = 60 };
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// The new size takes effect at once here, unlike Unity, which applies it when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } = 1; }
    public static class Cursor { public static bool visible { get; set; } = true; }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
