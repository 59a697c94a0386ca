/*
 * InControl action set for the player's controls. Each action is created under its KeyBindingType
 * name and held in a wrapper whose press reads return false unless InputManager reports the
 * controller active. The constructor builds every action and sets the directional thresholds, and
 * CreateWithDefaultBindings then adds the keyboard and gamepad defaults. Because action names are
 * enum strings, GetKeyBinding can look up an action by its KeyBindingType, returning the raw
 * PlayerAction without the wrapper's check.
 */
using InControl;
using UnityEngine;

public class PlayerKeybinding : PlayerActionSet
{
    public enum KeyBindingType
    {
        /// <summary>
        /// Arrow, ArrowUpDown and ArrowLeftRight have no action created in this set, so
        /// GetKeyBinding returns null for them.
        /// </summary>
        Up, Down, Left, Right, Interact, Cancel, Run, Special, BookMenu, BookMenuLeft, BookMenuRight, Pause, Arrow, ArrowUpDown, ArrowLeftRight, MoveLeft, MoveRight, SkipDialog
    }

    public PlayerActionWrapper MoveLeft;
    public PlayerActionWrapper MoveRight;
    public PlayerActionWrapper Right;
    public PlayerActionWrapper Left;
    public PlayerActionWrapper Up;
    public PlayerActionWrapper Down;
    public PlayerActionWrapper Interact;
    public PlayerActionWrapper Run;
    public PlayerActionWrapper Special;
    public PlayerActionWrapper Cancel;
    public PlayerActionWrapper Pause;
    public PlayerActionWrapper BookMenu;
    public PlayerActionWrapper BookMenuLeft;
    public PlayerActionWrapper BookMenuRight;
    public PlayerActionWrapper SkipDialog;

    public PlayerKeybinding(float buttonStateThreshold) {

        MoveRight                   = CreatePlayerActionWrapper(KeyBindingType.MoveRight);
        MoveLeft                    = CreatePlayerActionWrapper(KeyBindingType.MoveLeft);
        Right                       = CreatePlayerActionWrapper(KeyBindingType.Right);
        Left                        = CreatePlayerActionWrapper(KeyBindingType.Left);
        Up                          = CreatePlayerActionWrapper(KeyBindingType.Up);
        Down                        = CreatePlayerActionWrapper(KeyBindingType.Down);
        Interact                    = CreatePlayerActionWrapper(KeyBindingType.Interact);
        Cancel                      = CreatePlayerActionWrapper(KeyBindingType.Cancel);
        Run                         = CreatePlayerActionWrapper(KeyBindingType.Run);
        Special                     = CreatePlayerActionWrapper(KeyBindingType.Special);
        Pause                        = CreatePlayerActionWrapper(KeyBindingType.Pause);
        BookMenu                    = CreatePlayerActionWrapper(KeyBindingType.BookMenu);
        BookMenuLeft                = CreatePlayerActionWrapper(KeyBindingType.BookMenuLeft);
        BookMenuRight                = CreatePlayerActionWrapper(KeyBindingType.BookMenuRight);
        SkipDialog                  = CreatePlayerActionWrapper(KeyBindingType.SkipDialog);

        // Only the six directional actions get the threshold. An action registers as pressed once
        // its value passes the threshold, so 0.5 ignores a stick pushed less than halfway.
        MoveRight.StateThreshold = buttonStateThreshold;
        MoveLeft.StateThreshold = buttonStateThreshold;
        Right.StateThreshold = buttonStateThreshold;
        Left.StateThreshold = buttonStateThreshold;
        Up.StateThreshold = buttonStateThreshold;
        Down.StateThreshold = buttonStateThreshold;
        // Allowing duplicates within the set when listening for new bindings matches defaults that
        // already share keys, such as RightArrow on both MoveRight and Right.
        ListenOptions.AllowDuplicateBindingsPerSet = true;
        // Lets a listened-for Shift or Control key become a binding by itself, as Run and
        // SkipDialog use by default.
        ListenOptions.IncludeModifiersAsFirstClassKeys = true;
    }

    public static PlayerKeybinding CreateWithDefaultBindings(float buttonStateThreshold)
    {
        PlayerKeybinding keybinding = new PlayerKeybinding(buttonStateThreshold);

        // Every key is added in its own call, so each key is a separate binding rather than part
        // of a combination.
        keybinding.MoveRight.AddDefaultBinding(Key.RightArrow);
        keybinding.MoveRight.AddDefaultBinding(InputControlType.LeftStickRight);
        keybinding.MoveRight.AddDefaultBinding(InputControlType.DPadRight);
        keybinding.MoveLeft.AddDefaultBinding(Key.LeftArrow);
        keybinding.MoveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        keybinding.MoveLeft.AddDefaultBinding(InputControlType.DPadLeft);
        keybinding.Right.AddDefaultBinding(Key.RightArrow);
        keybinding.Right.AddDefaultBinding(InputControlType.LeftStickRight);
        keybinding.Right.AddDefaultBinding(InputControlType.DPadRight);
        keybinding.Left.AddDefaultBinding(Key.LeftArrow);
        keybinding.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        keybinding.Left.AddDefaultBinding(InputControlType.DPadLeft);
        keybinding.Up.AddDefaultBinding(Key.UpArrow);
        keybinding.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        keybinding.Up.AddDefaultBinding(InputControlType.DPadUp);
        keybinding.Down.AddDefaultBinding(Key.DownArrow);
        keybinding.Down.AddDefaultBinding(InputControlType.LeftStickDown);
        keybinding.Down.AddDefaultBinding(InputControlType.DPadDown);
        keybinding.Interact.AddDefaultBinding(Key.Z);
        keybinding.Interact.AddDefaultBinding(Key.Space);
        keybinding.Interact.AddDefaultBinding(Key.Return);
        keybinding.Interact.AddDefaultBinding(InputControlType.Action1);
        keybinding.Run.AddDefaultBinding(Key.LeftShift);
        keybinding.SkipDialog.AddDefaultBinding(Key.LeftControl);
        keybinding.SkipDialog.AddDefaultBinding(InputControlType.RightTrigger);
        // On a gamepad, Action2 is bound to both Run and Cancel, while the keyboard splits them
        // across Left Shift and X.
        keybinding.Run.AddDefaultBinding(InputControlType.Action2);
        keybinding.Special.AddDefaultBinding(Key.C);
        keybinding.Special.AddDefaultBinding(InputControlType.Action3);
        keybinding.Cancel.AddDefaultBinding(Key.X);
        keybinding.Cancel.AddDefaultBinding(InputControlType.Action2);
        keybinding.Pause.AddDefaultBinding(Key.Escape);
        keybinding.Pause.AddDefaultBinding(InputControlType.Pause);
        keybinding.Pause.AddDefaultBinding(InputControlType.Home);
        keybinding.Pause.AddDefaultBinding(InputControlType.Command);
        keybinding.BookMenu.AddDefaultBinding(Key.Tab);
        keybinding.BookMenu.AddDefaultBinding(InputControlType.Action4);
        keybinding.BookMenuLeft.AddDefaultBinding(Key.Q);
        keybinding.BookMenuLeft.AddDefaultBinding(InputControlType.LeftBumper);
        keybinding.BookMenuRight.AddDefaultBinding(Key.E);
        keybinding.BookMenuRight.AddDefaultBinding(InputControlType.RightBumper);

        return keybinding;
    }

    public PlayerAction GetKeyBinding(KeyBindingType keyBindingType)
    {
        string name = keyBindingType.ToString();

        // Linear search comparing each action's name with the enum's string form; the first match
        // wins.
        for (int i = 0; i < Actions.Count; i++)
        {
            if (Actions[i].Name == name)
            {
                return Actions[i];
            }
        }

        return null;
    }

    private PlayerActionWrapper CreatePlayerActionWrapper(KeyBindingType bindingType)
    {
        // CreatePlayerAction registers the action with this set under the given name, which is the
        // name GetKeyBinding later matches.
        return new PlayerActionWrapper( CreatePlayerAction( bindingType.ToString() ) );
    }

    /// <summary>
    /// Wraps one PlayerAction so game code reads presses through the controller-active check, while
    /// bindings and threshold are forwarded unchanged.
    /// </summary>
    public class PlayerActionWrapper
    {
        private PlayerAction action;

        public PlayerActionWrapper(PlayerAction action)
        {
            this.action = action;
        }

        /// <summary>
        /// Returns true if the equivalent action was pressed, and the controller is active.
        /// </summary>
        public bool WasPressed
        {
            get
            {
                // The check runs on every read, so a press that lands in a frame where the
                // controller is inactive reads as false.
                return InputManager.Instance.CheckIfControllerActive() ? action.WasPressed : false;
            }
        }

        public bool WasReleased
        {
            get
            {
                // Unlike WasPressed and IsPressed, release and Value are read without the
                // controller check.
                return action.WasReleased;
            }
        }

		/// <summary>
        /// To get the last time input from the equavilent action. This ignore controller status
        /// </summary>
        public bool WasPressedWithoutCheckControllerActivity
        {
            get
            {
                return action.WasPressed;
            }
        }

        /// <summary>
        /// Returns true if the equivalent action was pressed, and the controller is active.
        /// </summary>
        public bool IsPressed
        {
            get
            {
                return InputManager.Instance.CheckIfControllerActive() ? action.IsPressed : false;
            }
        }

        /// <summary>
        /// How much the button needs to be dragged before this
        /// action becomes pressed. When this action is used as an
        /// axis, it will return a non-zero value when pressed.
        /// </summary>
        public float StateThreshold
        {
            set
            {
                action.StateThreshold = value;
            }
        }

        public float Value
        {
            get
            {
                return action.Value;
            }
        }

        public void AddDefaultBinding(params Key[] keys)
        {
            // When one call passes several keys, InControl treats them as a single combination
            // that must be held together.
            action.AddDefaultBinding(keys);
        }

        public void AddDefaultBinding(KeyCombo keyCombo)
        {
            action.AddDefaultBinding(keyCombo);
        }

        public void AddDefaultBinding(Mouse control)
        {
            action.AddDefaultBinding(control);
        }

        public void AddDefaultBinding(InputControlType control)
        {
            action.AddDefaultBinding(control);
        }
    }

    public class PlayerTwoAxisActionWrapper
    {
        private PlayerTwoAxisAction action;

        public PlayerTwoAxisActionWrapper(PlayerTwoAxisAction action)
        {
            this.action = action;
        }

        /// <summary>
        /// Both axes read 0 while the controller is inactive, matching the button wrapper's false.
        /// </summary>
        public float X
        {
            get
            {
                return InputManager.Instance.CheckIfControllerActive() ? action.X : 0;
            }
        }

        public float Y
        {
            get
            {
                return InputManager.Instance.CheckIfControllerActive() ? action.Y : 0;
            }
        }
    }
}
