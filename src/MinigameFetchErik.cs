/*
 * Runs one throw of a fetch variant with the outcome reversed. The object flies on the same arc as
 * the other throws, and the dog walks up beside where it lands. If the dog stopped left of
 * targetPos, it carries the object to fetchDropPos and walks home, and a new round begins.
 * Otherwise the flowchart win block runs and the minigame stops.
 */
using System.Collections;
using UnityEngine;

public class MinigameFetchErik : MinigameThrow
{
    public Animator dogAnimator;
    public Animator thrownObjectAnimator;
    Vector3 dogInitialPos;
    public Transform targetPos;
    public Transform fetchDropPos;

    /// <summary>
    /// Local y at or below which the thrown object counts as landed.
    /// </summary>
    public float groundY = -0.74f;

    /// <summary>
    /// targetPos and fetchDropPos are hidden; only their positions are read.
    /// </summary>
    public void Awake()
    {
        targetPos.gameObject.SetActive(false);
        fetchDropPos.gameObject.SetActive(false);
    }
    
    protected override void StartMinigameOverride()
    {
        base.StartMinigameOverride();

        dogInitialPos = dogAnimator.transform.position;
    }

    protected override IEnumerator ThrowCoroutine()
    {
        atmaAnimator.Play("throwObject");
        yield return new WaitForSeconds(0.1f);

        thrownObjectAnimator.transform.position = arrowDirection.transform.position;
        thrownObjectAnimator.gameObject.SetActive(true);
        thrownObjectAnimator.Play("rotate");

        // Speed runs from 0.2 to 4.1 depending on the frozen power bar and is split by the arrow's
        // z angle. Vertical speed drops by 2 units/s every second.
        float speed = CalculateSpeed();
        float angleInRadiants = arrowDirection.transform.eulerAngles.z * Mathf.PI / 180f;
        float speedY = speed * Mathf.Sin(angleInRadiants);
        float speedX = speed * Mathf.Cos(angleInRadiants);

        float gravity = 2f;
        Vector3 posStick = thrownObjectAnimator.transform.localPosition;

        while (posStick.y > groundY)
        {
            float dt = Time.deltaTime;

            posStick.x += speedX * dt;
            posStick.y += speedY * dt;
            thrownObjectAnimator.transform.localPosition = posStick;

            speedY -= gravity * dt;

            yield return new WaitForEndOfFrame();
        }

        thrownObjectAnimator.Play("still");
        yield return new WaitForSeconds(0.2f);
        posStick.x = thrownObjectAnimator.transform.position.x;

        // The dog stops 0.453 short of the object on its own side. For example, object at 3 and
        // dog at 1 gives 2.547.
        if (posStick.x < dogAnimator.transform.position.x)
        {
            posStick.x += 0.453f;
        }
        else
        {
            posStick.x -= 0.453f;
        }
        
        dogAnimator.Play("walk");
        yield return StartCoroutine(MoveDogCoroutine(posStick.x));

        // Stopping strictly left of targetPos repeats the round; reaching or passing it wins.
        if (dogAnimator.transform.position.x < targetPos.position.x)
        {
            dogAnimator.Play("take");
            yield return new WaitForSeconds(0.5f);
            thrownObjectAnimator.gameObject.SetActive(false);

            dogAnimator.Play("walkWToy");
            yield return StartCoroutine(MoveDogCoroutine(fetchDropPos.transform.position.x));
            dogAnimator.Play("take");

            yield return new WaitForSeconds(0.5f);
            dogAnimator.Play("walk");
            yield return StartCoroutine(MoveDogCoroutine(dogInitialPos.x));

            dogAnimator.Play("idleHappy");
            // Resets facing to the right after the walk home, which can leave the sprite flipped.
            dogAnimator.GetComponent<SpriteRenderer>().flipX = false;

            PrepareNewRound();
        }
        else
        {
            flowchart.ExecuteBlock(blockWinName);
            StopMinigame();
        }
    }

    /// <summary>
    /// Moves the dog at 2 units/s toward targetX, flipping the sprite when moving left, and snaps
    /// it to targetX once reached or passed.
    /// </summary>
    IEnumerator MoveDogCoroutine(float targetX)
    {
        float speedDog = 2f;
        Vector3 posDog = dogAnimator.transform.position;

        if (posDog.x > targetX)
        {
            dogAnimator.GetComponent<SpriteRenderer>().flipX = true;
            while (posDog.x > targetX)
            {
                posDog.x -= speedDog * Time.deltaTime;
                dogAnimator.transform.position = posDog;

                yield return new WaitForEndOfFrame();
            }
            posDog.x = targetX;
            dogAnimator.transform.position = posDog;
        }
        else
        {
            dogAnimator.GetComponent<SpriteRenderer>().flipX = false;
            while (posDog.x < targetX)
            {
                posDog.x += speedDog * Time.deltaTime;
                dogAnimator.transform.position = posDog;

                yield return new WaitForEndOfFrame();
            }
            posDog.x = targetX;
            dogAnimator.transform.position = posDog;
        }
    }
}
