/*
 * Runs a mashing minigame. Each confirm press adds one to a counter that drains at decreaseSpeed
 * per second, and the counter is shown as a bar fill. At targetPress it runs blockSuccess and
 * stops. Starting also takes control from the player and bobs the input cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Fungus;
using com.alvaren.asftu;

public class MinigameButtonMashing : Minigame
{
    [SerializeField] protected RectTransform uiInputCursor;
    [SerializeField] protected Image bar;

    [SerializeField] protected int targetPress;
    protected float counter;

    [SerializeField] float decreaseSpeed = 0.2f;

    [SerializeField] protected Flowchart flowchart;
    [SerializeField] public string blockSuccess;

    string sfxButton = "event:/SFX/Generic/SFX_FightCommand_Correct";

    void Start()
    {

    }

    protected override void StartMinigameOverride()
    {
        PlayerController.Instance.SetControllable(false, true);

        counter = 0;
        UpdateBar();

        base.StartMinigameOverride();

        Vector2 pos = uiInputCursor.anchoredPosition;
        pos.y = 10;
        uiInputCursor.anchoredPosition = pos;

        uiInputCursor.DOKill();
        // DOKill clears any earlier tween before starting a new one. The cursor then moves between
        // y 10 and 18 every 0.15 seconds, looping forever.
        uiInputCursor.DOAnchorPosY(18, 0.15f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    protected override void StopMinigameOverride()
    {
        // Stopping hides the object.
        gameObject.SetActive(false);
    }

    protected override void UpdateDefault(float deltaTime)
    {
        // The counter never drops below zero. With decreaseSpeed 0.2, it loses 0.2 per second.
        counter = Mathf.Max(0, counter - deltaTime * decreaseSpeed);

        if (InputManager.Instance.CheckIfInputConfirmWasPressed())
        {
            //SFX
            AudioManager.Instance.PlaySFX(sfxButton, 0);

            counter += 1;

            if (counter >= targetPress)
            {
                // Clamped so the bar reads exactly full on success.
                counter = targetPress;
                flowchart.ExecuteBlock(blockSuccess);

                StopMinigame();
            }
        }

        UpdateBar();
    }

    void UpdateBar()
    {
        // Example: a counter of 3 with a target of 10 fills 30 percent of the bar.
        bar.fillAmount = counter / targetPress;
    }

    public void SetTargetPress(int val)
    {
        targetPress = val;
    }
}
