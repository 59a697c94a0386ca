/*
 * Moves the audio listener's object every frame. It goes to an explicitly set transform if there
 * is one, otherwise to the player when the player is active and within 4.23 units of the camera on
 * x, otherwise part of the way toward the camera.
 */
using UnityEngine;
using com.alvaren.asftu;

public class AsftuMainSoundListener : MonoBehaviour
{
    private static AsftuMainSoundListener instance;

    public static AsftuMainSoundListener Instance { get { return instance; } }

    private Transform objectToFollow;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    public void SetToFollowObject(Transform transform)
    {
        objectToFollow = transform;
    }

    /// <summary>
    /// Clears only when the given transform is the current target, so releasing an old target
    /// leaves a newer one in place.
    /// </summary>
    public void SetToNotFollowObject(Transform transform)
    {
        if (objectToFollow == transform)
        {
            objectToFollow = null;
        }
    }

    private void Update()
    {
        Vector3 camPos = AsftuMainCamera.Instance.transform.position;
        Vector3 pos = transform.position;

        var tFollow = objectToFollow;
        if (tFollow == null
            && PlayerController.Instance != null
            && PlayerController.Instance.gameObject.activeInHierarchy
            && Mathf.Abs(PlayerController.Instance.transform.position.x - camPos.x) < 4.23f
            )
        {
            tFollow = PlayerController.Instance.gameObject.transform;
        }


        if (tFollow != null)
        {
            transform.position = tFollow.position;
        }
        else
        {
            // Closes 30% of the gap each frame. Example: listener x 0 and camera x 10 give 3, then
            // 5.1.
            pos.x += (camPos.x - pos.x) * 0.3f;
            pos.y += (camPos.y - pos.y) * 0.3f;

            transform.position = pos;
        }
    }
}
