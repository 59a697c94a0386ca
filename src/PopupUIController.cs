/*
 * A modal popup with a localized message, up to two buttons and an optional extra object copied
 * from a prefab. Show fills in the popup and lays it out. While it is active, Update reads left,
 * right, confirm and cancel from InputManager, and mouse clicks go through the same Button1Down
 * and Button2Down. Either button closes the popup first and then runs the Action that Show stored.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PopupUIController : MonoBehaviour {

    public TextMeshProUGUI messageText;
    /// <summary>
    /// This is the copy made by Show, and Close destroys it.
    /// </summary>
    public GameObject shownGameObject;
    public Button button1;
    public Button button2;
    public Button selectedButton;
    public Action button1Action;
    public Action button2Action;
    public PauseMenuCursor cursor;

    public bool IsOpen {
        get {
            return gameObject.activeInHierarchy;
        }
    }
    private void Awake() {
        // Mouse clicks reuse the keyboard path, so they also close the popup and run the stored
        // action.
        button1.onClick.AddListener(Button1Down);
        button2.onClick.AddListener(Button2Down);
        EventTrigger trigger = button1.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerEnter;
        entry.callback.AddListener((data) => { ButtonOnEnter(); });
        trigger.triggers.Add(entry);
        EventTrigger trigger2 = button2.gameObject.AddComponent<EventTrigger>();
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerEnter;
        entry.callback.AddListener((data) => { ButtonOnEnter(); });
        trigger2.triggers.Add(entry);
    }
    public void Show(
        LocalizationGlobalKey messageKey,
        GameObject goToShown,
        LocalizationGlobalKey labelKey1,
        Action action1 = null,
        LocalizationGlobalKey labelKey2 = LocalizationGlobalKey.windowed,
        Action action2 = null,
        bool selectButton1 = true
        ) {

        gameObject.SetActive(true);
        if(goToShown != null) {
            // The copy is parented to the popup at sibling index 1, second in draw order, so later
            // siblings draw over it.
            shownGameObject = Instantiate(goToShown, transform);
            shownGameObject.transform.SetSiblingIndex(1);
        }
        messageText.text = LocalizationManager.GetLocalizedGlobalValue(messageKey);
        button1Action = action1;
        button2Action = action2;
        button1.GetComponentInChildren<TextMeshProUGUI>().text = LocalizationManager.GetLocalizedGlobalValue(labelKey1);
        string label = LocalizationManager.GetLocalizedGlobalValue(labelKey2);
        // Button2 is shown only when its label localizes to non-empty text; while hidden it can't
        // be chosen with right or cancel.
        if(label != "") {
            button2.gameObject.SetActive(true);
            button2.GetComponentInChildren<TextMeshProUGUI>().text = label;
        } else {
            button2.gameObject.SetActive(false);
        }

        if(selectButton1) {
            SetSelectedButton(button1);
        } else {
            SetSelectedButton(button2);
        }

        // Layout is rebuilt on every child RectTransform and the canvases are updated, so the
        // popup's size matches its new text in this same frame.
        LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        RectTransform[] rect = GetComponentsInChildren<RectTransform>();
        for(int i = 0; i < rect.Length; i++) {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect[i]);
        }
        Canvas.ForceUpdateCanvases();
    }
    public void Close() {
        InputManager.Instance.ClearInputState();
        gameObject.SetActive(false);
        Destroy(shownGameObject);
        shownGameObject = null;
    }
    public void Button1Down() {
        // Close runs before the stored action, so an action that calls Show again is not undone by
        // this Close.
        Close();
        if(button1Action != null) {
            button1Action();
        }
    }
    public void Button2Down() {
        Close();
        if(button2Action != null) {
            button2Action();
        }
    }
    public void Update() {
        if(InputManager.Instance.CheckIfInputLeftWasPressed()) {
            SetSelectedButton(button1);
        } else if(InputManager.Instance.CheckIfInputRightWasPressed() && button2.gameObject.activeInHierarchy) {
            SetSelectedButton(button2);
        } else if(InputManager.Instance.CheckIfInputConfirmWasPressed()) {
            // Any selection other than button1 counts as button2.
            if(selectedButton == button1) {
                Button1Down();
            } else {
                Button2Down();
            }
        } else if(InputManager.Instance.CheckIfInputCancelWasPressed()) {
            // Cancel acts as button2 only while button2 is shown, so a one-button popup ignores
            // cancel.
            if(button2.gameObject.activeInHierarchy) {
                Button2Down();
            }
        }
    }
    private void SetSelectedButton(Button button) {
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select", 0);

        selectedButton = button;
        // Only x follows the button; the cursor keeps its own height and depth.
        Vector3 cursorPos = cursor.transform.position;
        cursorPos.x = button.transform.position.x;
        cursor.transform.position = cursorPos;
    }
    private void ButtonOnEnter() {
    }
}
