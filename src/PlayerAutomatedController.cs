using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using com.alvaren.asftu;

/// <summary>
/// Walks the player to a target x on its own and hands control back afterwards. It stays disabled
/// except while a walk runs, so its enabled flag marks that a walk is in progress.
/// </summary>
public class PlayerAutomatedController : MonoBehaviour
{
    PlayerController player;
    Animator playerAnim;
    bool isMoving, isFacingRight;
    float xPosTarget;
    public enum SetFacing { Left, Right, SameAsPrevious };
    AudioSource source;
    const float TURNINGTIME = 0.35f;
    public enum objPivotPoint { Up, Middle, Down};
    Coroutine lastCoroutine;
    Tween lastMoveTween;
    Action lastCompleteAction;
    const float PLAYER_DESTINATION_MARGIN_TO_WALK = .05f;
    public void Init(PlayerController player)
    {
        this.player = player;
        playerAnim = player.GetComponent<Animator>();
        // Starts disabled. A walk coroutine turns it on and turns it off again when the walk
        // finishes.
        this.enabled = false;
    }

    public void endTurning()
    {
        player.notTurning();
    }

    /// <summary>
    /// When this object is inactive no coroutine can start, so completeAction runs right away and
    /// callers still get their callback.
    /// </summary>
    public void MovePlayerToInteractTo(InteractableObject interactableObject, bool changeDirectionToObject, Action completeAction)
    {
        if (gameObject.activeInHierarchy)
        {
            float targetX = interactableObject.transform.position.x;    //interactableObject to check the x pos of the object
            Vector2 interactPosition = interactableObject.GetInteractPosition();        //object to check their desired interact position
            SetFacing setFacing = SetFacing.SameAsPrevious;                           //default
            // The player ends up facing from the interact position toward the object. If both
            // share the same x, the facing stays as it was.
            if (changeDirectionToObject) //this is where if the player is not changing direction, it should not check here.
            {
                if (targetX > interactPosition.x)
                {
                    setFacing = SetFacing.Right;
                }
                else if (targetX < interactPosition.x)
                {
                    setFacing = SetFacing.Left;
                }
            }
            MovePlayerTo(interactPosition.x, setFacing, completeAction);
        }
        else
        {
            completeAction?.Invoke();
        }
    }
    /// <summary>
    /// Starting a new walk stops any walk still running, so two tweens never drive the player at
    /// once. The stopped walk's completeAction runs when the new walk ends, before the new one's.
    /// </summary>
    public void MovePlayerTo(float xPos, SetFacing setFacing, Action completeAction)
    {
        StopLastCoroutine();
        lastCompleteAction = completeAction = lastCompleteAction + completeAction;
        lastCoroutine = StartCoroutine(processMoveTo(xPos, setFacing, completeAction));
    }
    /// <summary>
    /// A coroutine stopped here never reaches its own cleanup, so Fungus.Writer.Paused and enabled
    /// keep the values it set. The new walk sets them again and clears them when it ends.
    /// </summary>
    void StopLastCoroutine()
    {
        if(lastCoroutine != null)
        {
            StopCoroutine(lastCoroutine);
            lastMoveTween?.Kill();
            lastCoroutine = null;
        }
    }
    IEnumerator processMoveTo(float xPos)
    {
        //start automatic transit
        enabled = true;
        bool isFacingRight = player.CurrentDirection == PlayerController.Direction.Right;
        Fungus.Writer.Paused = true;            //FUngus text is paused
        if (xPos > player.transform.position.x)
        {
            isFacingRight = true;
            if (player.CurrentDirection != PlayerController.Direction.Right)
            {
                player.SetDirection(PlayerController.Direction.Right, true);
                //start the turning animation
                yield return new WaitForSeconds(TURNINGTIME);
            }
        }
        else if (xPos < player.transform.position.x)
        {
            isFacingRight = false;
            //player turn left
            if (player.CurrentDirection != PlayerController.Direction.Left)
            {
                player.SetDirection(PlayerController.Direction.Left, true);
                //start turning animation
                yield return new WaitForSeconds(TURNINGTIME);
            }
        }

        // This overload treats distance as time, at one unit per second, and ignores SpeedWalk.
        // For example, 3 units takes 3 seconds.
        float desiredTime = Mathf.Abs(xPos - player.transform.position.x);
        playerAnim.Play("walk");
        lastMoveTween = player.transform.DOMoveX(xPos, desiredTime).SetEase(Ease.Linear);
        yield return new WaitForSeconds(desiredTime);
        playerAnim.Play("Idle");
        // After the walk the player turns to face back the way he came.
        if (!isFacingRight)
        {
            player.SetDirection(PlayerController.Direction.Right, true);
            yield return new WaitForSeconds(TURNINGTIME);
        }
        else
        {
            player.SetDirection(PlayerController.Direction.Left, true);
            yield return new WaitForSeconds(TURNINGTIME);
        }

        endTurning();
        Fungus.Writer.Paused = false;

        enabled = false;
        lastCoroutine = null;
    }

    /// <summary>
    /// Fungus text stays paused from the start to the end of the walk, so dialogue cannot advance
    /// while the player is moving.
    /// </summary>
    IEnumerator processMoveTo(float xPos, SetFacing setFacing, Action completeAction = null)
    {
        enabled = true;                     //enable the automatation system to lock the player's movement while walking
        Fungus.Writer.Paused = true;
        //get speed to calculate the time needed to go there
        playerAnim.Play("idle");
        float xPosDiff = xPos - player.transform.position.x;
        // Targets within 0.05 units are treated as reached. Only the final facing is applied, and
        // no walk animation plays.
        if (Mathf.Abs(xPosDiff) > PLAYER_DESTINATION_MARGIN_TO_WALK)    //player will perform walking and all only if target distance is not too close
        {
            // Time is distance divided by walk speed. For example, 4 units at SpeedWalk 2 takes 2
            // seconds, and the linear ease keeps the speed constant.
            float desiredTime = Mathf.Abs(xPosDiff) / player.SpeedWalk;
            if(xPos > player.transform.position.x)
            {
                //player will go to the right
                player.SetDirection(PlayerController.Direction.Right, true);
                //start the turning animation
                yield return new WaitForSeconds(TURNINGTIME);
            }
            else
            {
                //player will face left.
                player.SetDirection(PlayerController.Direction.Left, true);
                //start turning animation
                yield return new WaitForSeconds(TURNINGTIME);
            }
            playerAnim.Play("walk");
            lastMoveTween = player.transform.DOMoveX(xPos, desiredTime).SetEase(Ease.Linear);

            print("desired time " + desiredTime);
            // The wait matches the tween length, so the idle animation starts as the move ends.
            yield return new WaitForSeconds(desiredTime);
            playerAnim.Play("idle");
        }
        switch (setFacing)
        {
            case SetFacing.Left:
                if (player.CurrentDirection != PlayerController.Direction.Left)
                {
                    player.SetDirection(PlayerController.Direction.Left, true);
                    yield return new WaitForSeconds(TURNINGTIME);
                }
                break;
            case SetFacing.Right:
                if (player.CurrentDirection != PlayerController.Direction.Right)
                {
                    player.SetDirection(PlayerController.Direction.Right, true);
                    yield return new WaitForSeconds(TURNINGTIME);
                }
                break;
            case SetFacing.SameAsPrevious:
                //do nothing
                break;
        }

        
        endTurning();
        Fungus.Writer.Paused = false;
        //enable normal behavior of all walks
        lastCompleteAction = null;
        completeAction?.Invoke();
        this.enabled = false;
        lastCoroutine = null;
    }

    /// <summary>
    /// When both x positions are equal the player faces left.
    /// </summary>
    public void playerFaceCenterOfInteraction(Transform center)
    {
        if(center.position.x > player.transform.position.x)
        {
            //change the player facing position to the right
            player.SetDirection(PlayerController.Direction.Right, true);
        }
        else
        {
            player.SetDirection(PlayerController.Direction.Left, true);
        }

    }

}
