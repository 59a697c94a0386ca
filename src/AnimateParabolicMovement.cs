/*
 * Moves a transform along a parabola in local space from a coroutine until its y reaches landYPos
 * or falls below it; waitForCompletion chooses whether the block continues at once or on landing.
 */
using Fungus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CommandInfo("Minigame/FetchDog", "AnimateParabolicMovement", "AnimateParabolicMovement")]
public class AnimateParabolicMovement : Command
{
    public Transform obj;
    public float initialXSpeed;
    public float initialYSpeed;
    public float landYPos;

    public bool waitForCompletion = true;
    public override void OnEnter()
    {
        StartCoroutine(ParabolicMovementCoroutine());


        if(!waitForCompletion)
        {
            Continue();
        }
    }

    public IEnumerator ParabolicMovementCoroutine()
    {
        float speedY = initialYSpeed;
        float gravity = 2;
        Vector3 pos = obj.localPosition;
        // The step is read once, so every frame advances by the first frame's duration; with a
        // 0.02 step, speedY drops by 0.04 each frame.
        float time = Time.deltaTime;


        while (pos.y > landYPos)
        {
            pos.x += initialXSpeed * time;
            pos.y += speedY * time;

            obj.transform.localPosition = pos;

            speedY -= gravity * time;

            yield return new WaitForEndOfFrame();
        }

        if(waitForCompletion)
        {
            Continue();
        }
    }
}
