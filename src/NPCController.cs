using System.Linq;
using UnityEngine;

/// <summary>
/// A patrolling NPC. While patrolling and not paused it walks back and forth through its patrol x
/// positions at speed units per second, facing its way (unflipped faces right). It is paused while
/// the player talks to it or dives into its mind. Its flower marks it as a spacedive target.
/// </summary>
public class NPCController : MonoBehaviour
{
    public NPCSpacediveFlower spacediveFlower;
    public float speed = 1f;
    public bool isPatrolling;
    public float[] patrolPositions = new float[0];

    private bool paused;
    private int nextPosition;

    public void SetPatrolling(bool isPatrolling)
    {
        this.isPatrolling = isPatrolling;
    }

    public void SetPaused(bool paused)
    {
        this.paused = paused;
    }

    /// <summary>
    /// Relative positions are offsets from where the NPC stands now.
    /// </summary>
    public void SetPatrollingPosition(float[] positions, bool positionIsRelative)
    {
        float origin = transform.position.x;
        patrolPositions = positionIsRelative ? positions.Select(x => origin + x).ToArray() : positions;
        nextPosition = 0;
    }

    void Update()
    {
        if (!isPatrolling || paused || patrolPositions.Length == 0)
        {
            return;
        }

        Vector3 pos = transform.position;
        float target = patrolPositions[nextPosition % patrolPositions.Length];
        GetComponent<SpriteRenderer>().flipX = target < pos.x;
        pos.x = Mathf.MoveTowards(pos.x, target, speed * Time.deltaTime);
        transform.position = pos;
        if (pos.x == target)
        {
            nextPosition = (nextPosition + 1) % patrolPositions.Length;
        }
    }
}
