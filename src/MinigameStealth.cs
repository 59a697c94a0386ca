/*
 * Runs a stealth minigame in which the atma character moves while the regular player object is
 * hidden but kept at the same position. Each frame while playing, it advances the character, or
 * only re-evaluates exposure when input is off or the player is not controllable. It then advances
 * every patroller and switches to Lose once the character is exposed inside an aware patroller's
 * area, which runs a named Fungus block. ResetMinigame returns all patrollers and the character to
 * the position captured when the minigame started.
 */
using DG.Tweening;
using UnityEngine;
using com.alvaren.asftu;

public class MinigameStealth : Minigame
{
    public MinigameStealthAtmaController atma;
    public MinigameStealthPatroller[] patrollerList;
    /// <summary>
    /// Lose is terminal: UpdateDefault does nothing more until ResetMinigame sets Playing again.
    /// </summary>
    private State state;

    public enum State
    {
        Playing,
        Lose
    }

    public Fungus.Flowchart flowchart;
    public string flowchartLoseBlockName;
    

    private Vector3 initialPos;

    public void Start()
    {
    }

    protected override void StartMinigameOverride()
    {
        atma.gameObject.SetActive(true);
        PlayerController.Instance.gameObject.SetActive(false);
        
        // ResetMinigame returns the character to this captured position, so it must be taken
        // before ResetMinigame runs.
        SetInitalPositionToCurrentPlayerPosition();

        IngameTouchControllerManager.Instance.showBookButton = false;
        ResetMinigame();
    }

    public void ResetMinigame()
    {
        for (int i = 0; i < patrollerList.Length; i++)
        {
            MinigameStealthPatroller patroller = patrollerList[i];
            patroller.Reset();
        }

        state = State.Playing;
        atma.transform.position = initialPos;
        atma.Reset();

        // Keeps the hidden PlayerController object on the character; the same copy is made each
        // frame while input is on.
        PlayerController.Instance.transform.position = atma.transform.position;
    }

    protected override void UpdateDefault(float deltaTime)
    {
        if (state == State.Playing)
        {
            if (atma.enableInput && PlayerController.Instance.isControllable)
            {
                atma.UpdateDefault(deltaTime);
                PlayerController.Instance.transform.position = atma.transform.position;
            }
            else
            {
                atma.UpdateExposedState();
            }

            for (int i = 0; i < patrollerList.Length; i++)
            {
                MinigameStealthPatroller patroller = patrollerList[i];
                patroller.UpdateDefault(deltaTime);
            }

            // Exposure alone does not lose; the patroller whose area the character stands in must
            // also be aware.
            if (atma.IsExposed && atma.inPatrollerArea.isAware)
            {
                state = State.Lose;
                atma.inPatrollerArea.PlayCatchAnimation();
                flowchart.ExecuteBlock(flowchartLoseBlockName);
            }
        }
    }

    /// <summary>
    /// The position and facing are copied back to PlayerController only while this minigame is
    /// active, so the regular player resumes where the character stood. ShowMinigamePlayerCharacter
    /// does the reverse.
    /// </summary>
    public void HideMinigamePlayerCharacter()
    {
        atma.enableInput = false;
        atma.gameObject.SetActive(false);
        if (enabled && gameObject.activeInHierarchy)
        {
            PlayerController.Instance.transform.position = atma.transform.position;
            PlayerController.Instance.sr.flipX = atma.sr.flipX;
        }
    }

    /// <summary>
    /// Does nothing when the minigame is disabled or inactive; otherwise the character takes over
    /// the player's position and facing and enters the walk state.
    /// </summary>
    public void ShowMinigamePlayerCharacter()
    {
        if (enabled && gameObject.activeInHierarchy)
        {
            atma.enableInput = true;
            atma.gameObject.SetActive(true);
            atma.transform.position = PlayerController.Instance.transform.position;
            atma.sr.flipX = PlayerController.Instance.sr.flipX;
            atma.ChangeStateToWalk();
        }
    }
    
    public void SetInitalPositionToCurrentPlayerPosition()
    {
        initialPos = PlayerController.Instance.transform.position;
    }

    public void EnableMinigameInput(bool enabled)
    {
    }
}
