/*
 * Throw minigame that always ends in failure. The star flies from the arrow on the same arc as the
 * other throws. On landing it plays its disperse animation and runs the flowchart's fail block. No
 * win path or retry is started here.
 */
using System.Collections;
using UnityEngine;

public class MinigameThrowStar : MinigameThrow
{
    [SerializeField]
    private Animator starAnimator;

    Vector3 starInitialPos;
    public string blockFailName;

    protected override void StartMinigameOverride()
    {
        base.StartMinigameOverride();

        // The star stays hidden until it is thrown.
        starAnimator.gameObject.SetActive(false);
        arrowDirection.gameObject.SetActive(false);
    }

    protected override IEnumerator ThrowCoroutine()
    {
        atmaAnimator.Play("throwObject");
        yield return new WaitForSeconds(0.1f);

        starAnimator.transform.position = arrowDirection.transform.position;
        starAnimator.gameObject.SetActive(true);
        starAnimator.Play("rotate");

        float speed = CalculateSpeed();
        float angleInRadiants = arrowDirection.transform.eulerAngles.z * Mathf.PI / 180f;
        float speedY = speed * Mathf.Sin(angleInRadiants);
        float speedX = speed * Mathf.Cos(angleInRadiants);
        
        float gravity = 2f;
        Vector3 posObject = starAnimator.transform.localPosition;
        // Fixed landing height of -0.74 local y; vertical speed drops by 2 units/s every second.
        while(posObject.y > -.74f)
        {
            float dt = Time.deltaTime;

            posObject.x += speedX * dt;
            posObject.y += speedY * dt;
            starAnimator.transform.localPosition = posObject;

            speedY -= gravity * dt;

            yield return new WaitForEndOfFrame();
        }

        starAnimator.Play("disperse");
        flowchart.ExecuteBlock(blockFailName);
    }
}
