/*
 * Shared base for the throwing minigames, stepping from preparing to aiming, charging power and
 * throwing. UpdateDefault polls input. A confirm press freezes the swinging arrow and starts the
 * looping power bar. Releasing the button freezes the bar and runs StartThrowCoroutine, which ends
 * by starting the subclass's ThrowCoroutine. Subclasses read the frozen bar through CalculateSpeed
 * and the arrow's rotation to fly their object, and call PrepareNewRound to retry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.alvaren.asftu;
using DG.Tweening;
using Fungus;

public class MinigameThrow : Minigame
{
    public string[] animationPreparingThrowArr;
    protected Animator atmaAnimator;
    public GameObject exclamationIcon;
    public Transform arrowDirection;
    public AnimationCurve arrowDirectionAnimationCurve;

    public Flowchart flowchart;
    public string blockWinName;

    [SerializeField]
    private AnimationCurve powerCurve;
    [SerializeField]
    private Canvas powerUI;
    [SerializeField]
    protected Image powerBar;
    [SerializeField]
    private RectTransform powerCursor;

    public float angleThrowStart;
    public float angleThrowEnd;

    private FMOD.Studio.EventInstance sfxBar;

    /// <summary>
    /// Time for one fill from 0 to 1; with the yoyo loop, a full up-and-down cycle takes 1.5 s.
    /// </summary>
    private const float POWER_TIMER_MAX = 0.75f;
    protected const float POWER_MULTIPLIER = 3.9f;

    /// <summary>
    /// MinigameFetchDog ends the stick's flight once its local y reaches this value.
    /// </summary>
    [SerializeField] protected float ro;

    protected enum State
    {
        Preparing,
        WaitingForInputDirection,
        WaitingForInputPower,
        Throw,
        Fail
    }
    protected State state;

    protected override void StartMinigameOverride()
    {
        atmaAnimator = PlayerController.Instance.GetComponent<Animator>();

        // Cached before the first round because every coroutine here plays animations on it.
        PrepareNewRound();
    }

    /// <summary>
    /// Hides the arrow, power UI and icon, then enters Preparing; the coroutine moves on to aiming.
    /// </summary>
    protected void PrepareNewRound()
    {
        arrowDirection.gameObject.SetActive(false);
        SetPowerUIVisibility(false);
        exclamationIcon.gameObject.SetActive(false);

        // Shake loops forever on the icon; the icon is hidden here and by StartThrowCoroutine, and
        // DOKill first avoids stacking shakes across rounds.
        exclamationIcon.transform.DOKill();
        exclamationIcon.transform.DOShakePosition(0.2f, 0.05f, 30, 90f, false, true).SetEase(Ease.Linear).SetLoops(-1);
        state = State.Preparing;

        StartCoroutine(PrepareNewRoundCoroutine());
    }
    private IEnumerator PrepareNewRoundCoroutine()
    {
        // With takeThrowingObjectFromGround set, the pick-up animation plays and aiming starts 1 s
        // later; otherwise aiming begins in the same frame.
        if (takeThrowingObjectFromGround)
        {
            atmaAnimator.Play("groundTake");
            yield return new WaitForSeconds(1f);
        }

        atmaAnimator.Play("throwPreparation1");
        state = State.WaitingForInputDirection;
        arrowDirection.gameObject.SetActive(true);
        arrowDirection.transform.eulerAngles = new Vector3(0f, 0f, angleThrowStart);
        arrowDirection.DOKill();
        // The arrow swings from angleThrowStart to angleThrowEnd and back, 2 s each way, forever,
        // shaped by the curve. DOKill first drops any swing left from an earlier round.
        arrowDirection.DORotate(new Vector3(0f, 0f, angleThrowEnd), 2f).SetEase(arrowDirectionAnimationCurve).SetLoops(-1, LoopType.Yoyo);
        
    }

    protected override void UpdateDefault(float deltaTime)
    {
        if (state == State.WaitingForInputDirection)
        {
            if (InputManager.Instance.CheckIfInputConfirmWasPressed())
            {
                // Killing the rotation freezes the chosen angle that ThrowCoroutine reads later.
                arrowDirection.DOKill();
                state = State.WaitingForInputPower;
                sfxBar = AudioManager.Instance.PlaySFX("event:/SFX/Ch1/SFX_Minigame_Bar");
                SetPowerUIVisibility(true);
                powerBar.DOKill();
                powerBar.fillAmount = 0f;
                // Fill restarts at 0 and swings between 0 and 1, 0.75 s each way.
                powerBar.DOFillAmount(1f, POWER_TIMER_MAX).SetEase(powerCurve).SetLoops(-1, LoopType.Yoyo);
                
            }
        }
        else if (state == State.WaitingForInputPower)
        {
            Vector2 anchoredPos = powerCursor.anchoredPosition;
            // The cursor rises with the fill; for example, a bar 200 high at fill 0.4 puts it at y
            // 80. The same fill drives the bar sound's BarProgress parameter.
            anchoredPos.y = powerBar.GetComponent<RectTransform>().sizeDelta.y * powerBar.fillAmount;
            
            sfxBar.setParameterByName("BarProgress", powerBar.fillAmount);
            
            powerCursor.anchoredPosition = anchoredPos;

            // The throw starts on release. StartThrowCoroutine sets state to Throw before its
            // first yield, so it is started only once.
            if (!InputManager.Instance.CheckIfInputConfirmIsPressed())
            {
                StartCoroutine(StartThrowCoroutine());
            }
        }
    }

    protected IEnumerator StartThrowCoroutine()
    {
        sfxBar.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_FightCommand_Correct");
        state = State.Throw;
        // Killing the fill tween freezes fillAmount, the value CalculateSpeed uses.
        powerBar.DOKill();
        Vector3 finalScale = powerBar.transform.parent.localScale;
        finalScale *= 1.25f;
        // The pulse to 1.25x scale and back takes 0.4 s, then 0.25 s more passes before the UI
        // hides and the subclass throw starts.
        yield return powerBar.transform.parent.DOScale(finalScale, 0.2f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).WaitForCompletion();

        yield return new WaitForSeconds(0.25f);
        SetPowerUIVisibility(false);
        exclamationIcon.gameObject.SetActive(false);
        arrowDirection.gameObject.SetActive(false);
        
        AudioManager.Instance.PlaySFX(sfxThrowing);
        StartCoroutine(ThrowCoroutine());
    }

    private string sfxThrowing = "event:/SFX/Ch1/SFX_Throwing";

    /// <summary>
    /// Each throwing minigame overrides this; the base version only waits one frame.
    /// </summary>
    protected virtual IEnumerator ThrowCoroutine()
    {
        yield return null;
    }

    private void SetPowerUIVisibility(bool visible)
    {
        powerUI.gameObject.SetActive(visible);
        if (visible)
        {
            // The power UI sits 0.55 units from the player on the side opposite its facing: left
            // of it when facing right.
            float paddingX = 0.55f;
            if(PlayerController.Instance.CurrentDirection == PlayerController.Direction.Right)
            {
                paddingX *= -1f;
            }
            Vector3 uiPos = powerUI.transform.position;
            uiPos.x = PlayerController.Instance.transform.position.x + paddingX;
            powerUI.transform.position = uiPos;
        }
    }

    public bool takeThrowingObjectFromGround = true;
    public void SetTakeThrowingObjectFromGround(bool value)
    {
        takeThrowingObjectFromGround = value;
    }

    /// <summary>
    /// Maps fill 0 to 1 onto speed 0.2 to 4.1 units/s; for example, fill 1 gives 0.2 + 3.9 = 4.1.
    /// </summary>
    protected float CalculateSpeed()
    {
        return (0.2f + powerBar.fillAmount * POWER_MULTIPLIER);
    }
}
