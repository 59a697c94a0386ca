/*
 * Base class for falling-debris minigames. Each frame it moves the player's hit collider onto the
 * player, then calls UpdateMinigameFallingDebris for subclass logic. Obstacles report trigger
 * contacts through CheckHit. A contact with the player's collider stops every pattern block,
 * destroys the debris and runs the fail block.
 */
using System.Collections.Generic;
using com.alvaren.asftu;
using UnityEngine;
using Fungus;

public class MinigameFallingDebris : Minigame
{
    // Debris destroyed in pattern should be block which result in finishing minigame.
    public List<Block> patternBlocks = new List<Block>(); 

    [SerializeField]
    private Transform ground;
    public Transform Ground { get { return ground; } }

    public Flowchart flowchart;
    public Collider2D atmaCollider;
    public string minigameFailAtmaBlock;

    public virtual void CheckHit(MinigameFallingDebris_ObstacleController debris, Collider2D collider)
    {
        if (!enabled)
            return;

        if (collider == atmaCollider)
        {
            foreach (var block in patternBlocks)
            {
                block.Stop();
            }
            debris.HitPlayer();
            flowchart.ExecuteBlock(minigameFailAtmaBlock);
        }
    }

    /// <summary>
    /// This method is sealed so subclasses cannot skip the collider sync. They override
    /// UpdateMinigameFallingDebris instead.
    /// </summary>
    protected sealed override void UpdateDefault(float deltaTime)
    {
        atmaCollider.transform.position = PlayerController.Instance.transform.position;
        UpdateMinigameFallingDebris(deltaTime);
    }

    protected virtual void UpdateMinigameFallingDebris(float deltaTime) { }

    protected override void StopMinigameOverride()
    {
        // Clearing the list means pattern blocks must be added again before the next run.
        patternBlocks = new List<Block>();
        gameObject.SetActive(false);
    }
}
