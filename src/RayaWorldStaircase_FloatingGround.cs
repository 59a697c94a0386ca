/*
 * A floating ground piece picks a random sprite and starts 2.4 units below the camera's y at the
 * target x and z. It tweens up to the target over 0.5 to 0.8 seconds after a random delay of up to
 * 0.3 seconds. Once that rise finishes, it destroys itself whenever the camera is more than 2.4
 * units above it.
 */
using DG.Tweening;
using UnityEngine;

public class RayaWorldStaircase_FloatingGround : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer spriteRenderer;
    [SerializeField]
    protected Sprite[] sprites;

    protected bool isTweening;

    //Initialize Method
    public void Init(Vector3 targetPosition)
    {
        isTweening = true;
        // Offsets z by y times 0.00001 so pieces at different heights get distinct depths; for
        // example, y = 100 adds 0.001.
        targetPosition.z += targetPosition.y * 0.00001f;

        spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];

        transform.position = new Vector3(targetPosition.x, Camera.main.transform.position.y-2.4f, targetPosition.z);

        transform.DOMove(targetPosition, Random.Range(0.5f,0.8f)).SetEase(Ease.OutSine).SetDelay(Random.Range(0f, 0.3f)).OnComplete(TweenComplete);
    }

    void TweenComplete()
    {
        isTweening = false;
    }

    public void Update()
    {
        // The isTweening check keeps a piece that is still rising from below the camera from being
        // destroyed.
        if (!isTweening && Camera.main.transform.position.y - transform.position.y > 2.4f)
        {
            Destroy(gameObject);
        }
    }

}
