// Stand-in for InControl (not rebuilt): what an action is bound to — a key combination on the stand-in keyboard
// (UnityEngine.Input), a gamepad control, a mouse button — and the options for listening for a new binding.
// Bindings with the same control are equal; Code is the saved form.
using System;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public abstract class BindingSource
    {
        public PlayerAction BoundTo { get; set; }
        public abstract InputDeviceClass DeviceClass { get; }
        internal abstract float Value { get; }
        internal abstract string Code { get; }

        public override bool Equals(object other) => other is BindingSource b && b.Code == Code;
        public override int GetHashCode() => Code.GetHashCode();
        public static bool operator ==(BindingSource a, BindingSource b) => ReferenceEquals(a, b) || a is object && a.Equals(b);
        public static bool operator !=(BindingSource a, BindingSource b) => !(a == b);

        internal static BindingSource Parse(string code)
        {
            int colon = code.IndexOf(':');
            string control = code.Substring(colon + 1);
            switch (code.Substring(0, colon))
            {
                case "Key": return new KeyBindingSource(new KeyCombo(control.Split('+').Select(Enum.Parse<Key>).ToArray()));
                case "Device": return new DeviceBindingSource(Enum.Parse<InputControlType>(control));
                case "Mouse": return new MouseBindingSource(Enum.Parse<Mouse>(control));
                default: throw new FormatException("Unknown binding " + code);
            }
        }
    }

    public class KeyBindingSource : BindingSource
    {
        public KeyCombo Control { get; }
        public KeyBindingSource(KeyCombo keyCombo) { Control = keyCombo; }
        public override InputDeviceClass DeviceClass => InputDeviceClass.Keyboard;
        internal override float Value => Control.IsPressed ? 1f : 0f;
        internal override string Code => "Key:" + Control;
    }

    public class DeviceBindingSource : BindingSource
    {
        public InputControlType Control { get; }
        public DeviceBindingSource(InputControlType control) { Control = control; }
        public override InputDeviceClass DeviceClass => InputDeviceClass.Controller;
        internal override float Value => InputManager.Control(Control);
        internal override string Code => "Device:" + Control;
    }

    internal sealed class MouseBindingSource : BindingSource
    {
        readonly Mouse control;
        public MouseBindingSource(Mouse control) { this.control = control; }
        public override InputDeviceClass DeviceClass => InputDeviceClass.Mouse;
        internal override float Value => control != Mouse.None && Input.GetMouseButton((int)control - 1) ? 1f : 0f;
        internal override string Code => "Mouse:" + control;
    }

    public struct KeyCombo
    {
        /// <summary>
        /// Only left Shift and left Control count as modifiers here. InControl also treats Alt,
        /// Command and the right-hand keys as modifiers.
        /// </summary>
        static readonly Key[] modifiers = { Key.LeftShift, Key.LeftControl };
        readonly Key[] keys;

        public KeyCombo(params Key[] keys) { this.keys = keys; }
        public Key GetInclude(int index) => Keys[index];

        Key[] Keys => keys ?? Array.Empty<Key>();
        internal bool IsPressed => Keys.Length > 0 && Keys.All(k => Input.GetKey(CodeOf(k)));
        internal static KeyCode CodeOf(Key key) => Enum.Parse<KeyCode>(key.ToString());
        internal static bool IsModifier(Key key) => modifiers.Contains(key);

        public static bool operator ==(KeyCombo a, KeyCombo b) => a.Keys.SequenceEqual(b.Keys);
        public static bool operator !=(KeyCombo a, KeyCombo b) => !(a == b);
        public override bool Equals(object other) => other is KeyCombo k && this == k;
        public override int GetHashCode() => ToString().GetHashCode();
        public override string ToString() => string.Join("+", Keys);
    }

    /// <summary>
    /// Of InControl's listen options only these four exist. There are no filters by device kind:
    /// keys and gamepad controls are always listened for, and mouse buttons never are.
    /// </summary>
    public class BindingListenOptions
    {
        /// <summary>Told of each binding found while listening; returning false throws it away.</summary>
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public BindingSource ReplaceBinding { get; internal set; }
        public bool AllowDuplicateBindingsPerSet { get; set; }
        /// <summary>Whether Shift and Control can be bound on their own.</summary>
        public bool IncludeModifiersAsFirstClassKeys { get; set; }
    }
}
