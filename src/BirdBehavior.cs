using UnityEngine;

/// <summary>
/// One bird of a group: it idles until IdleToFly, then takes off, flies up and away at flyVelocity
/// units per second, and is gone after flyTime seconds.
/// </summary>
public class BirdBehavior : MonoBehaviour
{
    public Animator animator;
    public Vector2 flyVelocity = new Vector2(2f, 3f);
    public float flyTime = 3f;

    private bool flying;
    private float flownTime;

    public void IdleToFly()
    {
        if (flying)
        {
            return;
        }
        flying = true;
        animator.Play("idleToFly");
    }

    void Update()
    {
        if (!flying)
        {
            return;
        }
        transform.position += (Vector3)(flyVelocity * Time.deltaTime);
        flownTime += Time.deltaTime;
        if (flownTime >= flyTime)
        {
            gameObject.SetActive(false);
        }
    }
}
