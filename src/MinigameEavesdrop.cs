/*
 * Runs an eavesdropping minigame with two states. In Eavesdrop, holding the interaction input
 * raises a 0 to 1 sense value and lets the dialog writer run only once it reaches 1. Releasing
 * lowers the value and pauses the writer. SetToPretend switches to a state where the input must
 * stay released for a set time before a named flowchart block runs. The sense value sets the
 * dialog box alpha every frame.
 */
using com.alvaren.asftu;
using UnityEngine;
using Fungus;

public class MinigameEavesdrop : Minigame
{
    public enum State { Eavesdrop, Pretend, }
    private State state = State.Eavesdrop;

    private float speed = 3f;
    public Flowchart flowchart;
    public DialogBox dialogBox;
    public Animator atmaAnimator;
    private float eavesdropSense = 0f;

    private float pretendTimerTarget;
    private float currentPretendTimer = 0f;
    private string nextBlock;

    public void SetToPretend(float timer, string nextBlock)
    {
        pretendTimerTarget = timer;
        currentPretendTimer = 0f;
        this.nextBlock = nextBlock;
        state = State.Pretend;
    }

    protected override void StartMinigameOverride()
    {
        state = State.Eavesdrop;
        atmaAnimator.Play("eat");
        base.StartMinigameOverride();
    }

    protected override void UpdateDefault(float deltaTime)
    {
        if (state == State.Eavesdrop)
        {
            if (InputManager.Instance.CheckIfInputInteractionIsPressed())
            {
                atmaAnimator.Play("eavesdrop");
                // At speed 3, holding from 0 reaches 1 in about a third of a second. The clamp
                // makes the exact equality check below reachable.
                eavesdropSense = Mathf.Min(eavesdropSense + deltaTime * speed, 1f);
                if (eavesdropSense == 1f)
                    Writer.Paused = false;
            }
            else
            {
                atmaAnimator.Play("eat");
                eavesdropSense = Mathf.Max(eavesdropSense - deltaTime * speed, 0f);
                Writer.Paused = true;
            }
        }
        else 
        {
            if (InputManager.Instance.CheckIfInputInteractionIsPressed())
            {
                // Pressing during Pretend restarts the wait, so the input must stay released for
                // the whole target time.
                currentPretendTimer = 0f;
                 atmaAnimator.Play("eavesdrop");
            }
            else
            {
                atmaAnimator.Play("eat");
                currentPretendTimer += deltaTime;
                if (currentPretendTimer >= pretendTimerTarget)
                {
                    // Zeroing the sense value makes the dialog box fully transparent from this
                    // frame on.
                    eavesdropSense = 0f;
                    flowchart.ExecuteBlock(nextBlock);
                }
            }
        }
        
        dialogBox.SetAlpha(eavesdropSense);
    }

    protected override void StopMinigameOverride()
    {
        // The writer is unpaused so dialog does not stay frozen if the minigame stops while the
        // input is released.
        Writer.Paused = false;
        base.StopMinigameOverride();
    }
}
