/*
 * Runs a timing-based juggling minigame. On start, this object copies the player's sprite, hides
 * the player and plays an intro clip. StartJuggling then runs a coroutine that records whether the
 * round's confirm press came while juggling was enabled. EnableJuggle and DisableJuggle open and
 * close that hit window. CheckResult settles each round, either adding a point to the Fungus score
 * variable and continuing, or running the game-over block. CheckResult reads the flag the window
 * produced and also closes the window itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets._2D;
using System.Collections;
using com.alvaren.asftu;
using FMODUnity;


public class JugglingMinigameManager : Minigame {
    [SerializeField]
    private Fungus.Flowchart flowchart;

    [SerializeField]
    private string gameOverBlockName;

    [SerializeField]
    private string scoreVarName;

    [SerializeField]
    private string scoreUpdateBlock;

    [SerializeField]
    private GameObject expression;

    /// <summary>
    /// canJuggle marks the open hit window; didJuggle holds whether this round's single counted
    /// press fell inside it.
    /// </summary>
    private bool canJuggle;
    private bool didJuggle;

    private SpriteRenderer sr;
    private Animator anim;

    private bool gameOngoing;

    /// <summary>
    /// Set by the first confirm press of a round, so later presses are ignored until CheckResult
    /// clears it after a success.
    /// </summary>
    private bool buttonPressed;
    private int curScore;

    //FMOD sfx
    [EventRef]
    public string sfxSuccess;
    [EventRef]
    public string sfxFail;

    public void EnableJuggle()
    {
        canJuggle = true;
    }

    public void DisableJuggle()
    {
        canJuggle = false;
    }

    protected override void StartMinigameOverride() {
        sr = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();

        // Copies the player's position, sprite and facing onto this object's renderer before
        // hiding the player, so the swap shows no jump.
        DuplicateChar(sr, PlayerController.Instance.sr);
        PlayerController.Instance.sr.enabled = false;

        // The score restarts at 0 in the Fungus variable, which CheckResult reads back and
        // increments.
        flowchart.SetIntegerVariable(scoreVarName, 0);
        

        anim.Play("juggleStart");

    }

    public void StartJuggling()
    {
        gameOngoing = true;
        didJuggle = false;
        buttonPressed = false;

        anim.Play("juggleA");

        StartCoroutine(CheckInputTiming());

      
    }

    IEnumerator CheckInputTiming()
    {
        while (gameOngoing)
        {
            // Only the first press counts. A press before the window opens stores false, and
            // because buttonPressed is then set, a later in-window press cannot change it.
            if (InputManager.Instance.CheckIfInputConfirmWasPressed() && !buttonPressed)
            {
                buttonPressed = true;
                print("try juggle");
                didJuggle = canJuggle;
            }

            yield return null;
        }
    }

    public void CheckResult()
    {
        canJuggle = false;

        if (didJuggle)
        {
            // PLAY FMOD SFX JUGGLING SUCCESS
            AudioManager.Instance.PlaySFX(sfxSuccess);

            didJuggle = false;
            // The score lives in the flowchart, so it is read back each round rather than carried
            // in curScore.
            curScore = flowchart.GetIntegerVariable(scoreVarName);
            curScore++;
            flowchart.SetIntegerVariable(scoreVarName, curScore);
            buttonPressed = false;

            anim.SetTrigger("ContinueJuggling");
            print("juggle");

            // Runs the update block on every tenth point, e.g. when the score goes from 9 to 10 or
            // from 19 to 20.
            if (flowchart.GetIntegerVariable(scoreVarName) % 10 == 0)
            {
                flowchart.ExecuteBlock(scoreUpdateBlock);
            }
        }
        else
        {
            // PLAY FMOD SFX JUGGLING FAIL HIT
            AudioManager.Instance.PlaySFX(sfxFail);

            // Clearing gameOngoing ends the input coroutine's loop on its next frame.
            gameOngoing = false;
            flowchart.ExecuteBlock(gameOverBlockName);
            anim.SetTrigger("JugglingFail");
            print("fail");
        }
    }

    protected override void StopMinigameOverride() {
        PlayerController.Instance.sr.enabled = true;
        gameObject.SetActive(false);
    }

    SpriteRenderer DuplicateChar(SpriteRenderer duplicatedChar, SpriteRenderer targetChar)
    {
        duplicatedChar.gameObject.SetActive(true);
        duplicatedChar.transform.position = targetChar.transform.position;
        duplicatedChar.sprite = targetChar.sprite;
        duplicatedChar.flipX = targetChar.flipX;

     
        return duplicatedChar;

    }

    public void SpawnExpression()
    {
        expression.SetActive(true);
    }

    public void DespawnExpression()
    {
        expression.SetActive(false);
    }

}
