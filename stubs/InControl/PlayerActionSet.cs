// Stand-in for InControl (not rebuilt): a set of named actions, each pressed while one of its bindings is.
// The set samples its actions once a frame (InputManager), keeps which kind of device was used last, listens
// for a new binding when asked, and saves its bindings as text.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();
        BindingSourceType lastInputType;
        InputDeviceClass lastDeviceClass;
        internal PlayerAction listening;
        internal int listenFrame;

        protected PlayerActionSet() { InputManager.Register(this); }

        public ReadOnlyCollection<PlayerAction> Actions => actions.AsReadOnly();
        public BindingListenOptions ListenOptions { get; } = new BindingListenOptions();
        public InputDeviceClass LastDeviceClass { get { InputManager.Tick(); return lastDeviceClass; } }
        public event Action<BindingSourceType> OnLastInputTypeChanged;

        protected PlayerAction CreatePlayerAction(string name)
        {
            var action = new PlayerAction(name, this);
            actions.Add(action);
            return action;
        }

        public void Reset() { foreach (var a in actions) a.SetBindings(a.defaults); }

        /// <summary>
        /// Saves readable lines such as "Jump=Key:Space;Device:Action1". InControl's Save writes a
        /// Base64 string of binary data, so a save from one cannot be loaded by the other.
        /// </summary>
        public string Save() => string.Join("\n", actions.Select(a => a.Name + "=" + string.Join(";", a.bindings.Select(b => b.Code))));

        public void Load(string data)
        {
            if (string.IsNullOrEmpty(data)) return;
            foreach (var line in data.Split('\n'))
            {
                var parts = line.Split('=');
                var action = actions.FirstOrDefault(a => a.Name == parts[0]);
                if (action != null && parts.Length == 2)
                    action.SetBindings(parts[1].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(BindingSource.Parse).ToList());
            }
        }

        internal void Update()
        {
            foreach (var action in actions)
            {
                var pressedBy = action.Sample();
                if (pressedBy == null) continue;
                lastDeviceClass = pressedBy.DeviceClass;
                var type = pressedBy is KeyBindingSource ? BindingSourceType.KeyBindingSource
                    : pressedBy is DeviceBindingSource ? BindingSourceType.DeviceBindingSource : BindingSourceType.MouseBindingSource;
                if (type == lastInputType) continue;
                lastInputType = type;
                OnLastInputTypeChanged?.Invoke(type);
            }
            if (listening != null && Time.frameCount > listenFrame) Listen(listening);
        }

        void Listen(PlayerAction action)
        {
            var found = FoundBinding();
            var replaced = ListenOptions.ReplaceBinding;
            if (found == null || found != replaced && (action.bindings.Contains(found)
                || !ListenOptions.AllowDuplicateBindingsPerSet && actions.Any(a => a.bindings.Contains(found)))) return;
            if (ListenOptions.OnBindingFound != null && !ListenOptions.OnBindingFound(action, found)) return;
            if (replaced != null) action.ReplaceBinding(replaced, found);
            else action.Add(found);
            action.StopListeningForBinding();
        }

        /// <summary>The key or gamepad control that went down this frame.</summary>
        BindingSource FoundBinding()
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
                if (key != Key.None && Input.GetKeyDown(KeyCombo.CodeOf(key)) && (ListenOptions.IncludeModifiersAsFirstClassKeys || !KeyCombo.IsModifier(key)))
                    return new KeyBindingSource(new KeyCombo(key));
            foreach (InputControlType control in Enum.GetValues(typeof(InputControlType)))
                if (InputManager.WentDown(control)) return new DeviceBindingSource(control);
            return null;
        }
    }

    public class PlayerAction
    {
        internal readonly List<BindingSource> defaults = new List<BindingSource>(), bindings = new List<BindingSource>();
        float value, lastValue;

        internal PlayerAction(string name, PlayerActionSet owner) { Name = name; Owner = owner; }

        public string Name { get; }
        public PlayerActionSet Owner { get; }
        /// <summary>How far past zero the value must be for the action to count as pressed.</summary>
        public float StateThreshold { get; set; }
        public ReadOnlyCollection<BindingSource> UnfilteredBindings => bindings.AsReadOnly();

        public float Value { get { InputManager.Tick(); return value; } }
        public bool IsPressed => Pressed(Value);
        public bool WasPressed => Pressed(Value) && !Pressed(lastValue);
        public bool WasReleased => !Pressed(Value) && Pressed(lastValue);
        bool Pressed(float v) => Math.Abs(v) > StateThreshold;

        public void AddDefaultBinding(params Key[] keys) => AddDefaultBinding(new KeyCombo(keys));
        public void AddDefaultBinding(KeyCombo keyCombo) => AddDefault(new KeyBindingSource(keyCombo));
        public void AddDefaultBinding(Mouse control) => AddDefault(new MouseBindingSource(control));
        public void AddDefaultBinding(InputControlType control) => AddDefault(new DeviceBindingSource(control));

        void AddDefault(BindingSource binding)
        {
            if (defaults.Contains(binding)) return;
            defaults.Add(binding);
            Add(binding);
        }

        internal void Add(BindingSource binding)
        {
            if (bindings.Contains(binding)) return;
            binding.BoundTo = this;
            bindings.Add(binding);
        }

        internal void SetBindings(List<BindingSource> list)
        {
            var copy = list.ToList();
            bindings.Clear();
            foreach (var b in copy) Add(b);
        }

        public void ReplaceBinding(BindingSource findBinding, BindingSource withBinding)
        {
            int i = bindings.IndexOf(findBinding);
            if (i < 0) return;
            withBinding.BoundTo = this;
            bindings[i] = withBinding;
        }

        public void ListenForBindingReplacing(BindingSource binding)
        {
            Owner.ListenOptions.ReplaceBinding = binding;
            Owner.listening = this;
            Owner.listenFrame = Time.frameCount;
        }

        public void StopListeningForBinding() { if (Owner.listening == this) Owner.listening = null; }

        /// <summary>Reads the bindings for this frame; returns the binding that made the action pressed, if it just was.</summary>
        internal BindingSource Sample()
        {
            lastValue = value;
            value = 0f;
            BindingSource strongest = null;
            foreach (var b in bindings)
            {
                float v = b.Value;
                if (v > value) { value = v; strongest = b; }
            }
            return Pressed(value) && !Pressed(lastValue) ? strongest : null;
        }
    }

    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        /// <summary>
        /// Here this is built with a public constructor. In InControl a set makes it with
        /// CreateTwoAxisPlayerAction, and dead zones apply to its axes, which this plain
        /// subtraction of the two actions' values leaves out.
        /// </summary>
        public PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX; this.positiveX = positiveX; this.negativeY = negativeY; this.positiveY = positiveY;
        }

        public float X => positiveX.Value - negativeX.Value;
        public float Y => positiveY.Value - negativeY.Value;
    }
}
