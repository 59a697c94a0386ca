/*
 * A singleton on-screen digit lock. Show sizes the digit row to the password's length, may
 * pre-fill it from an integer variable, then positions and animates the panel and sets the
 * secondary time-scale multiplier to zero. While the box is open, Update moves a selection arrow
 * across the digits and rolls each digit from 0 to 9, both with wraparound. Confirm writes the
 * entered number to the variable and starts the correct or wrong block. Cancel, when allowed,
 * starts the optional cancel block and gives control back to the player. Hide clears all
 * per-session state and sets the multiplier back to one.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PasswordDialogBox : MonoBehaviour
{
    [SerializeField] private RectTransform panel;
    [SerializeField] private TextMeshProUGUI[] digitTexts;
    /// <summary>
    /// One entry per password digit, each from 0 to 9. Show recreates it every time, and its
    /// indices line up with digitTexts.
    /// </summary>
    private List<int> digits;
    /// <summary>
    /// The index of the digit the arrow points at; Show resets it to 0.
    /// </summary>
    private int indexSelected;

    [SerializeField] private Transform arrowSelect;

    public float delayAnimateIn = 0.5f;
    
    /// <summary>
    /// True from the start of the opening animation until it finishes; Update ignores input during
    /// that time.
    /// </summary>
    private bool inTransition;
	
    /// <summary>
    /// The expected answer as a decimal string, compared with the joined digits on confirm; Hide
    /// clears it to empty.
    /// </summary>
    protected string password;
    protected Fungus.IntegerVariable targetVariable;
    protected Fungus.Block targetBlockCorrect;
    protected Fungus.Block targetBlockWrong;
    protected Fungus.Block targetBlockCancel;
    /// <summary>
    /// When false, the cancel input is ignored and the player can only confirm.
    /// </summary>
    private bool canBeClosed;

    private static PasswordDialogBox instance;
    public static PasswordDialogBox Instance
    {
        get
        {
            return instance;
        }
    }
    
    public void Awake()
    {
        // The first instance becomes the shared one and hides itself at startup. Any later copy
        // destroys its own GameObject, so only one box exists.
        if (instance == null)
            instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        Hide();
    }
    
    public void Show(int password, Fungus.IntegerVariable variable, Fungus.Block targetBlockCorrect, Fungus.Block targetBlockWrong, Vector2 position, bool worldPosition, bool canBeClosed = true, Fungus.Block targetBlockCancel = null)
    {
        // A box already on screen ignores further Show calls, so the first caller's password and
        // blocks stay in place.
        if (gameObject.activeInHierarchy)
            return;
        
        // When worldPosition is false, position is an offset from the main camera's x and y. For
        // example, an offset of (0, 2) with the camera at (10, 5) places the box at (10, 7).
        if (!worldPosition)
        {
            position = new Vector2(AsftuMainCamera.Instance.transform.position.x, AsftuMainCamera.Instance.transform.position.y) + position;
        }

        this.password = password.ToString();
        // The digit count matches the password's decimal length; for example, 4071 gives four
        // digits, all starting at zero. digitTexts needs at least that many entries.
        digits = new List<int>(new int[this.password.Length]);
        
        // Shows one text per digit and hides the rest.
        for (int i = 0; i < digits.Count; i++)
        {
            digitTexts[i].gameObject.SetActive(true);
        }
        for (int i = digits.Count; i < digitTexts.Length; i++)
        {
            digitTexts[i].gameObject.SetActive(false);
        }

        targetVariable = variable;
        if (targetVariable != null)
        {
            // Pre-fills the digits from the variable's current value, right-aligned so that leading
            // zeros stay zero. The value must not have more digits than the password, and a
            // negative sign fails to parse.
            var str = targetVariable.Value.ToString();

            // For example, a value of 42 with a four-digit password fills the digits as 0, 0, 4,
            // 2.
            for (int i = 0; i < str.Length; i++)
            {
                digits[digits.Count - str.Length + i] = int.Parse(str[i].ToString());
            }
        }

        RefreshDigit();

        this.targetBlockCorrect = targetBlockCorrect;
        this.targetBlockWrong = targetBlockWrong;
        this.targetBlockCancel = targetBlockCancel;
        indexSelected = 0;
        this.canBeClosed = canBeClosed;
        
        transform.position = position;
        
        gameObject.SetActive(true);
        // The object becomes active, but the panel stays hidden until AnimateInCoroutine reveals
        // it after delayAnimateIn.
        panel.gameObject.SetActive(false);
        
        StartCoroutine(AnimateInCoroutine());

        // The multiplier stays at 0 while the box is open; Hide sets it back to 1.
        TimeManager.Instance.SetSecondaryTimeScaleMultiplier(0f);
    }

    public IEnumerator AnimateInCoroutine()
    {
        inTransition = true;
        
        // Stops any scale tween still running on the panel before a new one starts.
        panel.DOKill();
        
        // The realtime wait, and SetUpdate(true) below, keep the opening animation running
        // regardless of Unity's time scale.
        yield return new WaitForSecondsRealtime(delayAnimateIn);
        
        panel.gameObject.SetActive(true);
        
        // The digits and the arrow are refreshed after the panel becomes active, so the layout
        // rebuild sees the shown texts.
        RefreshDigit();
        UpdateArrowSelectPosition();
        
        // The panel grows from zero to full size in 0.25 seconds with an overshooting OutBack
        // ease. The coroutine waits for this tween before allowing input again.
        panel.localScale = Vector3.zero;
        yield return panel.DOScale(Vector3.one, 0.25f)
            .SetEase(Ease.OutBack)
            .SetUpdate(true)
            .WaitForCompletion();
        
        inTransition = false;
    }

    public void Update() {

        // No input is handled while a scene is loading, while the game needs to pause, or while
        // the panel is still animating in.
        if (com.alvaren.asftu.SceneLoad.Instance.IsLoading || AsftuMainManager.NeedToPauseGame || inTransition)
            return;
        
        // Left and right move the selection with wraparound; for example, left from index 0 with
        // four digits goes to index 3.
        if (InputManager.Instance.CheckIfInputLeftWasPressed())
        {
            if (indexSelected > 0)
            {
                indexSelected--;
            }
            else
            {
                indexSelected = digits.Count - 1;
            }
            
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Scroll", 0);
            UpdateArrowSelectPosition();
        }
        else if (InputManager.Instance.CheckIfInputRightWasPressed())
        {
            if (indexSelected < digits.Count - 1)
            {
                indexSelected++;
            }
            else
            {
                indexSelected = 0;
            }
            
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Scroll", 0);
            UpdateArrowSelectPosition();
        }
        else if (InputManager.Instance.CheckIfInputDownWasPressed())
        {
            // Down lowers the selected digit, wrapping from 0 to 9; up does the reverse, wrapping
            // from 9 to 0.
            int cur = digits[indexSelected];
            if (cur > 0)
            {
                cur--;
            }
            else
            {
                cur = 9;
            }

            digits[indexSelected] = cur;
            
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Scroll", 0);
            RefreshDigit();
            
        }
        else if (InputManager.Instance.CheckIfInputUpWasPressed())
        {
            int cur = digits[indexSelected];
            if (cur < 9)
            {
                cur++;
            }
            else
            {
                cur = 0;
            }

            digits[indexSelected] = cur;

            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Interact_Scroll", 0);
            RefreshDigit();
        }
        else if (InputManager.Instance.CheckIfInputConfirmWasPressed())
        {
            // Joins the digits in order; for example, 0, 0, 4, 2 gives "0042".
            string res = "";
            foreach (var digit in digits)
            {
                res += digit.ToString();
            }

            if (targetVariable != null)
            {
                int val;
                // TryParse turns "0042" into 42. If parsing fails, val is left at 0 and 0 is
                // stored.
                int.TryParse(res, out val);
                targetVariable.Value = val;
            }
            
            Fungus.Block targetBlock;
            // Both strings have the password's length, so they are equal only when every digit
            // matches.
            if (res == password)
            {
                targetBlock = targetBlockCorrect;
            }
            else
            {
                targetBlock = targetBlockWrong;
            }

            // The chosen block is kept in a local because Hide sets the block fields to null. Its
            // coroutine runs on the flowchart because Hide deactivates this GameObject, and an
            // inactive object can't run coroutines.
            var flowchart = targetBlock.GetFlowchart();
            
            Hide();
            
            flowchart.StartCoroutine(CallBlock(targetBlock));
        }
        
        else if (InputManager.Instance.CheckIfInputCancelWasPressed() && canBeClosed)
        {
            // The cancel block, if one is given, starts on its own flowchart before Hide
            // deactivates this object. Afterwards the player is made controllable again.
            if (targetBlockCancel != null)
            {
                targetBlockCancel.GetFlowchart().StartCoroutine(CallBlock(targetBlockCancel));
            }
            Hide();
            
            com.alvaren.asftu.PlayerController.Instance.SetControllable(true, true);
            
        }
    }
    
    protected IEnumerator CallBlock(Fungus.Block block)
    {
        // Waits until the end of the current frame, so the block starts after this frame's input
        // handling has finished and the box is already hidden.
        yield return new WaitForEndOfFrame();

        block.StartExecution();
    }

    private void RefreshDigit()
    {
        // Writes each digit into its matching text; texts beyond the digit count stay hidden.
        for (int i = 0; i < digits.Count; i++)
        {
            digitTexts[i].text = digits[i].ToString();
        }
    }

    private void UpdateArrowSelectPosition()
    {
        // Rebuilds the panel layout first, so the selected text's position is up to date before
        // the arrow copies it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(panel.GetComponent<RectTransform>());
        
        arrowSelect.transform.position = digitTexts[indexSelected].transform.position;
    }

    public void Hide()
    {
        // Resets all per-session state. Awake also calls this at startup, so the multiplier is set
        // to 1 then as well.
        password = "";
        targetVariable = null;
        targetBlockCorrect = null;
        targetBlockWrong = null;
        targetBlockCancel = null;
        gameObject.SetActive(false);
        
        TimeManager.Instance.SetSecondaryTimeScaleMultiplier(1f);
    }
}
