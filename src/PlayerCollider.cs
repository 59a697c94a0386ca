using UnityEngine;

/// <summary>
/// Tracks whether the player is touching a collider tagged Obstacle, through either a collision or
/// a trigger.
/// </summary>
public class PlayerCollider : MonoBehaviour
{
    bool hitObstacle;       //for now only this variable is active, but later can expand the same template to many things that the player hits (items etc.)
    public bool HitObstacle { get { return hitObstacle; } }
    private void OnCollisionStay2D(Collision2D collision)
    {
        CheckHitObstacle(collision.collider);
    }
    /// <summary>
    /// Any single exit clears the flag, even if another obstacle is still touching. The next stay
    /// event sets it again.
    /// </summary>
    private void OnCollisionExit2D(Collision2D collision)
    {
        CheckExitObstacle(collision.collider);
    }
    private void OnTriggerStay2D(Collider2D collider)
    {
        CheckHitObstacle(collider);
    }
    private void OnTriggerExit2D(Collider2D collider)
    {
        CheckExitObstacle(collider);
    }

    void CheckHitObstacle(Collider2D collider)
    {
       if (collider.CompareTag("Obstacle")){
            hitObstacle = true;
       }
    }

    void CheckExitObstacle(Collider2D collider)
    {
        if (collider.CompareTag("Obstacle"))
        {
            hitObstacle = false;
        }
    }

    /// <summary>
    /// Clears the flag by hand, since a collider that is disabled or destroyed may never send an
    /// exit event.
    /// </summary>
    public void Reset()
    {
        hitObstacle = false;
    }
}
