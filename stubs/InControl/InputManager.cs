// Stand-in for InControl (not rebuilt): the input manager, which samples every action set once a frame, before
// any read of the set in that frame. The keyboard is the stand-in engine's (UnityEngine.Input). No gamepad is
// attached unless the host attaches one: AttachGamepad/SetControl/DetachGamepad are the stand-in's own host API.
// Its state lives on a hidden object kept across scene loads, so Engine.Reset clears it.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        sealed class Runner : MonoBehaviour
        {
            internal readonly List<PlayerActionSet> sets = new List<PlayerActionSet>();
            internal readonly Dictionary<InputControlType, float> gamepad = new Dictionary<InputControlType, float>();
            internal Dictionary<InputControlType, float> sampled = new Dictionary<InputControlType, float>(), before;
            internal bool attached;
            internal int frame = -1;
            void Update() => Tick();
        }

        static Runner runner;
        static Runner Current
        {
            get
            {
                if (runner) return runner;
                var go = new GameObject("InControl");
                Object.DontDestroyOnLoad(go);
                return runner = go.AddComponent<Runner>();
            }
        }

        public static void AttachGamepad() => Current.attached = true;
        public static void DetachGamepad() { Current.attached = false; Current.gamepad.Clear(); }
        /// <summary>Sets a control of the attached gamepad: 1 is a button fully down or a stick fully that way.</summary>
        public static void SetControl(InputControlType control, float value) { if (Current.attached) Current.gamepad[control] = value; }

        internal static void Register(PlayerActionSet set) => Current.sets.Add(set);

        internal static void Tick()
        {
            var r = Current;
            if (r.frame == Time.frameCount) return;
            r.frame = Time.frameCount;
            r.before = r.sampled;
            r.sampled = new Dictionary<InputControlType, float>(r.gamepad);
            foreach (var set in r.sets.ToArray()) set.Update();
        }

        internal static float Control(InputControlType control) => Current.sampled.TryGetValue(control, out var v) ? v : 0f;

        internal static bool WentDown(InputControlType control) =>
            Control(control) > 0.5f && !(Current.before.TryGetValue(control, out var v) && v > 0.5f);
    }
}
