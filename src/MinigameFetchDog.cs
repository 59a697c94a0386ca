/*
 * Runs one throw of the dog fetch minigame. The stick flies on an arc from the aiming arrow while
 * the dog turns to watch it. The dog then runs to a spot beside where the stick landed, and its
 * final x against targetPos decides the round. A win runs the flowchart win block and stops the
 * minigame. A loss plays a sequence where the dog brings the stick back and returns to its start,
 * then waits for the player's check-down animation before PrepareNewRound starts another round.
 */
using UnityEngine;
using com.alvaren.asftu;
using System.Collections;

public class MinigameFetchDog : MinigameThrow
{
    /// <summary>
    /// X offset from the player's x where the dog drops the stick after a lost round;
    /// returnOffsetHuman replaces it when DogHuman is set.
    /// </summary>
    [SerializeField]
    private float returnOffset = -0.78f;

    [SerializeField]
    private float returnOffsetHuman = -0.15f;

    public Animator dogAnimator;
    public Animator stickAnimator;
    Vector3 dogInitialPos;
    public Transform targetPos;

    /// <summary>
    /// fetchRight picks the winning side of targetPos and also sets the dog's facing after a lost
    /// round. DogHuman swaps every dog animation for its possessed variant and removes the stop
    /// offset beside the stick.
    /// </summary>
    [SerializeField] bool fetchRight = false;
    [SerializeField] bool DogHuman = false;

    /// <summary>
    /// Set by PlayAtmaCheckDown when the player's check-down ends; MinigameFail waits on it before
    /// starting a new round.
    /// </summary>
    bool atmaStillCheckDown = false;

    public void Start()
    {
    }
    
    protected override void StartMinigameOverride()
    {
        base.StartMinigameOverride();

        // Recorded on every start so a lost round can walk the dog back here.
        dogInitialPos = dogAnimator.transform.position;
    }

    protected override IEnumerator ThrowCoroutine()
    {
        atmaAnimator.Play("throwObject");
        yield return new WaitForSeconds(0.1f);

        stickAnimator.transform.position = arrowDirection.transform.position;
        stickAnimator.gameObject.SetActive(true);
        stickAnimator.Play("rotate");

        // Speed comes from the frozen power bar and direction from the arrow's z rotation. For
        // example, fill 0.5 gives 0.2 + 0.5 * 3.9 = 2.15 units/s, which at 45 degrees splits into
        // about 1.52 horizontal and 1.52 vertical.
        float speed = CalculateSpeed();
        float angleInRadiants = arrowDirection.transform.eulerAngles.z * Mathf.PI / 180f;
        float speedY = speed * Mathf.Sin(angleInRadiants);
        float speedX = speed * Mathf.Cos(angleInRadiants);

        float gravity = 2f;
        Vector3 posStick = stickAnimator.transform.localPosition;

        // The facing controller is reused or added, then pointed at the stick so the dog follows
        // it during the flight; it is switched off before the run.
        AutomatedFacingController facingController = dogAnimator.GetComponent<AutomatedFacingController>();

        if (facingController == null)
        {
            facingController = dogAnimator.gameObject.AddComponent<AutomatedFacingController>();
        }

        facingController.enabled = true;
        facingController.safeDistance = 0.22f;
        facingController.SetTargetToObject(stickAnimator.transform);

        // Each frame, position advances by velocity and vertical speed loses 2 units/s per second,
        // until the stick's local y drops to ro or below.
        while (posStick.y > ro)
        {
            float dt = Time.deltaTime;

            posStick.x += speedX * dt;
            posStick.y += speedY * dt;
            stickAnimator.transform.localPosition = posStick;

            speedY -= gravity * dt;

            yield return new WaitForEndOfFrame();
        }

        stickAnimator.Play("still");
        yield return new WaitForSeconds(0.2f);
        posStick.x = stickAnimator.transform.position.x;

        // The dog stops 0.453 short of the stick on its own side (no gap for DogHuman). For
        // example, stick at 3 and dog at 1 gives a target of 2.547.
        float targetX = posStick.x;
        if (posStick.x < dogAnimator.transform.position.x)
        {
            if (DogHuman) targetX += 0f;
            else targetX += 0.453f;

        }
        else
        {
            if (DogHuman) targetX -= 0f;
            else targetX -= 0.453f;
        }
        
        facingController.enabled = false;

        if (DogHuman) dogAnimator.Play("possessedRun");
        else dogAnimator.Play("run");

        yield return StartCoroutine(MoveDogCoroutine(targetX));

        // After the run the dog faces the stick: flipped when the stick lies to its left.
        dogAnimator.GetComponent<SpriteRenderer>().flipX = ( posStick.x < dogAnimator.transform.position.x ) ;

        // Win when the dog ends at or left of targetPos with fetchRight false, or at or right of
        // it with fetchRight true.
        if (!fetchRight)
        {
            MinigameResult(dogAnimator.transform.position.x > targetPos.position.x ? false : true);
        }
        else
        {
            MinigameResult(dogAnimator.transform.position.x < targetPos.position.x ? false : true);
        }
    }

    /// <summary>
    /// Moves the dog at 2 units/s toward targetX, flipping the sprite when moving left. It stops on
    /// the first frame it reaches or passes the target and snaps exactly to targetX. If the dog is
    /// already there, it faces right and finishes at once.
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

    private void MinigameResult(bool win)
    {
        if (win)
        {
            print("SUCCSESS");
            flowchart.ExecuteBlock(blockWinName);
            StopMinigame();
        }
        else
        {
            StartCoroutine(MinigameFail());
        }
    }

    /// <summary>
    /// The player's check-down runs in parallel with the dog's walk back; the loop below waits for
    /// it so a new round never starts while it still plays.
    /// </summary>
    private IEnumerator MinigameFail()
    {
        print("FAIL");
        if (DogHuman) dogAnimator.Play("possessedTakeToy");
        else dogAnimator.Play("take");

        yield return new WaitForSeconds(0.5f);
        stickAnimator.gameObject.SetActive(false);

        if (DogHuman)
        {
            dogAnimator.Play("possessedRunWToy");
            yield return StartCoroutine(MoveDogCoroutine(atmaAnimator.transform.position.x + returnOffsetHuman));
        }
        else
        {
            dogAnimator.Play("walkWToy");
            yield return StartCoroutine(MoveDogCoroutine(atmaAnimator.transform.position.x + returnOffset));
        }

        if (DogHuman) dogAnimator.Play("possessedGiveToy");
        else dogAnimator.Play("take");

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(PlayAtmaCheckDown());

        if (DogHuman) dogAnimator.Play("possessedRun");
        else dogAnimator.Play("walk");

        yield return StartCoroutine(MoveDogCoroutine(dogInitialPos.x));

        if (DogHuman) dogAnimator.Play("possessedIdle");
        else dogAnimator.Play("idleHappy");

        // Facing at rest follows fetchRight: the sprite is flipped when fetchRight is false.
        dogAnimator.GetComponent<SpriteRenderer>().flipX = !fetchRight;

        while (!atmaStillCheckDown)
        {
            yield return null;
        }

        PrepareNewRound();
    }

    private IEnumerator PlayAtmaCheckDown()
    {
        // Reset first so MinigameFail only continues after this run ends, about 0.53 s later.
        atmaStillCheckDown = false;

        atmaAnimator.Play("checkDown");
        yield return new WaitForSeconds(0.28f);
        atmaAnimator.Play("checkDownToIdle");
        yield return new WaitForSeconds(0.25f);

        atmaStillCheckDown = true;
    }
}
