/*
 * A single menu box in the scene that shows one option at a time with a typewriter effect. Left
 * and right input cycle through the options, and confirm runs the chosen option's action. Show
 * opens the box at a world or camera-relative point and starts a delayed pop-in. AddOption appends
 * text, an action and a marker, and Clear resets everything; these work on two parallel lists and
 * indexSelected. Update reads input only while no scene is loading, the game is not paused and the
 * pop-in has finished. Every frame it rebuilds the layout and moves the panel back inside the
 * screen margins.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using com.alvaren.asftu;

public class SpaceDialogMenuBox : MonoBehaviour
{
    public float delayAnimateIn = 0.5f;
    /// <summary>
    /// Margins in pixels for a 480x270 reference screen. ScaledMinDistanceX and ScaledMinDistanceY
    /// scale them to the real resolution.
    /// </summary>
    private const float MIN_DISTANCE_FROM_EDGE_X = 10;
    private const float MIN_DISTANCE_FROM_EDGE_Y = 35f;

    /// <summary>
    /// Set by the first Awake, so Instance stays null until a box exists in a scene.
    /// </summary>
    private static SpaceDialogMenuBox instance;

    [SerializeField] private TextMeshProUGUI hiddenText;
    [SerializeField] private TypeWriterTextMeshProUGUI typeWriter;
    [SerializeField] private Image arrowLeft;
    [SerializeField] private Image arrowRight;

    /// <summary>
    /// Markers match options by index, so this list must hold at least as many markers as options
    /// are added.
    /// </summary>
    [SerializeField] private List<Image> optionMarkerList;
    [SerializeField] private RectTransform dialogPanel;

    public RectTransform pointer;

    private int indexSelected;
    /// <summary>
    /// The marker highlighted by the last RefreshOption; it is dimmed on the next call.
    /// </summary>
    private int indexSelectedPrevious;
    /// <summary>
    /// Runs parallel to optionTargetActionList: the same index gives an option's text and its
    /// action.
    /// </summary>
    private List<string> optionDisplayTextList;
    private List<Action> optionTargetActionList;

    /// <summary>
    /// True while the pop-in is running; Update ignores input during that time.
    /// </summary>
    private bool inTransition;

    public static SpaceDialogMenuBox Instance => instance;

    /// <summary>
    /// Setting this moves the highlight and restarts the typewriter; SpaceDialogMenuSelectOption
    /// uses it. The value must be a valid option index, because RefreshOption indexes both lists
    /// with it.
    /// </summary>
    public int IndexSelected
    {
        get
        {
            return indexSelected;
        }
        set
        {
            indexSelected = value;
            RefreshOption();
        }
    }

    public int NumOption => optionDisplayTextList.Count;

    /// <summary>
    /// A second box destroys itself, so the first one stays the Instance. The first box starts
    /// hidden.
    /// </summary>
    public void Awake()
    {
        if(instance == null)
        {
            instance = this;
            Hide();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Show(Vector2 position, bool worldPosition, bool showPointer)
    {
        // Does nothing while the box is already shown, so later options neither move nor reset the
        // menu.
        if (!gameObject.activeInHierarchy)
        {
            if (!worldPosition)
            {
                // Converts a camera-relative position to world space. For example, a camera at
                // (10,5) with position (0,-2) gives (10,3).
                position = new Vector2(AsftuMainCamera.Instance.transform.position.x, AsftuMainCamera.Instance.transform.position.y) + position;
            }

            transform.position = position; 
            Clear();
            gameObject.SetActive(true);
            // The panel's parent stays inactive until the pop-in delay has passed.
            dialogPanel.transform.parent.gameObject.SetActive(false);
            pointer.gameObject.SetActive(showPointer);

            StartCoroutine(AnimateInCoroutine());
        }
    }

    public IEnumerator AnimateInCoroutine()
    {
        inTransition = true;
        // Stops any scale tween still running on the panel before the pop-in restarts.
        DOTween.Kill(dialogPanel);
        yield return new WaitForSeconds(delayAnimateIn);
        dialogPanel.transform.parent.gameObject.SetActive(true);
        dialogPanel.localScale = Vector3.zero;
        // Waits for the 0.25s scale to finish, so with the default delay, input unlocks about
        // 0.75s after Show.
        yield return dialogPanel.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).WaitForCompletion();
        inTransition = false;
    }

    public void Hide()
    {
        Clear();
        gameObject.SetActive(false);
    }

    public void Clear()
    {
        indexSelected = 0;
        optionDisplayTextList = new List<string>();
        optionTargetActionList = new List<Action>();

        foreach(Image marker in optionMarkerList)
        {
            marker.gameObject.SetActive(false);

            Color color = marker.color;
            color.a = .5f;
            marker.color = color;
        }
    }

    public void AddOption(string displayText, Action action)
    {
        // Removes the {b} and {/b} markers before the text is shown.
        displayText = displayText.Replace("{b}", "").Replace("{/b}", "");
        // The current count is the new option's index, so the marker switched on matches the
        // option about to be added.
        optionMarkerList[optionDisplayTextList.Count].gameObject.SetActive(true);

        optionDisplayTextList.Add(displayText);
        optionTargetActionList.Add(action);

        // Each added option shows the selected one again. After Clear, that stays index 0.
        RefreshOption();
    }

    public void Update()
    {
        if (!SceneLoad.Instance.IsLoading && 
            !AsftuMainManager.NeedToPauseGame &&
            !inTransition)
        {
            if (InputManager.Instance.CheckIfInputLeftWasPressed())
            {
                // Selection wraps around: with three options, left at 0 goes to 2, and right at 2
                // goes to 0.
                if (indexSelected > 0)
                {
                    indexSelected--;
                }
                else
                {
                    indexSelected = optionDisplayTextList.Count - 1;
                }

                AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Scroll", 0);

                RefreshOption();
            }
            else if (InputManager.Instance.CheckIfInputRightWasPressed())
            {
                if (indexSelected < optionDisplayTextList.Count - 1)
                {
                    indexSelected++;
                }
                else
                {
                    indexSelected = 0;
                }

                AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Scroll", 0);

                RefreshOption();
            }
            else if (InputManager.Instance.CheckIfInputConfirmWasPressed())
            {
                // The first confirm finishes the typewriter text. Only a confirm while the text is
                // fully shown selects the option.
                if (typeWriter.IsWriting)
                {
                    typeWriter.CompleteImmediately();
                }
                else
                {
                    // The action is read before Hide, because Clear replaces both lists.
                    Action selectedAction = optionTargetActionList[indexSelected];

                    Hide();
                    Clear();

                    // Runs on the global flowchart because this object is now inactive and cannot
                    // start coroutines. CallAction waits for the end of the frame before calling
                    // the action.
                    GlobalFlowchart.GetFlowchart().StartCoroutine(CallAction(selectedAction));
                }
            }
        }

        // The panel snaps back to its local origin every frame, so the horizontal clamps below
        // start fresh instead of adding up.
        Vector2 dialogPosition = dialogPanel.transform.localPosition;
        dialogPosition.x = 0;
        dialogPosition.y = 0;
        dialogPanel.transform.localPosition = dialogPosition;

        LayoutRebuilder.MarkLayoutForRebuild(dialogPanel);

        // Forces layout of every child right now, so the panel's rect matches the current text
        // before clamping.
        var rectTransforms = transform.GetComponentsInChildren<RectTransform>();
        foreach (var r in rectTransforms)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(r);
        }
        Canvas.ForceUpdateCanvases();

        ClampPositionRight();
        ClampPositionLeft();
        ClampPositionTop();
    }

    private void RefreshOption()
    {
        hiddenText.text = optionDisplayTextList[indexSelected];
        typeWriter.StartAnimate(hiddenText.text, 0.06f);

        Image optionButtonPrevious = optionMarkerList[indexSelectedPrevious];
        Color colorPrevious = optionButtonPrevious.color;
        colorPrevious.a = .5f;
        optionButtonPrevious.color = colorPrevious;

        Image optionButton = optionMarkerList[indexSelected];
        Color color = optionButton.color;
        color.a = 1f;
        optionButton.color = color;

        indexSelectedPrevious = indexSelected;
    }

    protected IEnumerator CallAction(Action action)
    {
        yield return new WaitForEndOfFrame();
        
        action();
    }

    public bool IsShown
    {
        get
        {
            return gameObject.activeInHierarchy;
        }
    }

    private void ClampPositionRight()
    {
        // Compares, in world X, the panel's right edge with the screen's right edge minus the
        // margin. A negative gap moves the panel left by exactly that amount.
        Vector3 screenRightWorld = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - ScaledMinDistanceX, 0, 0));
        Vector3 dialogBoxRightWorld = dialogPanel.transform.parent.TransformPoint(dialogPanel.rect.max);
        float dialogRightScreen = screenRightWorld.x - dialogBoxRightWorld.x;

        if (dialogRightScreen < 0)
        {
            Vector2 dialogPosition = dialogPanel.transform.position;
            dialogPosition.x += dialogRightScreen;
            dialogPanel.transform.position = dialogPosition;
        }
    }

    private void ClampPositionLeft()
    {
        // Mirror of the right clamp: a panel edge left of the margin gives a negative gap, and the
        // panel moves right by that amount.
        Vector3 screenLeftWorld = Camera.main.ScreenToWorldPoint(new Vector3(ScaledMinDistanceX, 0, 0));
        Vector3 dialogBoxLeftWorld = dialogPanel.transform.parent.TransformPoint(dialogPanel.rect.min);
        float dialogLeftScreen = dialogBoxLeftWorld.x - screenLeftWorld.x;

        if (dialogLeftScreen < 0)
        {
            Vector2 dialogPosition = dialogPanel.transform.position;
            dialogPosition.x -= dialogLeftScreen;
            dialogPanel.transform.position = dialogPosition;
        }
    }

    private void ClampPositionTop()
    {
        // Top overflow moves the panel's parent rather than the panel, so Update's per-frame reset
        // of the panel's local position does not undo it.
        Vector3 screenTopWorld = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height - ScaledMinDistanceY, 0));
        Vector3 dialogBoxTopWorld = dialogPanel.transform.TransformPoint(dialogPanel.rect.max);
        float dialogTopScreen = screenTopWorld.y - dialogBoxTopWorld.y;

        if (dialogTopScreen < 0)
        {
            Vector2 dialogPosition = dialogPanel.transform.parent.position;
            dialogPosition.y += dialogTopScreen;
            dialogPanel.transform.parent.position = dialogPosition;
        }
    }

    /// <summary>
    /// At 1920x1080 the margins become 10*1920/480 = 40 px and 35*1080/270 = 140 px.
    /// </summary>
    private float ScaledMinDistanceX => MIN_DISTANCE_FROM_EDGE_X * Screen.width / 480f;
    private float ScaledMinDistanceY => MIN_DISTANCE_FROM_EDGE_Y * Screen.height / 270f;
}
