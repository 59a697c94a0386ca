/*
 * Marks a falling object as cherry or not through the inspector. It flags the object as hit when
 * it collides with any object that has a catching-pose component. The minigame manager polls IsHit
 * each frame and moves the object down by speed.
 */
using UnityEngine;

public class MinigameGrandpaKersen_DroppedObject : MonoBehaviour {

    public bool IsHit
    {
        get
        {
            return isHit;
        }
    }

    public bool IsKersen
    {
        get
        {
            return isKersen;
        }
    }

    [SerializeField]
    private bool isKersen;
    private bool isHit;
    public float speed;

    public void Init(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    protected void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<MinigameGrandpaKersen_Atma>() != null) {
            isHit = true;
        }
    }

}
