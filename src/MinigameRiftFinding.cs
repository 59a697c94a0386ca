/*
 * Runs a rift-hunting mode on top of a button-sequence minigame, adding its own state alongside
 * the base input state. In FindingRift the special input triggers a wand flash, and each rift
 * ticks its detection timer. A detected rift that the player stands in calls
 * TryToStartMinigameActivatingRift. That call pauses the hunt, lets Fungus react to a rift-found
 * message and, if nothing handles it, starts a timed input sequence. Each completed sequence
 * damages the rift, and after enough hits MinigameSuccess opens it, broadcasts an activation
 * message and stops the minigame once every rift found in the scene is activated. A timeout
 * deactivates an unopened rift and fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using TMPro;
using Fungus;
using DG.Tweening;

using com.alvaren.asftu;
using UnityEngine.Serialization;

public class MinigameRiftFinding : MinigameButtonSequence
{
    public enum StateRiftFinding
    {
        FindingRift,
        Pause,
        InputSequence
    }

    /// <summary>
    /// FindingRift lets the player move and use the wand, Pause waits while animations or Fungus
    /// blocks run, and InputSequence checks button input against a timer.
    /// </summary>
    StateRiftFinding state = StateRiftFinding.FindingRift;

    public SpriteRenderer light;
    public bool wandBroken;

    [SerializeField] protected string flowchartUseWandBlock;

    public MinigameRiftFinding_Rift[] rifts;
    MinigameRiftFinding_Rift currentTargetRift;

    [SerializeField]
    Animator animator;

    [SerializeField]
    Animator riftBreak;

    [SerializeField]
    SpriteRenderer fullScreenEffect;

    /// <summary>
    /// Set when the minigame starts; OnDisable reads it to decide whether hiding the camera effect
    /// uses a transition.
    /// </summary>
    bool hasActivated = false;

    [EventRef]
    [SerializeField] private string activateWandSFX;

    [EventRef]
    [SerializeField] private string riftFoundSFX;

    protected override void Init()
    {
        base.Init();

        riftBreak.gameObject.SetActive(false);
        fullScreenEffect.gameObject.SetActive(false);
        // Hides the input prompts at once, with no fade, until a sequence begins.
        ui.UpdateVisibilityInputUIContainer(false, 0f);
    }

    public void StartMinigame(bool transition)
    {
        AsftuMainCamera.Instance.riftDetectedCameraEffect.Show(transition);
        StartMinigame();
    }

    protected override void StartMinigameOverride()
    {
        // Collects the rift objects present in the scene at start; only these are ticked and
        // counted toward finishing.
        rifts = FindObjectsOfType<MinigameRiftFinding_Rift>();
        ChangeGameState(State.pauseInput);
        hasActivated = true;
    }

    protected override void UpdateDefault(float deltaTime)
    {
        switch (state)
        {
            case StateRiftFinding.FindingRift:
                foreach (MinigameRiftFinding_Rift rift in rifts)
                {
                    rift.UpdateRift(deltaTime);
                }

                if (PlayerController.Instance.isControllable)
                {
                    // Besides control, the wand needs the game unpaused and the player ready to
                    // interact.
                    if (!AsftuMainManager.NeedToPauseGame && PlayerController.Instance.isControllable && PlayerController.Instance.IsReadyToInteract &&  InputManager.Instance.CheckIfInputSpeciallWasPressed())
                    {
                        ActivateWand();
                    }
                }

                break;

            // The target rift is skipped in Pause and InputSequence, so its detection timer cannot
            // run out and deactivate it while it is being worked on.
            case StateRiftFinding.Pause:
                foreach (MinigameRiftFinding_Rift rift in rifts)
                {
                    if (rift != currentTargetRift)
                    {
                        rift.UpdateRift(deltaTime);
                    }
                }

                break;

            case StateRiftFinding.InputSequence:

                foreach (MinigameRiftFinding_Rift rift in rifts)
                {
                    if (rift != currentTargetRift)
                    {
                        rift.UpdateRift(deltaTime);
                    }
                }

                if (state == StateRiftFinding.InputSequence)
                {
                    timerInput -= deltaTime;

                    if (timerInput <= 0f)
                    {
                        // On timeout control returns to the player. An unopened rift is closed and
                        // the minigame fails, then the hunt resumes.
                        PlayerController.Instance.SetControllable(true, true);

                        if (!currentTargetRift.activatedVariable.RuntimeValue)
                        {
                            currentTargetRift.Deactivate();
                            MinigameFail();
                        }

                        ChangeGameState(State.pauseInput);
                        state = StateRiftFinding.FindingRift;
                    }
                    else
                    {
                        bool checkFail = false;

                        // Releasing any input the sequence requires to stay held fails the step.
                        foreach (InputKeyType inputType in inputNeedToStayPressedList)
                        {
                            if (!checkInputIsPressedDict[inputType]())
                            {
                                checkFail = true;
                            }
                        }

                        if (checkFail)
                        {
                            InputFalse();
                        }
                        else
                        {
                            if (CheckIfNeedToCheckInput())
                            {
                                if (CheckCurrentInput())
                                {
                                    // A step advances only once every input it requires has been
                                    // pressed. When the index passes the last step, the whole
                                    // sequence has succeeded.
                                    if (requiredInputDict.Count <= 0)
                                    {
                                        PressInput();

                                        if (currentSequenceIndex >= currentSequence.Count)
                                        {
                                            StartCoroutine(SequenceSuccess());
                                        }
                                    }
                                }
                                else
                                {
                                    InputFalse();
                                }
                            }
                        }
                    }

                    // The bar shows the remaining fraction, e.g. 1.5 s left of 3 s gives 0.5.
                    ui.UpdateTimerBar(timerInput / timerInputMax);
                }

                break;
        }
    }

    protected IEnumerator SequenceSuccess()
    {
        // Pause stops input checks and the timeout while the wand hit plays out.
        ChangeGameState(State.pauseInput);
        state = StateRiftFinding.Pause;

        //play hit animation
        if (!wandBroken)
        {
            PlayerController.Instance.SetAnimation(AnimationStateAtma.wandUse);
        }
        else
        {
            PlayerController.Instance.SetAnimation(AnimationStateAtma.wandBrokenUse);
        }
        // Waits for the wand animation before damaging the rift and showing the break effect.
        yield return new WaitForSeconds(1.375f);

        currentTargetRift.TakeDamage();

        Vector3 posRift = currentTargetRift.riftSpot.transform.position;
        // Shifts the break effect 0.01 toward negative z so it sits just in front of the rift
        // spot.
        posRift.z -= 0.01f;
        riftBreak.transform.position = posRift;
        riftBreak.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.125f);

        riftBreak.gameObject.SetActive(false);

        // Each sequence adds one level, so with levelMax 3 the player completes three sequences.
        // Below the maximum, a fresh random sequence starts immediately.
        if (currentTargetRift.level >= currentTargetRift.levelMax)
        {
            MinigameSuccess();
        }
        else
        {
            StartMinigameButtonSequence();
        }
    }

    protected override void MinigameSuccess()
    {
        ChangeGameState(MinigameButtonSequence.State.pauseInput);
        state = StateRiftFinding.Pause;

        StartCoroutine(MinigameSuccessCoroutine());
    }

    protected IEnumerator MinigameSuccessCoroutine()
    {
        PlayerController.Instance.SetAnimation(AnimationStateAtma.idle);
        // A white flash: the fader is set fully white, then faded to transparent over 0.15 s.
        AsftuMainCamera.Instance.dialogueFader.color = Color.white;
        yield return AsftuMainCamera.Instance.dialogueFader.DOFade(0f, 0.15f).WaitForCompletion();

        // Open sets the rift's activated variable, which the all-rifts check below reads.
        currentTargetRift.Open();
        yield return new WaitForSeconds(1f);

        PlayerController.Instance.SetControllable(true, true);
        state = StateRiftFinding.FindingRift;


        // The message carries the rift's instance ID, so Fungus blocks can react to one specific
        // rift.
        Flowchart.BroadcastFungusMessage(currentTargetRift.GetRiftActivatedFungusMessage());

        bool haveAllRiftOpen = true;

        foreach (MinigameRiftFinding_Rift rift in rifts)
        {
            if (!rift.activatedVariable.RuntimeValue)
            {
                haveAllRiftOpen = false;
                break;
            }
        }

        if (haveAllRiftOpen)
        {
            this.StopMinigame();
        }

    }

    /// <summary>
    /// Starts a two-step full-screen effect. RiftTriggerAnimationDone hides it and plays RiftEnter,
    /// and RiftEnterAnimationDone raises the Fungus event to enter the current target rift.
    /// </summary>
    public void PlayRiftTriggerAnimation()
    {
        AsftuMainCamera.Instance.riftDetectedCameraEffect.Hide(true);
         
        fullScreenEffect.gameObject.SetActive(true);
        Vector3 pos = AsftuMainCamera.Instance.transform.position;
        pos.z = -5f;
        fullScreenEffect.transform.position = pos;

        animator.Play("RiftTrigger");
    }

    public void RiftTriggerAnimationDone()
    {
        fullScreenEffect.gameObject.SetActive(false);
        PlayRiftEnterAnimation();
    }

    public void PlayRiftEnterAnimation()
    {
        fullScreenEffect.gameObject.SetActive(true);
        animator.Play("RiftEnter");
    }

    public void RiftEnterAnimationDone()
    {
        AsftuMainCamera.Instance.riftDetectedCameraEffect.Hide(true);
        FungusManager.Instance.EventDispatcher.Raise(new EnterDimensionalRift.EnterDimensionalRiftEvent(currentTargetRift));
    }

    public void TryToStartMinigameActivatingRift(MinigameRiftFinding_Rift targetRift)
    {
        //Start Fungus Rift Found Block
        currentTargetRift = targetRift;
        // Pause stops the wand and freezes this rift's timer while the rift-found message is
        // handled.
        state = StateRiftFinding.Pause;
       
        bool messageHandled = Flowchart.BroadcastFungusMessage(currentTargetRift.GetRiftFoundFungusMessage());
        // The sequence starts here only when no Fungus block handled the message.
        if (!messageHandled)
        {
            // PLAY FMOD SFX 
            AudioManager.Instance.PlaySFX(riftFoundSFX);
            StartMinigameActivatingRift(currentTargetRift);
        }
    }

    public void StartMinigameActivatingRift(MinigameRiftFinding_Rift targetRift)
    {
        
        currentTargetRift = targetRift;
        StartMinigameButtonSequence();
    }

    public void ActivateWand()
    {
        StartCoroutine(ActivateWandCoroutine());
    }

    IEnumerator ActivateWandCoroutine()
    {
        PlayerController.Instance.SetControllable(false, true);
        PlayerController.Instance.SetAnimation(AnimationStateAtma.wandDetect);

        // PLAY FMOD SFX
        AudioManager.Instance.PlaySFX(activateWandSFX);

        // After 0.3 s the light is placed 0.7 units up and 0.22 toward the player's facing side,
        // shown for 1.05 s, then hidden before control returns.
        yield return new WaitForSeconds(0.3f);

        Vector3 posWand = PlayerController.Instance.transform.position;
        posWand.y += 0.7f;
        posWand.x += PlayerController.Instance.CurrentDirection == PlayerController.Direction.Right ? 0.22f : -0.22f;

        light.transform.parent.position = posWand;

        light.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.05f);
        
        light.transform.parent.gameObject.SetActive(false);

        PlayerController.Instance.SetControllable(true, true);

        if (!string.IsNullOrEmpty(flowchartUseWandBlock))
        {
            flowchart.ExecuteBlock(flowchartUseWandBlock);
        }
    }

    public void StartMinigameButtonSequence()
    {
        PlayerController.Instance.SetControllable(false, true);

        state = StateRiftFinding.InputSequence;
        // Each sequence gets the full time and a new random order built from buttonSequence.
        timerInput = timerInputMax;
        ui.Reset();
        currentSequence = GenerateRandomSeq(buttonSequence);

        Vector3 posPlayer = PlayerController.Instance.transform.position;
        posPlayer.y += 0.7f;

        posPlayer = AsftuMainCamera.Instance.UICamera.WorldToScreenPoint(posPlayer);
        // Places the input prompts 0.7 units above the player, passing the point through the UI
        // camera's screen conversion.
        ui.inputUIContainer.transform.position = AsftuMainCamera.Instance.UICamera.ScreenToWorldPoint(posPlayer);
        ResetSequenceIndex();
        ChangeGameState(State.waitingForInput);
    }

    private void OnDisable()
    {
        // Passing hasActivated gives the camera effect a transition only if the minigame has
        // started since the last disable.
        AsftuMainCamera.Instance.riftDetectedCameraEffect.Hide(hasActivated);
        hasActivated = false;
    }
}
