/*
 * Runs a timed button-sequence minigame. StartMinigameOverride builds a random row of input steps,
 * and UpdateDefault polls input each frame until the row is cleared or the countdown ends; either
 * outcome runs the Flowchart success or fail block and stops the minigame. Each step is a
 * MinigameButtonSequenceInputObject that wraps one key or a two-key chord and carries hit points,
 * so armored steps need several presses. A wrong key, a released chord key or a missed chord
 * window restarts the row from the first step while the countdown keeps running.
 * MinigameButtonSequenceUI holds the timer bar, cursor and icon container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Fungus;
using com.alvaren.asftu;

public class MinigameButtonSequence : Minigame
{
    #region Enums
    /// <summary>
    /// pauseInput makes UpdateDefault ignore input and fades the container out; waitingForInput
    /// runs the countdown and the input checks.
    /// </summary>
    public enum State
    {
        pauseInput,
        waitingForInput,
    }

    #endregion

    public Flowchart flowchart;

    #region CacheVariable
    /// <summary>
    /// Maps each key to a poll that is true on the frame the key went down. CheckInput copies this
    /// map to find keys outside the current step, so every key registered here, Special included,
    /// counts as a wrong press when the step does not require it.
    /// </summary>
    protected Dictionary<InputKeyType, System.Func<bool>> checkInputWasPressedDict = new Dictionary<InputKeyType, System.Func<bool>>();
    /// <summary>
    /// Polls for whether a key is currently held; UpdateDefault uses it only for keys in
    /// inputNeedToStayPressedList.
    /// </summary>
    protected Dictionary<InputKeyType, System.Func<bool>> checkInputIsPressedDict = new Dictionary<InputKeyType, System.Func<bool>>();
    /// <summary>
    /// Keys of the current chord that were already pressed; each must stay held until the step
    /// completes or UpdateDefault calls InputFalse. PrepareRequiredInput clears it on every step
    /// change.
    /// </summary>
    protected List<InputKeyType> inputNeedToStayPressedList = new List<InputKeyType>();
    protected List<MinigameButtonSequenceInputObject> currentSequence;
    protected int currentSequenceIndex;
    /// <summary>
    /// Built in Init; within GenerateRandomSeq only inputRight and inputLeft are read, as
    /// replacements for Interact and Cancel steps when the trailer-build flag is on.
    /// </summary>
    protected MinigameButtonSequenceInputData inputUp;
    protected MinigameButtonSequenceInputData inputRight;
    protected MinigameButtonSequenceInputData inputDown;
    protected MinigameButtonSequenceInputData inputLeft;
    protected MinigameButtonSequenceInputData inputUpRight;
    protected MinigameButtonSequenceInputData inputUpLeft;
    protected MinigameButtonSequenceInputData inputDownRight;
    protected MinigameButtonSequenceInputData inputDownLeft;
    protected MinigameButtonSequenceInputData inputConfirm;
    protected MinigameButtonSequenceInputData inputCancel;

    /// <summary>
    /// Keys of the current step not yet pressed. PrepareRequiredInput adds one entry per key and
    /// CheckInput removes keys as they go down, so an empty dictionary means the step is satisfied;
    /// only the keys are read, never the bool values.
    /// </summary>
    protected Dictionary<InputKeyType, bool> requiredInputDict = new Dictionary<InputKeyType, bool>();

    /// <summary>
    /// Chord window: the first correct key of a step sets it to waitingForInputTimerMax and
    /// UpdateDefault counts it down; zero means no window is open.
    /// </summary>
    protected float waitingForInputTimer;
    /// <summary>
    /// Countdown for the whole row, set only in StartMinigameOverride, so mistakes do not restore
    /// time.
    /// </summary>
    protected float timerInput;

    #endregion

    #region SerializeVariable
    /// <summary>
    /// Pool that steps are drawn from; one-key entries are ordinary steps and two-key entries are
    /// chords. The default pool has only one-key entries, so no chord appears unless the Inspector
    /// adds one.
    /// </summary>
    [SerializeField]
    protected MinigameButtonSequenceInputData[] inputCollections = new MinigameButtonSequenceInputData[]
    {
        new MinigameButtonSequenceInputData(InputKeyType.Up),
        new MinigameButtonSequenceInputData(InputKeyType.Down),
        new MinigameButtonSequenceInputData(InputKeyType.Left),
        new MinigameButtonSequenceInputData(InputKeyType.Right),
        new MinigameButtonSequenceInputData(InputKeyType.Interact),
    };
    /// <summary>
    /// Protected and not marked SerializeField, so Unity does not serialize it and the countdown
    /// stays 4 seconds unless code changes it.
    /// </summary>
    protected float timerInputMax = 4f;

    [SerializeField]
    protected int buttonSequence = 4;
    /// <summary>
    /// Upper bound for a single-key step's hit points; GenerateInputObject draws from 1 to
    /// maxButtonHP inclusive, so 3 gives 1, 2 or 3 presses.
    /// </summary>
    [SerializeField]
    protected int maxButtonHP = 1;
    [SerializeField]
    protected string flowchartSuccessBlock;
    [SerializeField]
    protected string flowchartFailBlock;

    #endregion

    #region SfxVariable
    private string sfxButtonCorrect = "event:/SFX/Generic/SFX_FightCommand_Correct";
    private string sfxButtonWrong = "event:/SFX/Generic/SFX_FightCommand_Wrong";

    #endregion

    #region ObjectReferenceVariable
    public MinigameButtonSequenceUI ui;

    #endregion

    #region StateVariable
    protected State gameState;

    #endregion

    #region StaticVariable
    /// <summary>
    /// Length in seconds of the chord window: for an Up+Right step, pressing Up opens 0.15 s in
    /// which Right must also go down while Up stays held. Static, so every instance shares it.
    /// </summary>
    protected static float waitingForInputTimerMax = 0.15f;

    #endregion

    /// <summary>
    /// Creates the per-key data, registers the press and hold polls from InputManager, and loads
    /// the icons. InitCheckInputFunc uses Dictionary.Add, so calling Init twice on one instance
    /// throws on the duplicate keys. Each child Canvas also gets a SetCanvasToCamera set to the UI
    /// camera type.
    /// </summary>
    protected override void Init()
    {
        inputUp = new MinigameButtonSequenceInputData(InputKeyType.Up);
        inputRight = new MinigameButtonSequenceInputData(InputKeyType.Right);
        inputDown = new MinigameButtonSequenceInputData(InputKeyType.Down);
        inputLeft = new MinigameButtonSequenceInputData(InputKeyType.Left);
        inputUpRight = new MinigameButtonSequenceInputData(InputKeyType.Up, InputKeyType.Right);
        inputUpLeft = new MinigameButtonSequenceInputData(InputKeyType.Up, InputKeyType.Left);
        inputDownRight = new MinigameButtonSequenceInputData(InputKeyType.Down, InputKeyType.Right);
        inputDownLeft = new MinigameButtonSequenceInputData(InputKeyType.Down, InputKeyType.Left);
        inputConfirm = new MinigameButtonSequenceInputData(InputKeyType.Interact);
        inputCancel = new MinigameButtonSequenceInputData(InputKeyType.Cancel);

        InitCheckInputFunc(InputKeyType.Up, InputManager.Instance.CheckIfInputUpWasPressed, InputManager.Instance.CheckIfInputUpIsPressed);
        InitCheckInputFunc(InputKeyType.Right, InputManager.Instance.CheckIfInputRightWasPressed, InputManager.Instance.CheckIfInputRightIsPressed);
        InitCheckInputFunc(InputKeyType.Down, InputManager.Instance.CheckIfInputDownWasPressed, InputManager.Instance.CheckIfInputDownIsPressed);
        InitCheckInputFunc(InputKeyType.Left, InputManager.Instance.CheckIfInputLeftWasPressed, InputManager.Instance.CheckIfInputLeftIsPressed);
        InitCheckInputFunc(InputKeyType.Interact, InputManager.Instance.CheckIfInputConfirmWasPressed, InputManager.Instance.CheckIfInputConfirmIsPressed);
        InitCheckInputFunc(InputKeyType.Cancel, InputManager.Instance.CheckIfInputCancelWasPressed, InputManager.Instance.CheckIfInputCancelIsPressed);
        // Special has a poll but no data field; registering it still makes a Special press count
        // as wrong during any step that does not require it.
        InitCheckInputFunc(InputKeyType.Special, InputManager.Instance.CheckIfInputSpeciallWasPressed, InputManager.Instance.CheckIfInputSpecialIsPressed);

        inputUp.InitIcon();
        inputRight.InitIcon();
        inputDown.InitIcon();
        inputLeft.InitIcon();
        inputUpRight.InitIcon();
        inputUpLeft.InitIcon();
        inputDownRight.InitIcon();
        inputDownLeft.InitIcon();
        inputConfirm.InitIcon();
        inputCancel.InitIcon();
        // Pool entries are separate objects from the fields above, so they need their own icon
        // load.
        foreach (MinigameButtonSequenceInputData data in inputCollections)
            data.InitIcon();

        Canvas[] canvases = this.GetComponentsInChildren<Canvas>();
        foreach (Canvas canvas in canvases)
            canvas.gameObject.AddComponent<SetCanvasToCamera>().CameraType = AsftuMainCamera.CameraType.UI;
    }

    #region CheckFunctions
    /// <summary>
    /// Throws ArgumentException if keyType is already registered in either dictionary.
    /// </summary>
    public void InitCheckInputFunc(InputKeyType keyType, System.Func<bool> checkInputWasPressed, System.Func<bool> checkInputIsPressed)
    {
        checkInputWasPressedDict.Add(keyType, checkInputWasPressed);
        checkInputIsPressedDict.Add(keyType, checkInputIsPressed);
    }

    #endregion

    /// <summary>
    /// Entering waitingForInput restarts the row through ResetSequenceIndex before fading the
    /// container in, so currentSequence must already exist.
    /// </summary>
    public void ChangeGameState(State gameState)
    {
        this.gameState = gameState;

        switch (this.gameState)
        {
            case State.pauseInput:
                ui.UpdateVisibilityInputUIContainer(false);
                break;
            case State.waitingForInput:
                ResetSequenceIndex();
                ui.UpdateVisibilityInputUIContainer(true);
                break;
        }
    }

    #region SequenceGenerator
    /// <summary>
    /// Instantiates the step prefab from Resources under ui.iconContainer, so the on-screen order
    /// follows creation order. Chords always get 1 hit point; single keys get a random count that
    /// the object's Init still forces to 1 for Interact, Cancel or Special. The Not flag is always
    /// false here.
    /// </summary>
    protected MinigameButtonSequenceInputObject GenerateInputObject(MinigameButtonSequenceInputData data)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Minigame/MinigameButtonSequence/MinigameButtonSequenceInputObject"), ui.iconContainer);
        MinigameButtonSequenceInputObject inputObject = go.GetComponent<MinigameButtonSequenceInputObject>();
        if (data.keyList.Count > 1)
            inputObject.Init(data, 1, false);
        else
            inputObject.Init(data, Random.Range(1, maxButtonHP + 1), false);
        return inputObject;
    }

    /// <summary>
    /// Builds step objects from a given data list in its order instead of drawing them at random.
    /// </summary>
    protected void GenerateNextSequences(List<MinigameButtonSequenceInputData> dataSequence)
    {
        currentSequence = new List<MinigameButtonSequenceInputObject>();
        for (int i = 0; i < dataSequence.Count; i++)
        {
            currentSequence.Add(GenerateInputObject(dataSequence[i]));
        }
    }

    public virtual void GenerateNextSequences()
    {
        currentSequence = GenerateRandomSeq(buttonSequence);
    }

    /// <summary>
    /// At most one position gets a chord: randomXButtonIndex is redrawn for each multi-key pool
    /// entry, so only the last draw counts, and it stays -1 when the pool has none. A chord that is
    /// not first must contain the previous step's first key, or the position falls back to a single
    /// key. For example, length 4 with an Up+Right entry might pick index 2; if step 1 is Up, step
    /// 2 becomes Up+Right, but if step 1 is Down, step 2 becomes a single-key step.
    /// </summary>
    public List<MinigameButtonSequenceInputObject> GenerateRandomSeq(int length)
    {
        List<MinigameButtonSequenceInputObject> sequence = new List<MinigameButtonSequenceInputObject>();
        List<MinigameButtonSequenceInputData> sanitizedList;
        int randomXButtonIndex = -1;
        foreach (MinigameButtonSequenceInputData data in inputCollections)
        {
            if (data.keyList.Count > 1)
                randomXButtonIndex = Random.Range(0, length);
        }

        for (int i = 0; i < length; i++)
        {
            if (randomXButtonIndex == i)
            {
                // Only entries with exactly two keys are candidates, so entries with three or more
                // keys are never picked.
                sanitizedList = SanitizeInputCollectionToXButtonKey(2);
                if (i > 0)
                {
                    // Iterates backwards so RemoveAt does not shift entries not yet checked.
                    for (int j = sanitizedList.Count - 1; j >= 0; j--)
                    {
                        if (!sanitizedList[j].keyList.Contains(sequence[i - 1].Data.keyList[0]))
                            sanitizedList.RemoveAt(j);
                    }
                    if (sanitizedList.Count <= 0)
                        sanitizedList = SanitizeInputCollectionToXButtonKey(1);
                }
            }
            else
            {
                sanitizedList = SanitizeInputCollectionToXButtonKey(1);
            }
            // The integer Random.Range excludes its upper bound, so every candidate index can be
            // drawn; a pool with no single-key entries leaves this list empty and the index access
            // throws.
            MinigameButtonSequenceInputData data = sanitizedList[Random.Range(0, sanitizedList.Count)];

            // With the trailer-build flag on, a step whose first key is Interact becomes the Right
            // data and one whose first key is Cancel becomes the Left data.
            if (GlobalVariableLibrary.Instance.general_isTrailerBuild.RuntimeValue)
            {
                if (data.keyList[0] == InputKeyType.Interact)
                    data = inputRight;
                else if (data.keyList[0] == InputKeyType.Cancel)
                    data = inputLeft;
            }

            MinigameButtonSequenceInputObject inputObject = GenerateInputObject(data);
            sequence.Add(inputObject);
        }

        return sequence;
    }

    /// <summary>
    /// Filters the pool by exact key count into a new list, so callers can remove from the result
    /// without touching inputCollections.
    /// </summary>
    private List<MinigameButtonSequenceInputData> SanitizeInputCollectionToXButtonKey(int numX)
    {
        List<MinigameButtonSequenceInputData> returnList = new List<MinigameButtonSequenceInputData>();
        foreach (MinigameButtonSequenceInputData data in inputCollections)
        {
            if (data.keyList.Count == numX)
                returnList.Add(data);
        }
        return returnList;
    }

    #endregion

    #region SequenceChecker
    /// <summary>
    /// Expects currentSequenceIndex to be inside currentSequence; UpdateDefault only calls it while
    /// the row is unfinished.
    /// </summary>
    public bool CheckCurrentInput()
    {
        MinigameButtonSequenceInputObject currentInput = currentSequence[currentSequenceIndex];
        return CheckInput(currentInput);
    }

    /// <summary>
    /// Returns false only for a wrong press; true does not mean the step is complete, which is
    /// decided by requiredInputDict becoming empty. For a Not step, pressing its key this frame is
    /// wrong. Otherwise any key outside the step pressed this frame is wrong, and each step key
    /// pressed this frame is marked done, must then stay held, and opens the chord window if none
    /// is open.
    /// </summary>
    protected bool CheckInput(MinigameButtonSequenceInputObject input)
    {
        if (input.Not)
        {
            if (checkInputWasPressedDict[input.Data.keyList[0]]())
                return false;
        }
        else
        {
            Dictionary<InputKeyType, System.Func<bool>> otherKeys = new Dictionary<InputKeyType, System.Func<bool>>(checkInputWasPressedDict);

            foreach (InputKeyType key in input.Data.keyList)
            {
                otherKeys.Remove(key);
            }
            foreach (var keyPair in otherKeys)
            {
                if (keyPair.Value())
                    return false;
            }
            foreach (InputKeyType key in input.Data.keyList)
            {
                if (checkInputWasPressedDict[key]())
                {
                    requiredInputDict.Remove(key);
                    inputNeedToStayPressedList.Add(key);
                    // Only the first key opens the window, so the rest of the chord must arrive
                    // within 0.15 s of that first press.
                    if (waitingForInputTimer == 0)
                        waitingForInputTimer = waitingForInputTimerMax;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True when any registered key went down this frame; frames with no new press skip
    /// CheckCurrentInput.
    /// </summary>
    protected bool CheckIfNeedToCheckInput()
    {
        foreach (var keyPair in checkInputWasPressedDict)
        {
            if (keyPair.Value())
                return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Takes one hit point from the current step and moves on at zero. Either way
    /// PrepareRequiredInput clears held keys and the chord window, so a step with 2 hit points
    /// needs two separate presses, each satisfying the full chord again.
    /// </summary>
    public void PressInput()
    {
        MinigameButtonSequenceInputObject currentInput = currentSequence[currentSequenceIndex];
        currentInput.Press();
        // Play the correct sfx
        AudioManager.Instance.PlaySFX(sfxButtonCorrect, AudioPlayType.PlayOnAllPlatform_XBOX);
        if (currentInput.Hp <= 0)
        {
            currentSequenceIndex++;
            PrepareRequiredInput();
        }
        else
        {
            PrepareRequiredInput();
        }
    }

    /// <summary>
    /// Restarts the row: index back to 0, the subclass hook, required keys for the first step, and
    /// every step's hit points and visuals restored.
    /// </summary>
    public void ResetSequenceIndex()
    {
        currentSequenceIndex = 0;
        ResetSequenceIndexOverride();
        PrepareRequiredInput();
        for (int i = 0; i < currentSequence.Count; i++)
        {
            currentSequence[i].Reset();
        }
    }

    /// <summary>
    /// Prepares the step at currentSequenceIndex and moves the cursor to it. Past the end of the
    /// row only the window and held keys are cleared. A Not step leaves requiredInputDict empty.
    /// </summary>
    protected void PrepareRequiredInput()
    {
        waitingForInputTimer = 0;
        inputNeedToStayPressedList.Clear();
        if (currentSequenceIndex < currentSequence.Count)
        {
            requiredInputDict = new Dictionary<InputKeyType, bool>();
            MinigameButtonSequenceInputObject currentInput = currentSequence[currentSequenceIndex];
            ui.MoveCursor(currentInput);

            if (!currentInput.Not)
            {
                foreach (InputKeyType key in currentInput.Data.keyList)
                {
                    requiredInputDict[key] = false;
                }
            }
        }
    }

    /// <summary>
    /// Called by ResetSequenceIndex after the index is zeroed and before the first step's keys are
    /// prepared.
    /// </summary>
    protected virtual void ResetSequenceIndexOverride() { }

    /// <summary>
    /// Runs a block only when the flowchart has one by that name, so an unknown name does nothing.
    /// </summary>
    protected void ExecuteFlowchartBlock(string blockName)
    {
        if (flowchart.HasBlock(blockName))
        {
            flowchart.ExecuteBlock(blockName);
        }
    }

    /// <summary>
    /// Handles every mistake (wrong key, released chord key or expired chord window) by restarting
    /// the row; timerInput is left as it is.
    /// </summary>
    protected void InputFalse()
    {
        // Play the wrong sfx here
        AudioManager.Instance.PlaySFX(sfxButtonWrong, AudioPlayType.PlayOnAllPlatform_XBOX);

        ResetSequenceIndex();
        ui.ShakeInputUIContainer();
    }

    protected void MinigameFail()
    {
        flowchart.ExecuteIfHasBlock(flowchartFailBlock);
    }

    protected virtual void MinigameSuccess()
    {
        flowchart.ExecuteIfHasBlock(flowchartSuccessBlock);
    }

    #region OverridenMethods
    /// <summary>
    /// ui.Reset destroys the previous icons before the new row is instantiated into the same
    /// container, and the countdown is refilled to timerInputMax.
    /// </summary>
    protected override void StartMinigameOverride()
    {
        timerInput = timerInputMax;
        ui.Reset();

        // Moved this line here because Pokemasker's minigame doesn't seem to generate the input sequence on time.
        // And if we generate the sequence during Init(), the first sequence cannot be shown on the screen
        currentSequence = GenerateRandomSeq(buttonSequence);

        // Places the input container 0.7 units above the player at z 0, passing the point through
        // the canvas camera's world-to-screen and screen-to-world conversions.
        Vector3 uiPos = PlayerController.Instance.transform.position;
        uiPos.y += 0.7f;
        uiPos.z = 0;
        Canvas canvas = ui.GetComponentInParent<Canvas>();
        uiPos = canvas.worldCamera.WorldToScreenPoint(uiPos);
        uiPos = canvas.worldCamera.ScreenToWorldPoint(uiPos);
        ui.inputUIContainer.transform.position = uiPos;

        Canvas.ForceUpdateCanvases();

        ResetSequenceIndex();
        ChangeGameState(State.waitingForInput);
    }

    /// <summary>
    /// While waiting, the countdown runs first and a timeout fails and stops the minigame.
    /// Otherwise released chord keys are checked before any new press, a step completes only when
    /// requiredInputDict is empty after CheckCurrentInput, and success fires once PressInput moves
    /// the index past the last step. The chord window counts down after input handling, so a
    /// completing press resets it to zero before it can expire.
    /// </summary>
    protected override void UpdateDefault(float deltaTime)
    {
        switch (gameState)
        {
            case State.pauseInput:
                break;
            case State.waitingForInput:
                // Timer
                timerInput -= deltaTime;
                if (timerInput <= 0)
                {
                    MinigameFail();
                    ChangeGameState(State.pauseInput);
                    StopMinigame();
                }
                else
                {
                    bool inputFalse = false;
                    // Any chord key released before its step completes is a mistake.
                    foreach (InputKeyType inputKey in inputNeedToStayPressedList)
                    {
                        if (!checkInputIsPressedDict[inputKey]())
                            inputFalse = true;
                    }

                    if (inputFalse)
                    {
                        InputFalse();
                    }
                    else if (CheckIfNeedToCheckInput())
                    {
                        if (CheckCurrentInput())
                        {
                            if (requiredInputDict.Count <= 0)
                            {
                                PressInput();
                                if (currentSequenceIndex >= currentSequence.Count)
                                {
                                    MinigameSuccess();
                                    ChangeGameState(State.pauseInput);
                                    StopMinigame();
                                }
                            }
                        }
                        else
                        {
                            InputFalse();
                        }
                    }
                }
                // Bar scale is the remaining fraction, for example 1 s left of 4 gives 0.25.
                ui.UpdateTimerBar(timerInput / timerInputMax);

                // A window that reaches zero from a positive value means the chord was not
                // finished in time.
                if (waitingForInputTimer > 0)
                {
                    waitingForInputTimer -= deltaTime;
                    if (waitingForInputTimer <= 0)
                    {
                        InputFalse();
                    }
                }
                break;
        }
    }

    #endregion
}


#region OtherClasses
/// <summary>
/// Serializable so pool entries can be edited in the Inspector; key order matters because icon
/// paths are built from it and GenerateRandomSeq compares first keys.
/// </summary>
[System.Serializable]
public class MinigameButtonSequenceInputData
{
    /// <summary>
    /// Private and unserialized, so it stays null until InitIcon runs.
    /// </summary>
    Sprite icon;

    public Sprite Icon { get { return icon; } }
    public List<InputKeyType> keyList;

    public MinigameButtonSequenceInputData(params InputKeyType[] keyTypes)
    {
        keyList = new List<InputKeyType>(keyTypes);
    }

    /// <summary>
    /// Builds the resource path from the enum names in order, so Up then Right loads
    /// Minigame/MinigameButtonSequence/UI_InputUpRight while Right then Up looks for a different
    /// sprite; Resources.Load yields null when nothing matches.
    /// </summary>
    public void InitIcon()
    {
        string iconPath = "Minigame/MinigameButtonSequence/UI_Input";
        for (int i = 0; i < keyList.Count; i++)
        {
            iconPath += keyList[i].ToString();
        }
        icon = Resources.Load<Sprite>(iconPath);
    }
}

/// <summary>
/// One on-screen step: holds its data, remaining hit points and Not flag, and shows either a sprite
/// icon or a button legend.
/// </summary>
public class MinigameButtonSequenceInputObject : MonoBehaviour
{
    int maxHP;
    int hp;

    public int Hp { get { return hp; } }
    public int MaxHP { get { return maxHP; } }

    MinigameButtonSequenceInputData data;

    public MinigameButtonSequenceInputData Data { get { return data; } }

    [SerializeField]
    Image icon;
    [SerializeField]
    ButtonLegendUI buttonLegend;
    [SerializeField]
    Image buttonLegendIcon;
    [SerializeField]
    TMPro.TextMeshProUGUI buttonLegendLabel;
    [SerializeField]
    CanvasGroup buttonLegendCanvasGroup;


    bool not;

    public bool Not { get { return not; } }

    HorizontalLayoutGroup horizontalLayout;

    /// <summary>
    /// A first key of Interact, Cancel or Special always gets 1 hit point, overriding the argument.
    /// The closing Reset sets hp and draws the visual, so Init must run before Press or
    /// UpdateVisual.
    /// </summary>
    public void Init(MinigameButtonSequenceInputData data, int maxHP, bool not)
    {
        horizontalLayout = GetComponent<HorizontalLayoutGroup>();
        this.data = data;
        switch (data.keyList[0])
        {
            case InputKeyType.Interact:
            case InputKeyType.Cancel:
            case InputKeyType.Special:
                maxHP = 1;
                break;
            default:
                break;
        }
        this.maxHP = maxHP;
        this.not = not;
        Reset();
    }

    /// <summary>
    /// Restores full hit points and the white, opaque look, and kills running tweens so a fade or
    /// color tween started by Press cannot change the step after the reset; the legend transform's
    /// shake is completed rather than dropped.
    /// </summary>
    public void Reset()
    {
        hp = maxHP;
        UpdateVisual();
        icon.DOKill();
        icon.color = buttonLegendIcon.color = buttonLegendLabel.color = Color.white;
        buttonLegendCanvasGroup.alpha = 1;
        buttonLegend.transform.DOKill(true);
        buttonLegendIcon.DOKill();
        buttonLegendLabel.DOKill();
        buttonLegendCanvasGroup.DOKill();
    }

    /// <summary>
    /// Flashes the step yellow and shakes it. At 0 hit points the icon and legend fade out after
    /// 0.08 s; otherwise the colors tween back to white over 0.18 s, and UpdateVisual drops the
    /// Armor sprite once hp is 1.
    /// </summary>
    public void Press()
    {
        hp -= 1;

        icon.transform.DOKill(true);
        icon.DOKill();
        icon.color = Color.yellow;

        buttonLegend.transform.DOKill(true);
        buttonLegendIcon.DOKill();
        buttonLegendIcon.color = Color.yellow;

        buttonLegendLabel.DOKill();
        buttonLegendLabel.color = Color.yellow;

        buttonLegendCanvasGroup.DOKill();
        buttonLegendCanvasGroup.alpha = 1;

        icon.transform.DOShakePosition(0.18f, 3f, 110, 90f, false, false);
        buttonLegendIcon.transform.DOShakePosition(0.18f, 3f, 110, 90f, false, false);

        if (hp <= 0)
        {
            icon.DOFade(0, 0.1f).SetDelay(0.08f);
            buttonLegendCanvasGroup.DOFade(0, 0.1f).SetDelay(0.08f);
        }
        else
        {
            icon.DOColor(Color.white, 0.18f);
            buttonLegendIcon.DOColor(Color.white, 0.18f);
            buttonLegendLabel.DOColor(Color.white, 0.18f);
        }
        UpdateVisual();
    }

    /// <summary>
    /// A single Interact, Cancel or Special key shows the ButtonLegendUI for that binding. Every
    /// other step loads a sprite from the same path InitIcon builds, with Armor appended while hp
    /// is above 1, so Up with 2 hit points loads UI_InputUpArmor. SetNativeSize can change the
    /// width, and the immediate rebuild updates the row layout in the same frame.
    /// </summary>
    public void UpdateVisual()
    {
        bool showButtonLegend = false;

        if (data.keyList.Count == 1)
        {
            InputKeyType keyType = data.keyList[0];
            switch (keyType)
            {
                case InputKeyType.Interact:
                case InputKeyType.Cancel:
                case InputKeyType.Special:
                    switch (keyType)
                    {
                        case InputKeyType.Interact:
                            buttonLegend.Show(PlayerKeybinding.KeyBindingType.Interact);
                            break;
                        case InputKeyType.Cancel:
                            buttonLegend.Show(PlayerKeybinding.KeyBindingType.Cancel);
                            break;
                        case InputKeyType.Special:
                            buttonLegend.Show(PlayerKeybinding.KeyBindingType.Special);
                            break;
                    }
                    showButtonLegend = true;
                    break;
            }
        }
        if (!showButtonLegend)
        {
            string iconPath = "Minigame/MinigameButtonSequence/UI_Input";
            for (int i = 0; i < data.keyList.Count; i++)
            {
                iconPath += data.keyList[i].ToString();
            }
            if (hp > 1)
                iconPath += "Armor";
            icon.sprite = Resources.Load<Sprite>(iconPath);
            icon.SetNativeSize();
        }

        buttonLegend.gameObject.SetActive(showButtonLegend);
        icon.gameObject.SetActive(!showButtonLegend);

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }
}

/// <summary>
/// References the minigame drives: timer bar, bobbing cursor, fading input container and the parent
/// for step objects.
/// </summary>
public class MinigameButtonSequenceUI : MonoBehaviour
{
    public Image timerBar;
    public RectTransform cursor;
    public CanvasGroup inputUIContainer;
    public Transform iconContainer;

    /// <summary>
    /// Scales only x, so 1 is a full bar and smaller values shrink it toward its pivot.
    /// </summary>
    public void UpdateTimerBar(float scale)
    {
        timerBar.transform.localScale = new Vector3(scale, 1, 1);
    }

    /// <summary>
    /// Moves this object and every child to the UI layer.
    /// </summary>
    private void Awake()
    {
        Transform[] tfs = GetComponentsInChildren<Transform>();
        foreach (Transform tf in tfs)
            tf.gameObject.layer = LayerMask.NameToLayer(LayerName.UI.ToString());
    }

    /// <summary>
    /// Sets the icon container's width, then destroys the old steps; Destroy takes effect at the
    /// end of the frame, so they stay children until then.
    /// </summary>
    public void Reset()
    {
        RectTransform iconRect = iconContainer.GetComponent<RectTransform>();
        Vector2 size = iconRect.sizeDelta;
        size.x = 10000; 
        iconRect.sizeDelta = size;
        for (int i = 0; i < iconContainer.childCount; i++)
        {
            Destroy(iconContainer.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Stopping coroutines cancels any pending move, so only the last requested step receives the
    /// cursor.
    /// </summary>
    public void MoveCursor(MinigameButtonSequenceInputObject inputObject)
    {
        StopAllCoroutines();
        StartCoroutine(DelayedMoveCursor(inputObject));
    }

    /// <summary>
    /// The cursor is hidden until the end of the frame, so the step's position is read after that
    /// frame's layout; it then sits 35 units above the step and bobs 8 units up and back every 0.35
    /// s without end.
    /// </summary>
    IEnumerator DelayedMoveCursor(MinigameButtonSequenceInputObject inputObject)
    {
        cursor.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        cursor.gameObject.SetActive(true);
        Vector3 pos = inputObject.transform.localPosition;
        pos.y += 35;
        cursor.transform.localPosition = pos;
        // Kills the previous bob so tweens do not stack.
        cursor.DOKill();
        cursor.DOLocalMoveY(pos.y + 8, 0.35f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    public void ShakeInputUIContainer()
    {
        inputUIContainer.transform.DOShakePosition(0.5f, 7f, 70, 90f);
    }

    /// <summary>
    /// A fadeTimer of 0 sets alpha at once; otherwise any running fade is killed and a new one
    /// eases to 0 or 1.
    /// </summary>
    public void UpdateVisibilityInputUIContainer(bool visible, float fadeTimer = 0.1f)
    {
        inputUIContainer.DOKill();
        if (fadeTimer == 0)
            inputUIContainer.alpha = visible ? 1 : 0;
        else
            inputUIContainer.DOFade(visible ? 1 : 0, fadeTimer).SetEase(Ease.OutQuad);
    }
}

/// <summary>
/// Battle variant with extra bars whose fill amounts run from 0 to 1, tweened over 0.3 s for health
/// and 0.1 s for the super bar.
/// </summary>
public class MinigameButtonSequenceUI_BattlePNS : MinigameButtonSequenceUI
{
    public Image playerHpBar;
    public Image enemyHpBar;
    public Image superBar;
    public Image superText;

    public void UpdatePlayerHP(float scale)
    {
        playerHpBar.DOFillAmount(scale, 0.3f).SetEase(Ease.OutQuad);
    }

    public void UpdateEnemyHP(float scale)
    {
        enemyHpBar.DOFillAmount(scale, 0.3f).SetEase(Ease.OutQuad);
    }

    public void UpdateSuperBar(float scale)
    {
        superBar.DOFillAmount(scale, 0.1f).SetEase(Ease.OutQuad);
    }

    public void UpdateVisibilitySuperText(bool visible)
    {
        superText.gameObject.SetActive(visible);
    }
}

#endregion
