// Stand-in for InControl (not rebuilt): the keys, gamepad controls and device kinds that bindings name.
namespace InControl
{
    public enum Key
    {
        /// <summary>
        /// This enum has far fewer keys than InControl's Key, which also has digits, function keys
        /// and Alt.
        /// </summary>
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, LeftArrow, RightArrow, Space, Return, Escape, Tab, LeftShift, LeftControl,
    }

    public enum InputControlType
    {
        None,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        Action1, Action2, Action3, Action4, LeftBumper, RightBumper, RightTrigger,
        Start, Menu, Home, Pause, Command,
    }

    public enum InputDeviceClass { Unknown, Keyboard, Mouse, Controller }
    public enum BindingSourceType { None, DeviceBindingSource, KeyBindingSource, MouseBindingSource }
    public enum Mouse { None, LeftButton, RightButton, MiddleButton }
}
