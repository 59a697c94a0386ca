using System;
using UnityEngine;

/// <summary>
/// Persistent singleton: the game's input facade. Each check reads the player's action (from
/// playerkeybind) merged with the matching on-screen touch button, and is a method so minigames can
/// pass it as a Func&lt;bool&gt;. Confirm is the Interact action.
/// </summary>
public class InputManager : MonoBehaviour
{
    /// <summary>
    /// How far a stick must move before a directional action counts as pressed.
    /// </summary>
    private const float BUTTON_STATE_THRESHOLD = 0.5f;

    private static InputManager instance;
    public static InputManager Instance
    {
        get { return instance; }
    }

    public PlayerKeybinding playerkeybind;

    private int clearedFrame = -1;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            playerkeybind = PlayerKeybinding.CreateWithDefaultBindings(BUTTON_STATE_THRESHOLD);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The default bindings are there from the start; once the save data is loaded, the ones the
    /// player saved in the control settings replace them.
    /// </summary>
    public void LoadConfig()
    {
        string saved = AsftuSaveManager.Instance.mainData.keyBindingData;
        if (!string.IsNullOrEmpty(saved))
        {
            playerkeybind.Load(saved);
        }
    }

    /// <summary>
    /// Input seen this frame counts no more, so the press that closed one screen does not also act
    /// on the next.
    /// </summary>
    public void ClearInputState()
    {
        clearedFrame = Time.frameCount;
    }

    public bool CheckIfControllerActive()
    {
        return clearedFrame != Time.frameCount;
    }

    /// <summary>
    /// Keyboard and mouse are Pc; a gamepad shows the Xbox glyphs. A platform forced with the debug
    /// switch wins.
    /// </summary>
    public AsftuMainManager.Platform GetLastInputPlatform()
    {
        if (AsftuMainManager.overridePlatform != null)
        {
            return AsftuMainManager.GetCurrentPlatform();
        }
        return playerkeybind.LastDeviceClass == InControl.InputDeviceClass.Controller ? AsftuMainManager.Platform.Xbox : AsftuMainManager.Platform.Pc;
    }

    private PlayerKeybinding.PlayerActionWrapper[] AllActions
    {
        get
        {
            return new[] { playerkeybind.MoveLeft, playerkeybind.MoveRight, playerkeybind.Left, playerkeybind.Right, playerkeybind.Up, playerkeybind.Down,
                playerkeybind.Interact, playerkeybind.Run, playerkeybind.Special, playerkeybind.Cancel, playerkeybind.Pause,
                playerkeybind.BookMenu, playerkeybind.BookMenuLeft, playerkeybind.BookMenuRight, playerkeybind.SkipDialog };
        }
    }

    /// <summary>
    /// A touch button counts only while the touch controls exist and input is not cleared.
    /// </summary>
    private bool Touch(Func<IngameTouchControllerManager, InputButtonState> button, Func<InputButtonState, bool> read)
    {
        var touch = IngameTouchControllerManager.Instance;
        return touch != null && CheckIfControllerActive() && read(button(touch));
    }

    private bool WasPressed(PlayerKeybinding.PlayerActionWrapper action, Func<IngameTouchControllerManager, InputButtonState> button = null)
    {
        return action.WasPressed || (button != null && Touch(button, b => b.WasPressed));
    }

    private bool IsPressed(PlayerKeybinding.PlayerActionWrapper action, Func<IngameTouchControllerManager, InputButtonState> button = null)
    {
        return action.IsPressed || (button != null && Touch(button, b => b.IsPressed));
    }

    private bool WasReleased(PlayerKeybinding.PlayerActionWrapper action, Func<IngameTouchControllerManager, InputButtonState> button)
    {
        return action.WasReleased || Touch(button, b => b.WasReleased);
    }

    public bool CheckIfAnyInputWasPressed()
    {
        return Array.Exists(AllActions, a => a.WasPressed) || Touch(t => t.confirmButtonState, b => b.WasPressed) || Touch(t => t.cancelButtonState, b => b.WasPressed);
    }

    public bool CheckIfAnyInputIsPressed()
    {
        return Array.Exists(AllActions, a => a.IsPressed) || Touch(t => t.confirmButtonState, b => b.IsPressed) || Touch(t => t.cancelButtonState, b => b.IsPressed);
    }

    public bool CheckIfInputConfirmWasPressed() { return WasPressed(playerkeybind.Interact, t => t.confirmButtonState); }
    public bool CheckIfInputConfirmIsPressed() { return IsPressed(playerkeybind.Interact, t => t.confirmButtonState); }
    public bool CheckIfInputCancelWasPressed() { return WasPressed(playerkeybind.Cancel, t => t.cancelButtonState); }
    public bool CheckIfInputCancelIsPressed() { return IsPressed(playerkeybind.Cancel, t => t.cancelButtonState); }
    public bool CheckIfInputLeftWasPressed() { return WasPressed(playerkeybind.Left, t => t.leftButtonState); }
    public bool CheckIfInputLeftIsPressed() { return IsPressed(playerkeybind.Left, t => t.leftButtonState); }
    public bool CheckIfInputLeftWasReleased() { return WasReleased(playerkeybind.Left, t => t.leftButtonState); }
    public bool CheckIfInputRightWasPressed() { return WasPressed(playerkeybind.Right, t => t.rightButtonState); }
    public bool CheckIfInputRightIsPressed() { return IsPressed(playerkeybind.Right, t => t.rightButtonState); }
    public bool CheckIfInputUpWasPressed() { return WasPressed(playerkeybind.Up, t => t.upButtonState); }
    public bool CheckIfInputUpIsPressed() { return IsPressed(playerkeybind.Up, t => t.upButtonState); }
    public bool CheckIfInputDownWasPressed() { return WasPressed(playerkeybind.Down, t => t.downButtonState); }
    public bool CheckIfInputDownIsPressed() { return IsPressed(playerkeybind.Down, t => t.downButtonState); }
    public bool CheckIfInputMoveLeftWasPressed() { return WasPressed(playerkeybind.MoveLeft, t => t.leftButtonState); }
    public bool CheckIfInputMoveLeftIsPressed() { return IsPressed(playerkeybind.MoveLeft, t => t.leftButtonState); }
    public bool CheckIfInputMoveLeftWasReleased() { return WasReleased(playerkeybind.MoveLeft, t => t.leftButtonState); }
    public bool CheckIfInputMoveRightWasPressed() { return WasPressed(playerkeybind.MoveRight, t => t.rightButtonState); }
    public bool CheckIfInputMoveRightIsPressed() { return IsPressed(playerkeybind.MoveRight, t => t.rightButtonState); }
    public bool CheckIfInputMoveRightWasReleased() { return WasReleased(playerkeybind.MoveRight, t => t.rightButtonState); }
    public bool CheckIfInputInteractionWasPressed() { return WasPressed(playerkeybind.Interact, t => t.confirmButtonState); }
    public bool CheckIfInputInteractionIsPressed() { return IsPressed(playerkeybind.Interact, t => t.confirmButtonState); }
    public bool CheckIfInputSpeciallWasPressed() { return WasPressed(playerkeybind.Special, t => t.additionalButtonState); }
    public bool CheckIfInputSpecialIsPressed() { return IsPressed(playerkeybind.Special, t => t.additionalButtonState); }
    public bool CheckIfInputRunIsPressed() { return IsPressed(playerkeybind.Run); }
    public bool CheckIfInputBookMenuWasPressed() { return WasPressed(playerkeybind.BookMenu); }
    public bool CheckIfInputBookMenuLeftWasPressed() { return WasPressed(playerkeybind.BookMenuLeft); }
    public bool CheckIfInputBookMenuRightWasPressed() { return WasPressed(playerkeybind.BookMenuRight); }
}
