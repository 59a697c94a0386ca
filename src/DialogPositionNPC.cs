/*
 * Follows the base offset logic, except that y is raised by 0.8 when relativeToDefaultHeightNPC is
 * set, after any world offset has been added.
 */
using UnityEngine;

public class DialogPositionNPC : DialogPosition
{
    [SerializeField] protected bool relativeToDefaultHeightNPC = true;

    protected override Vector3 GetPosition(SpriteRenderer sr, bool worldPos)
    {
        Vector3 pos = customPos;

        if (sr != null && sr.flipX)
        {
            pos.x *= -1;
        }

        if (worldPos) pos += transform.position;

        if(relativeToDefaultHeightNPC) pos.y += 0.8f;

        return pos;
    }
}
