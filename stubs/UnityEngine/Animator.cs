// Stand-in for the Unity engine (not rebuilt): the Animator, driven by state name. Clips are data: the file
// src/Resources/AnimationClips.json maps a state name to its clip's length in seconds, whether it loops, and its
// animation events: {"State": {"length": 1.0, "loop": false, "events": [{"time": 0.5, "function": "Name", "parameter": "…"}]}}.
// When the played state's time passes an event, the event is sent as a message to the animator's GameObject.
// A state not listed has length 0 and no events. Parameters are kept; there is no transition graph.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; }
        public bool isLooping { get; internal set; }
        internal readonly List<(float time, string function, JsonElement? parameter)> events = new List<(float, string, JsonElement?)>();

        static Dictionary<string, AnimationClip> clips;
        internal static AnimationClip ForState(string state)
        {
            if (clips == null)
            {
                clips = new Dictionary<string, AnimationClip>();
                var file = Path.Combine(Resources.Root, "AnimationClips.json");
                if (File.Exists(file))
                    foreach (var entry in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                    {
                        var clip = new AnimationClip { name = entry.Name };
                        if (entry.Value.TryGetProperty("length", out var length)) clip.length = length.GetSingle();
                        if (entry.Value.TryGetProperty("loop", out var loop)) clip.isLooping = loop.GetBoolean();
                        if (entry.Value.TryGetProperty("events", out var events))
                            foreach (var e in events.EnumerateArray())
                                clip.events.Add((e.GetProperty("time").GetSingle(), e.GetProperty("function").GetString(),
                                    e.TryGetProperty("parameter", out var p) ? p.Clone() : (JsonElement?)null));
                        clips[entry.Name] = clip;
                    }
            }
            return clips.TryGetValue(state, out var found) ? found : new AnimationClip { name = state };
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        internal float time;
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        /// <summary>Whole numbers count completed loops; a state of length 0 has finished at once.</summary>
        public float normalizedTime => length > 0 ? time / length : 1f;
        public bool IsName(string name) => state == name || (state != null && state.EndsWith("." + name)) || name.EndsWith("." + state);
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight => 1f;
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        AnimationClip clip;
        string state;
        float time;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        /// <summary>UnscaledTime (an inspector setting) keeps the animator running while Time.timeScale is 0.</summary>
        public AnimatorUpdateMode updateMode { get; set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            bool restart = stateName != state || !float.IsNegativeInfinity(normalizedTime);
            if (!restart) return;
            state = stateName;
            clip = AnimationClip.ForState(stateName);
            time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * clip.length;
            FireEvents(time - 1e-6f, time);
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) =>
            Play(stateName, layer, normalizedTimeOffset);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = state, time = time, length = clip?.length ?? 0f, loop = clip?.isLooping ?? false };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);

        /// <summary>Evaluates the animator at once, advanced by deltaTime seconds.</summary>
        public void Update(float deltaTime)
        {
            if (clip == null) return;
            float from = time;
            time += deltaTime * speed;
            if (!clip.isLooping && clip.length > 0) time = Mathf.Min(time, clip.length);
            FireEvents(from, time);
        }

        void Update() => Update(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);

        void FireEvents(float from, float to)
        {
            if (clip.events.Count == 0 || to <= from) return;
            float length = clip.length;
            foreach (var e in clip.events)
            {
                bool passed = !clip.isLooping || length <= 0
                    ? e.time > from && e.time <= to
                    : Mathf.Floor((to - e.time) / length) > Mathf.Floor((from - e.time) / length);
                if (!passed || state == null) continue;
                // As in Unity, a disabled script on the object receives the event too.
                Engine.SendMessage(new[] { gameObject }, e.function, e.parameter == null ? null : Parameter(e.parameter.Value), SendMessageOptions.DontRequireReceiver);
            }
        }

        static object Parameter(JsonElement p) =>
            p.ValueKind == JsonValueKind.Number ? (p.TryGetInt32(out var i) ? i : (object)p.GetSingle()) : p.GetString();
    }
}
