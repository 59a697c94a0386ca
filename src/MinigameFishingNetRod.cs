/*
 * Timing minigame where a cursor sweeps back and forth across a bar, and the player must press
 * confirm while it is inside a centred safe area. StartNewRound reads the round from a flowchart
 * integer and sizes the safe area as that round's fraction of the bar width. It then restarts an
 * endless back-and-forth tween of the cursor. On confirm, LateUpdate stops the tween, compares the
 * cursor x with the safe range and runs the success or fail block.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using com.alvaren.asftu;

public class MinigameFishingNetRod : Minigame
{
    public Image safeArea;
    public float[] safeAreaPercentages;
    private float safeAreaPercentage = 0.3f;
    protected float safeAreaStart;
    protected float safeAreaEnd;
    public Image cursor;
    public Image mainBar;
    public AnimationCurve speedCurve;
    public string currentRoundVariableName;
    public Flowchart flowchart;
    public string blockSuccess;
    public string blockFail;

    public enum State { WaitingForInput, }
    private State state = State.WaitingForInput;

    public void Reset()
    {

    }

    public void StartNewRound()
    {
        // The flowchart integer is used directly as an index, so it must lie within
        // safeAreaPercentages.
        safeAreaPercentage = safeAreaPercentages[flowchart.GetIntegerVariable(currentRoundVariableName)];
        state = State.WaitingForInput;
        var safeAreaSize = safeArea.rectTransform.sizeDelta;
        safeAreaSize.x = mainBar.rectTransform.sizeDelta.x * safeAreaPercentage;
        safeArea.rectTransform.sizeDelta = safeAreaSize;

        cursor.rectTransform.DOKill();
        cursor.rectTransform.anchoredPosition = Vector2.zero;

        // Each pass between 0 and the bar width takes one second, shaped by speedCurve. A loop
        // count of -1 repeats it forever.
        cursor.rectTransform.DOAnchorPosX(mainBar.rectTransform.sizeDelta.x, 1f)
                            .SetEase(speedCurve)
                            .SetLoops(-1, LoopType.Yoyo);
    }

    protected override void StartMinigameOverride()
    {
        StartNewRound();
    }

    private void LateUpdate()
    {
        if (InputManager.Instance.CheckIfInputConfirmWasPressed())
        {
            float currentPositionX = cursor.rectTransform.anchoredPosition.x;
            float mainWidth = mainBar.rectTransform.sizeDelta.x;
            float safeWidth = safeArea.rectTransform.sizeDelta.x;
            // The safe range is taken as centred on the bar. With a bar of 400 and a safe width of
            // 120 (0.3), the range is 140 to 260.
            float safeStart = (mainWidth - safeWidth) / 2;
            float safeEnd = safeStart + safeWidth;

            cursor.rectTransform.DOKill();
            if (currentPositionX >= safeStart && currentPositionX <= safeEnd)
            {
                Success();
            }
            else
            {
                Fail();
            }
        }
    }

    private void Success()
    {
        flowchart.ExecuteBlock(blockSuccess);
        this.StopMinigame();
    }

    private void Fail()
    {
        this.StopMinigame();
        flowchart.ExecuteBlock(blockFail);
    }

    protected override void StopMinigameOverride()
    {
        base.StopMinigameOverride();
        // Deactivating the object also stops LateUpdate, so confirm presses are ignored until the
        // object is active again.
        gameObject.SetActive(false);
    }

    public void ChangeAnimation(string animation)
    {
        PlayerController.Instance.SetAnimation(animation);
    }
}
