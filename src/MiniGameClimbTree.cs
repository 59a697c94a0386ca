/*
 * Climbing minigame. On start it shows the climbing character at startingPosition, keeping its z,
 * and hides the player. Pressing left switches to the crawl state, which moves the character left
 * and up each frame by crawlSpeed, and releasing left returns it to idle. Reaching targetX runs
 * the flowchart's MinigameClimbTreeSuccess block and deactivates the minigame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Fungus;

public class MiniGameClimbTree : Minigame
{
    public Animator atmaAnimator;
    public Vector2 startingPosition;
    public float targetX;
    public Vector2 crawlSpeed;
    public Flowchart flowchart;
    private CharacterState characterState;

    protected override void StartMinigameOverride()
    {
        atmaAnimator.gameObject.SetActive(true);
        var newPos = (Vector3)startingPosition;
        newPos.z = atmaAnimator.transform.position.z;
        atmaAnimator.transform.position = newPos;
        com.alvaren.asftu.PlayerController.Instance.gameObject.SetActive(false);
        ChangeCharacterState(CharacterState.onTreeIdle);
    }

    private void ChangeCharacterState(CharacterState characterState)
    {
        this.characterState = characterState;
        // Animator states share the enum member names, onTreeIdle and onTreeCrawl.
        atmaAnimator.Play(characterState.ToString());
    }

    protected override void UpdateDefault(float deltaTime)
    {
        if(InputManager.Instance.CheckIfInputLeftWasPressed())
        {
            ChangeCharacterState(CharacterState.onTreeCrawl);
        }
        else if (InputManager.Instance.CheckIfInputLeftWasReleased())
        {
            ChangeCharacterState(CharacterState.onTreeIdle);
        }

        if(characterState == CharacterState.onTreeCrawl)
        {
            var atmaPos = atmaAnimator.transform.position;
            // x shrinks and y grows, so crawlSpeed (2, 1) moves the character 2 units left and 1
            // unit up per second.
            atmaPos.x -= crawlSpeed.x * Time.deltaTime;
            atmaPos.y += crawlSpeed.y * Time.deltaTime;

            if(atmaPos.x <= targetX)
            {
                // Clamped so the character stops exactly at targetX.
                atmaPos.x = targetX;
                flowchart.ExecuteBlock("MinigameClimbTreeSuccess");
                this.gameObject.SetActive(false);
            }

            atmaAnimator.transform.position = atmaPos;
        }
    }

    private enum CharacterState
    {
        onTreeIdle,
        onTreeCrawl
    }
}
