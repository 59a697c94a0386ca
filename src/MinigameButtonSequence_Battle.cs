/*
 * Runs a turn-based battle on top of the button-sequence minigame. The player enters a generated
 * input sequence against a countdown, and the success flags that sets decide which Fungus
 * flowchart blocks run when the attack and defense animations reach their hit frames. Rounds begin
 * through StartRound or AdvanceRound. When player defense is enabled, each advanced round first
 * pauses input and hands control to the timing bar, which reports back through DefenseSuccess.
 * Player HP is mirrored into a flowchart variable and drives the damage border and grayscale
 * overlay, while the Arcade region lets flowchart commands tune difficulty, swap blocks and the
 * enemy, and keep player HP between runs.
 */
using com.alvaren.asftu;
using Fungus;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MinigameButtonSequence_Battle : MinigameButtonSequence
{
    public MinigameTimingBarBattle MinigameTimingBar { get { return minigameTimingBar; } }
    protected int round;
    public float playerHPMax = 100;
    protected float playerHP;
    public float enemyHPMax = 100;
    protected float enemyHP;
    public Image damageBorder;
    public GrayscaleTransparentController grayscaleOverlay;
    [SerializeField]
    protected bool updateGrayscaleOverlay = true;
    [SerializeField]
    protected bool enablePlayerDefense = true;

    [SerializeField]
    protected string flowchartEnemyAttackBlock;
    [SerializeField]
    protected string flowchartPlayerAttackBlock;

    [SerializeField]
    protected string flowchartRoundVariable;
    [SerializeField]
    protected string flowchartPlayerHPVariable;

    [SerializeField]
    protected MinigameTimingBarBattle minigameTimingBar;
    [SerializeField]
    protected string flowchartPlayerAttackDoDamageBlock;
    [SerializeField]
    protected string flowchartPlayerDefenseBlock;
    [SerializeField]
    protected string flowchartEnemyAttackDoDamageBlock;
    [SerializeField]
    protected string flowchartEnemyDefenseBlock;

    [SerializeField]
    protected Animator enemy;

    /// <summary>
    /// These flags are read by PlayerDoDamage and EnemyDoDamage. The attack flag is set when the
    /// sequence finishes or times out, and the defense flag is cleared by DoEnemyAttack and set by
    /// DefenseSuccess or ChangeDefenseResult.
    /// </summary>
    protected bool playerAttackIsSuccess;
    protected bool playerDefenseIsSuccess;

    protected override void StartMinigameOverride()
    {
        this.gameObject.SetActive(true);
        this.grayscaleOverlay.transform.parent.gameObject.SetActive(true);

        base.StartMinigameOverride();

        PlayerController.Instance.SetControllable(false);
        PlayerController.Instance.SetActive(false);
        enemy.SetBool(ANIMATION_PARAMETER_ISCRITICAL, false);

        PlayerController.Instance.Anim.SetBool(ANIMATION_PARAMETER_ISCRITICAL, false);
        enemy.SetBool(ANIMATION_PARAMETER_ISCRITICAL, false);
        round = 0;

        // Player HP is refilled unless arcade mode is on and a run has already started, so arcade
        // fights carry HP forward; enemy HP is always refilled.
        if (!arcadeMode || !arcadeStarted)
            SetPlayerHP(playerHPMax);

        enemyHP = enemyHPMax;
        timerInput = 0;
        ui.UpdateVisibilityInputUIContainer(false);
        // Input stays paused until StartRound or AdvanceRound opens it, and arcadeStarted is set
        // last so only the first start of a run refills HP.
        ChangeGameState(State.pauseInput);
        arcadeStarted = true;
    }

    /// <summary>
    /// Builds a fresh sequence and puts the cursor on its first input through ResetSequenceIndex.
    /// It then refills the countdown, opens input and publishes the round number to the flowchart.
    /// </summary>
    public virtual void StartRound()
    {
        ui.Reset();

        GenerateNextSequences();
        ResetSequenceIndex();

        ResetTimer();
        ChangeGameState(State.waitingForInput);

        flowchart.SetIntegerVariable(flowchartRoundVariable, round);
    }


    public virtual void AdvanceRound()
    {
        round++;

        StartRound();

        // StartRound runs first so the new sequence exists; the timing bar then takes over with
        // input paused until something such as EnemyAttackAnimationDone reopens it.
        if (enablePlayerDefense)//kalo ga butuh defend skip ajaa sih beb
        {
            ChangeGameState(State.pauseInput);
            minigameTimingBar.StartMinigame();
        }
    }

    /// <summary>
    /// Only acts while waiting for input. Each frame the countdown drops and the bar shows its
    /// ratio; for example, 2 s left of a 5 s limit fills 0.4.
    /// </summary>
    protected override void UpdateDefault(float deltaTime)
    {
        if (gameState == State.waitingForInput)
        {
            timerInput -= deltaTime;

            ui.UpdateTimerBar(timerInput / timerInputMax);

            if (timerInput <= 0)//player gk ngepress udah abis waktunya
            {
                // Timing out still runs the player-attack block, and because this flag is false,
                // PlayerDoDamage later picks the enemy-defense block.
                playerAttackIsSuccess = false;

                ResetTimer();
                ExecuteFlowchartBlock(flowchartPlayerAttackBlock);
                ChangeGameState(State.pauseInput);
            }
            else
            {
                // Any input that must stay held and is no longer down fails the step at once.
                bool heldInputReleased = false;
                foreach (var input in inputNeedToStayPressedList)
                {
                    if (!checkInputIsPressedDict[input]())
                        heldInputReleased = true;
                }

                if (heldInputReleased)
                    InputFalse();
                else
                {
                    if (CheckIfNeedToCheckInput())
                    {
                        if (CheckCurrentInput())
                        {
                            // A correct press only advances once no required held inputs remain; a
                            // wrong press fails the step below.
                            if (requiredInputDict.Count <= 0)//kalo gk ada input yg harus dihold
                            {
                                PressInput();

                                // An index at the sequence length means every input was entered;
                                // for example, index 3 on a three-input sequence.
                                if (currentSequenceIndex >= currentSequence.Count)//kalo player dah milih sequence terakhir
                                {
                                    playerAttackIsSuccess = true;
                                    ExecuteFlowchartBlock(flowchartPlayerAttackBlock);
                                    ChangeGameState(State.pauseInput);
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

            // This is a separate grace timer, and the pending step fails through InputFalse when
            // it crosses zero.
            if (waitingForInputTimer > 0)
            {
                waitingForInputTimer -= deltaTime;

                if (waitingForInputTimer <= 0)
                {
                    InputFalse();
                }
            }
        }
    }

    /// <summary>
    /// Called from the player's attack animation. A successful sequence runs the damage block and a
    /// failed one runs the enemy's defend block; either way both animators freeze for 0.3 s.
    /// </summary>
    public void PlayerDoDamage()
    {
        if (playerAttackIsSuccess)
        {
            flowchart.ExecuteBlock(flowchartPlayerAttackDoDamageBlock);
        }
        else
        {
            flowchart.ExecuteBlock(flowchartEnemyDefenseBlock);
        }
        HitStop(0.3f);
    }

    /// <summary>
    /// This mirrors PlayerDoDamage: a successful defense runs the player-defense block and a failed
    /// one runs the enemy damage block.
    /// </summary>
    public void EnemyDoDamage()
    {
        if (playerDefenseIsSuccess)
        {
            flowchart.ExecuteBlock(flowchartPlayerDefenseBlock);
        }
        else
        {
            flowchart.ExecuteBlock(flowchartEnemyAttackDoDamageBlock);
        }
        HitStop(0.3f);
    }

    public void HitStop(float duration)
    {
        StartCoroutine(HitStopCoroutine(duration));
    }

    /// <summary>
    /// Freezes both animators for the given scaled-time seconds, then sets their speed to 1 rather
    /// than back to the previous value.
    /// </summary>
    protected virtual IEnumerator HitStopCoroutine(float duration)
    {
        PlayerController.Instance.Anim.speed = 0f;
        enemy.speed = 0f;
        yield return new WaitForSeconds(duration);
        PlayerController.Instance.Anim.speed = 1f;
        enemy.speed = 1f;
    }

    /// <summary>
    /// The defense flag is cleared before the attack block runs, so an attack that never passes
    /// through the timing bar resolves as a hit on the player.
    /// </summary>
    public void DoEnemyAttack()
    {
        playerDefenseIsSuccess = false;
        ExecuteFlowchartBlock(flowchartEnemyAttackBlock);
    }

    /// <summary>
    /// Reopens input without refilling the countdown.
    /// </summary>
    public virtual void EnemyAttackAnimationDone()
    {
        ChangeGameState(State.waitingForInput);
    }

    /// <summary>
    /// Player HP is not clamped. After each hit the sequence restarts from its first input, and in
    /// arcade mode the bar is redrawn.
    /// </summary>
    public virtual void DamagePlayer(float damage)
    {
        SetPlayerHP(playerHP - damage);

        ResetSequenceIndex();

        if (arcadeMode)
        {
            UpdatePlayerHPBar();
        }
    }

    public virtual void DamageEnemy(float damage)
    {
        enemyHP -= damage;

        // At 1 HP or less the enemy's critical animator flag turns on; HP may go below zero.
        if(enemyHP <= 1)
        {
            enemy.SetBool(ANIMATION_PARAMETER_ISCRITICAL, true);
        }

        if (arcadeMode)
        {
            UpdateEnemyHPBar();
        }
    }

    protected override void ResetSequenceIndexOverride()
    {
        base.ResetSequenceIndexOverride();

        // Reads currentSequence at the reset index, so a non-empty sequence must exist before any
        // reset.
        ui.MoveCursor(currentSequence[currentSequenceIndex]);
    }
    protected void ResetTimer()
    {
        timerInput = timerInputMax;
    }

    protected override void StopMinigameOverride()
    {
        base.StopMinigameOverride();

        Hide();
    }

    protected void SetPlayerHP(float value)
    {
        playerHP = value;
        flowchart.SetFloatVariable(flowchartPlayerHPVariable, value);

        // Example with 100 max HP: 40 HP gives a percentage of 0.6, a border alpha of 0.42 applied
        // instantly and grayscale 0.6. HP outside 0 to max pushes the percentage outside 0 to 1.
        float percentage = 1 - value / playerHPMax;

        damageBorder.CrossFadeAlpha(percentage * 0.7f, 0, true);

        if (updateGrayscaleOverlay)
            grayscaleOverlay.SetEffectAmount(percentage);

        if (playerHP <= 1) {
            PlayerController.Instance.Anim.SetBool(ANIMATION_PARAMETER_ISCRITICAL, true);
        }
    }

    /// <summary>
    /// This is the same pause-then-start-timing-bar step that AdvanceRound uses, but it can be
    /// called on its own.
    /// </summary>
    public void StartDefense()
    {
        ChangeGameState(State.pauseInput);
        minigameTimingBar.StartMinigame();
    }

    public virtual void DefenseSuccess()
    {
        // Runs the same attack block as DoEnemyAttack, but with the flag set, so EnemyDoDamage
        // picks the player-defense block.
        playerDefenseIsSuccess = true;
        ExecuteFlowchartBlock(flowchartEnemyAttackBlock);
    }

    #region Arcade

    public void ChangeSequenceDifficulty(int seq)
    {
        buttonSequence = seq;
    }

    /// <summary>
    /// Caps the sequence length in arcade mode: 7 becomes 8, and 8 or any larger value stays at 8.
    /// </summary>
    private int arcadeMaxSequence = 8;
    public void AddSequenceDifficulty()
    {
        buttonSequence = buttonSequence >= arcadeMaxSequence ? arcadeMaxSequence : buttonSequence + 1;
    }

    public void ChangeMaxTimer(float maxTimer)
    {
        timerInputMax = maxTimer;
    }

    public void DecreaseMaxTimer()
    {
        // Cuts 0.2 s from the time limit per call; a limit already at or below 2 s is set to 2 s,
        // so 2.1 still drops to 1.9. For example, 3.0 becomes 2.8.
        timerInputMax = timerInputMax <= 2f ? 2f : timerInputMax - 0.2f;
    }

    public void ChangeEnemyAttackBlock(string newBlock)
    {
        flowchartEnemyAttackBlock = newBlock;
    }

    public void ChangePlayerAttackDamageBlock(string newBlock)
    {
        flowchartPlayerAttackDoDamageBlock = newBlock;
    }

    public void ChangeEnemyAttackDamageBlock(string newBlock)
    {
        flowchartEnemyAttackDoDamageBlock = newBlock;
    }

    public void ChangePlayerDefenseBlock(string newBlock)
    {
        flowchartPlayerDefenseBlock = newBlock;
    }

    public void ChangeEnemyDefenseBlock(string newBlock)
    {
        flowchartEnemyDefenseBlock = newBlock;
    }

    public void ChangeEnemy(Animator newEnemy)
    {
        this.enemy = newEnemy;
    }

    /// <summary>
    /// When set, damage also redraws the bar images below, and a started run keeps player HP across
    /// starts.
    /// </summary>
    [SerializeField]
    private bool arcadeMode;
    [SerializeField]
    private Image playerHPBar;
    [SerializeField]
    private Image enemyHpBar;
    /// <summary>
    /// StartMinigameOverride sets this to true; SetArcadeStarted(false) makes the next start refill
    /// player HP.
    /// </summary>
    private bool arcadeStarted;

    private void UpdatePlayerHPBar()
    {
        if(playerHPBar != null)
        {
            playerHPBar.fillAmount = playerHP / playerHPMax;
        }
        else
        {
            Debug.LogWarning("Player HP Bar object empty");
        }
    }

    private void UpdateEnemyHPBar()
    {
        if (enemyHpBar != null)
        {
            enemyHpBar.fillAmount = enemyHP / enemyHPMax;
        }
        else
        {
            Debug.LogWarning("Enemy HP Bar object empty");
        }
    }

    /// <summary>
    /// Only the image changes here; enemyHP itself is refilled by the next StartMinigameOverride.
    /// </summary>
    public void FillEnemyHPBar()
    {
        enemyHpBar.fillAmount = 1f;
    }

    public void FillPlayerHPBar()
    {
        playerHPBar.fillAmount = 1f;
    }

    public void SetArcadeStarted(bool val)
    {
        arcadeStarted = val;
    }

    public void ChangeDefenseResult(bool val)
    {
        playerDefenseIsSuccess = val;
    }

    public void GetAttackResult(string variableName)
    {
        flowchart.SetBooleanVariable(variableName, playerAttackIsSuccess);
    }

    public void AddRound(bool doAdd)
    {
        // Decrements skip the flowchart update, so the flowchart keeps its previous round value
        // until the next increment or StartRound.
        round = doAdd ? round + 1 : round - 1;

        if (doAdd)
        {
            flowchart.SetIntegerVariable(flowchartRoundVariable, round);
        }
    }

    /// <summary>
    /// Bool parameter name shared by the player and enemy animators.
    /// </summary>
    const string ANIMATION_PARAMETER_ISCRITICAL = "isCritical";
    #endregion
}
