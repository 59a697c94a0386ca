/*
 * Random debris minigame with a second target. Each frame the follower's collider is moved onto
 * the current follower, if there is one, before spawning runs. Hit checks are replaced so that
 * hitting the player or the follower runs that target's own fail block, without stopping pattern
 * blocks.
 */
using com.alvaren.asftu;
using UnityEngine;

public class MinigameFallingDebris_AtmaMarin : MinigameFallingDebrisRandom
    {
        public Collider2D marinColllider;
        public string minigameFailMarinBlock;

        protected override void UpdateMinigameFallingDebris(float deltaTime)
        {
            if (FollowerManager.Instance.CurrentFollower != null) 
            {
                marinColllider.transform.position = FollowerManager.Instance.CurrentFollower.transform.position;
            }

            base.UpdateMinigameFallingDebris(deltaTime);
        }

        public override void CheckHit(MinigameFallingDebris_ObstacleController debris, Collider2D collider)
        {
            if (!enabled)
                return;

            if (collider == atmaCollider)
            {
                debris.HitPlayer();
                flowchart.ExecuteBlock(minigameFailAtmaBlock);
            }
            else if (collider == marinColllider)
            {   
                debris.HitPlayer();
                flowchart.ExecuteBlock(minigameFailMarinBlock);
            }
        }
    }
