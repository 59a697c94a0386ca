/*
 * Runs a round-based hand game with three hands, each beating one other. Each round,
 * PrepareNewRound picks the enemy's hand from a script for rounds 0 to 9 and shows hint icons. The
 * player moves a selection arrow and confirms with interaction. The coroutine then reveals both
 * hands, scores the result, shrinks the losing hand, advances the round and prepares the next. A
 * state field keeps input from being read during the animation.
 */
using System.Collections;
using System.Collections.Generic;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using com.alvaren.asftu;

public class MiniGameJankenpon : MonoBehaviour
{
    /// <summary>
    /// Hands 0 to 2 use the first three sprites, but hints use indices up to 5, so at least six
    /// sprites are needed.
    /// </summary>
    public Sprite[] iconArr;
    public MiniGameJankenponHandIcon[] playerHandIconArr;
    /// <summary>
    /// Round 9 shows four hints, so at least four slots are needed.
    /// </summary>
    public MiniGameJankenponHandIcon[] enemyHandIconArr;
    public SpriteRenderer playerSelectionArrow;
    public SpriteRenderer playerHand;
    public SpriteRenderer enemyHand;

    /// <summary>
    /// Indexes both playerHandIconArr and iconArr, so the first three player icons line up with the
    /// hand sprites.
    /// </summary>
    public int playerSelectedHand;
    public int enemySelectedHand;

    int numHandIconShowed;

    public float timer;
    /// <summary>
    /// The full timer bar stands for 40 seconds.
    /// </summary>
    float maxTimer = 40;
    public Image timerBar;
    public int round;
    public int numWin;

    enum State
    {
        WaitingForInput,
        BattleAnimation
    }

    State state;

    bool playerLoseRound;
    bool enemyLoseRound;

    public TextMeshProUGUI winCounterText;

    void Start()
    {
        StartMiniGame();
    }

    public void StartMiniGame()
    {
        // The player character is hidden for the whole minigame.
        PlayerController.Instance.gameObject.SetActive(false);
        timer = maxTimer;

        PrepareNewRound();
    }

    public void PrepareNewRound()
    {
        // Updated here, so a win shows on the counter only when the next round starts.
        winCounterText.text = "Win : "+ numWin.ToString();

        // Overwritten by the switch for rounds 0 to 9; from round 10 on this random value stands,
        // and Random.Range with ints excludes the upper bound, so it is 0, 1 or 2.
        enemySelectedHand = Random.Range(0, 3);

        numHandIconShowed = 0;
        // Both revealed hands are hidden again before the next round's hints appear.
        playerHand.gameObject.SetActive(false);
        enemyHand.gameObject.SetActive(false);

        for (int i = 0; i < enemyHandIconArr.Length; i++)
        {
            enemyHandIconArr[i].gameObject.SetActive(false);
        }

        // Hints need not match the real hand: in round 3 sprites 1 and 0 are shown while the enemy
        // plays 2. Past round 9 the default case keeps the random hand and shows no hints.
        switch (round)
        {
            case 0:
                enemySelectedHand = 1;
                ShowEnemyHandIcon(enemySelectedHand);
                break;
            case 1:
                enemySelectedHand = 0;
                ShowEnemyHandIcon(enemySelectedHand);
                break;
            case 2:
                enemySelectedHand = 1;
                ShowEnemyHandIcon(enemySelectedHand);
                break;
            case 3:
                enemySelectedHand = 2;
                ShowEnemyHandIcon(1);
                ShowEnemyHandIcon(0);
                break;
            case 4:
                enemySelectedHand = 2;
                ShowEnemyHandIcon(enemySelectedHand);
                break;
            case 5:
                enemySelectedHand = 0;
                ShowEnemyHandIcon(1);
                ShowEnemyHandIcon(2);
                break;
            case 6:
                enemySelectedHand = 1;
                ShowEnemyHandIcon(1);
                ShowEnemyHandIcon(3);
                break;
            case 7:
                enemySelectedHand = 2;
                ShowEnemyHandIcon(3);
                ShowEnemyHandIcon(5);
                ShowEnemyHandIcon(2);
                break;
            case 8:
                enemySelectedHand = 0;
                ShowEnemyHandIcon(0);
                ShowEnemyHandIcon(5);
                ShowEnemyHandIcon(0);
                break;
            case 9:
                enemySelectedHand = 2;
                ShowEnemyHandIcon(5);
                ShowEnemyHandIcon(3);
                ShowEnemyHandIcon(2);
                ShowEnemyHandIcon(5);
                break;
            default:
                break;
        }

        state = State.WaitingForInput;
    }

    void ShowEnemyHandIcon(int index)
    {
        // Hint slots fill left to right from numHandIconShowed, which is reset to 0 each round.
        MiniGameJankenponHandIcon icon = enemyHandIconArr[numHandIconShowed];
        icon.gameObject.SetActive(true);
        icon.icon.sprite = iconArr[index];
        numHandIconShowed++;
    }

    void UpdateTimerBar()
    {
        timerBar.fillAmount = timer / maxTimer;
    }

    void UpdatePlayerSelectionArrow()
    {
        Vector3 pos = playerSelectionArrow.transform.position;
        // Only x follows the selected icon, so the arrow keeps its own height.
        pos.x = playerHandIconArr[playerSelectedHand].transform.position.x;
        playerSelectionArrow.transform.position = pos;
    }

    void Update()
    {
        if(state == State.WaitingForInput)
        {
            // The countdown runs only while waiting for input.
            timer -= Time.deltaTime;
            UpdateTimerBar();

            // Each frame handles at most one input, so left wins over right, and right wins over
            // interaction.
            if (InputManager.Instance.CheckIfInputLeftWasPressed())
            {
                // Selection stops at the ends without wrapping.
                if (playerSelectedHand > 0)
                {
                    playerSelectedHand--;
                    UpdatePlayerSelectionArrow();
                    //Update arrow position
                }
                return;
            }

            if (InputManager.Instance.CheckIfInputRightWasPressed())
            {
                if (playerSelectedHand < playerHandIconArr.Length-1)
                {
                    playerSelectedHand++;
                    UpdatePlayerSelectionArrow();
                    //Update arrow position
                }
                return;
            }

            if (InputManager.Instance.CheckIfInputInteractionWasPressed())
            {
                // The coroutine sets BattleAnimation before its first wait, so later frames ignore
                // input until the next round.
                StartCoroutine(BattleAnimationCoroutine());
                return;
            }
        }        
    }

    IEnumerator BattleAnimationCoroutine()
    {
        const float waitTimeAfterAnimation = 0.8f;

        state = State.BattleAnimation;

        ShowCharacterHand(playerHand, iconArr[playerSelectedHand]);
        ShowCharacterHand(enemyHand, iconArr[enemySelectedHand]);

        yield return new WaitForSeconds(waitTimeAfterAnimation);

        // Outcomes: 0 beats 2, 1 beats 0 and 2 beats 1. Example: the player picks 1 against an
        // enemy 0 and wins.
        if (playerSelectedHand == enemySelectedHand)
        {
            // A draw marks both hands as losers, so both shrink.
            DrawRound();
        }
        else
        {
            if (playerSelectedHand == 0)
            {
                if (enemySelectedHand == 1)
                {
                    LoseRound();
                }
                else
                {
                    WinRound();
                }
            }
            else if (playerSelectedHand == 1)
            {
                if (enemySelectedHand == 0)
                {
                    WinRound();
                }
                else
                {
                    LoseRound();

                }
            }
            else if (playerSelectedHand == 2)
            {
                if (enemySelectedHand == 0)
                {
                    LoseRound();
                }
                else
                {
                    WinRound();
                }
            }
        }

        // Losing hands shrink over 0.5 seconds, and the next round starts 0.8 seconds later.
        float disappearingAnimationTiming = 0.5f;
        const float waitTimeAfterDisappearanceAnimation = 0.8f;

        if (playerLoseRound)
        {
            playerHand.transform.DOScale(0, disappearingAnimationTiming);
        }

        if (enemyLoseRound)
        {
            enemyHand.transform.DOScale(0, disappearingAnimationTiming);
        }

        yield return new WaitForSeconds(waitTimeAfterDisappearanceAnimation);

        round++;
        PrepareNewRound();
    }

    void LoseRound()
    {
        playerLoseRound = true;
        enemyLoseRound = false;
    }

    void WinRound()
    {
        playerLoseRound = false;
        enemyLoseRound = true;
        // Only a win increases numWin; losses and draws leave it unchanged.
        numWin++;
    }

    void DrawRound()
    {
        playerLoseRound = true;
        enemyLoseRound = true;
    }

    void ShowCharacterHand(SpriteRenderer targetRenderer, Sprite sprite)
    {
        targetRenderer.sprite = sprite;
        targetRenderer.gameObject.SetActive(true);
        // Scale resets to zero before growing, so a hand shrunk in the last round pops in fresh.
        // OutBack overshoots slightly before settling at 1.
        targetRenderer.transform.localScale = Vector3.zero;
        targetRenderer.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
    }
}
