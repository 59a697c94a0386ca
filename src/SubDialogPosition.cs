/*
 * Holds an offset for a dialog anchor, tied to a list of animation names. GetPosition mirrors the
 * offset when the sprite is flipped and can convert it to world space.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class SubDialogPosition : MonoBehaviour
{
    [SerializeField]
    protected string[] animations;

    [SerializeField]
    protected Vector2 position;

    public bool ContainAnimation(string animation)
    {
        // Case-insensitive ordinal comparison. An empty list never matches.
        for (int i = 0; i < animations.Length; i++)
        {
            if (animations[i].Equals(animation, System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Example: offset (0.3,0.5), a flipped sprite and an object at (2,0) give (1.7,0.5,0) in world
    /// space.
    /// </summary>
    public virtual Vector3 GetPosition(SpriteRenderer sr, bool worldPos)
    {
        Vector3 pos = position;

        if (sr != null && sr.flipX)
        {
            pos.x *= -1;
        }

        if (worldPos)
        {
            pos += transform.position;
        }

        return pos;
    }
   
    /// <summary>
    /// Draws a yellow sphere at the world-space anchor in the editor.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 1, 0, 0.75F);
        Gizmos.DrawSphere(GetPosition(GetComponent<SpriteRenderer>(), true), 0.03f);
    }
}
