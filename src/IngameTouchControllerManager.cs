/*
 * Singleton on-screen touch controller that survives scene loads and turns pointer events on its
 * MenuButtons into InputButtonState presses and releases that other code can poll. Each Update
 * advances every button state and shows or hides the buttons from the player's controllable and
 * interaction state. It then attaches pointer triggers that call the Down and Up handlers. The
 * pause and book buttons open their menus directly instead of holding a state.
 */
using UnityEngine;

public class IngameTouchControllerManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its own GameObject.
    /// </summary>
    private static IngameTouchControllerManager instance;
    public static IngameTouchControllerManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Counts Update calls; it is only incremented in this class.
    /// </summary>
    private int frame = 0;

    /// <summary>
    /// One polled state per virtual button; Update advances each one per frame, and the pointer
    /// handlers call Press and Release.
    /// </summary>
    public InputButtonState leftButtonState = new InputButtonState();
    public InputButtonState rightButtonState = new InputButtonState();
    public InputButtonState upButtonState = new InputButtonState();
    public InputButtonState downButtonState = new InputButtonState();
    public InputButtonState confirmButtonState = new InputButtonState();
    public InputButtonState additionalButtonState = new InputButtonState();
    public InputButtonState cancelButtonState = new InputButtonState();

    public MenuButton leftButton;
    public MenuButton rightButton;
    public MenuButton confirmButton;
    public MenuButton additionalButton;
    public MenuButton bookButton;
    public MenuButton pauseButton;

    public bool showBookButton = true;

    public Transform container;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Show()
    {
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        gameObject.SetActive(false);

        // The button container is hidden while the game needs to be paused.
        container.gameObject.SetActive(!AsftuMainManager.NeedToPauseGame);

        // All seven states advance together, including up and down, which have no MenuButton field
        // in this class.
        leftButtonState.Update();
        rightButtonState.Update();
        upButtonState.Update();
        downButtonState.Update();
        confirmButtonState.Update();
        additionalButtonState.Update();
        cancelButtonState.Update();


        frame++;

        // Confirm appears only while the player's interaction component has a target; the book
        // button also requires showBookButton.
        confirmButton.gameObject.SetActive(com.alvaren.asftu.PlayerController.Instance.charInteract.ToInteract != null);
        additionalButton.gameObject.SetActive(false);
        bool isControllable = com.alvaren.asftu.PlayerController.Instance.isControllable;
        leftButton.gameObject.SetActive(isControllable);
        rightButton.gameObject.SetActive(isControllable);
        bookButton.gameObject.SetActive(isControllable && showBookButton);


        PrepareButton(leftButton, LeftButtonDown, LeftButtonUp);
        PrepareButton(rightButton, RightButtonDown, RightButtonUp);
        PrepareButton(additionalButton, AdditionalButtonDown, AdditionalButtonUp);
        PrepareButton(confirmButton, ConfirmButtonDown, ConfirmButtonUp);
        PrepareButton(pauseButton, PauseButtonDown, null);
        PrepareButton(bookButton, BookButtonDown, null);
    }

    /// <summary>
    /// Pointer down always gets actionDown, and a null actionUp means the button acts on press
    /// only. Both pointer up and pointer exit release, so sliding a finger off a button ends the
    /// press.
    /// </summary>
    void PrepareButton(MenuButton button, UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> actionDown, UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> actionUp)
    {
        EventTriggerUtility.AddEventTrigger(button.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerDown, actionDown);
        if (actionUp != null)
        {
            EventTriggerUtility.AddEventTrigger(button.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerUp, actionUp);
            EventTriggerUtility.AddEventTrigger(button.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerExit, actionUp);
        }
    }

    public void UpButtonDown(UnityEngine.EventSystems.BaseEventData eventData)
    {
        upButtonState.Press();
    }

    public void UpButtonUp(UnityEngine.EventSystems.BaseEventData eventData)
    {
        upButtonState.Release();
    }

    public void RightButtonDown(UnityEngine.EventSystems.BaseEventData eventData)
    {
        rightButtonState.Press();
    }

    public void RightButtonUp(UnityEngine.EventSystems.BaseEventData eventData)
    {
        rightButtonState.Release();
    }

    public void DownButtonDown(UnityEngine.EventSystems.BaseEventData eventData)
    {
        downButtonState.Press();
    }

    public void DownButtonUp(UnityEngine.EventSystems.BaseEventData eventData)
    {
        downButtonState.Release();
    }

    public void LeftButtonDown(UnityEngine.EventSystems.BaseEventData eventData)
    {
        leftButtonState.Press();
    }

    public void LeftButtonUp(UnityEngine.EventSystems.BaseEventData eventData)
    {
        leftButtonState.Release();
    }

    public void ConfirmButtonDown(UnityEngine.EventSystems.BaseEventData eventData)
    {
        confirmButtonState.Press();
    }

    public void ConfirmButtonUp(UnityEngine.EventSystems.BaseEventData eventData)
    {
        confirmButtonState.Release();
    }

    public void AdditionalButtonDown(UnityEngine.EventSystems.BaseEventData eventData)
    {
        additionalButtonState.Press();
    }

    public void AdditionalButtonUp(UnityEngine.EventSystems.BaseEventData eventData)
    {
        additionalButtonState.Release();
    }

    /// <summary>
    /// Acts on press; PauseMenu.Open applies its own conditions before opening.
    /// </summary>
    public void PauseButtonDown(UnityEngine.EventSystems.BaseEventData eventData)
    {
        PauseMenu.Instance.Open();
    }
    public void BookButtonDown(UnityEngine.EventSystems.BaseEventData eventData)
    {
        BookMenuUI.Instance.Open();
    }
}
