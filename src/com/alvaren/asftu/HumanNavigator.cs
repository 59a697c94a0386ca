/*
 * Runs a two-state idle/walk navigator on CharacterNavigator movement, with no cautious or sit
 * states and no transition clips. A walking human stops to idle once the target is reached or the
 * player has been away for a second. An idle human resumes walking when the target is unreached
 * and the player is ahead or within 0.7 units.
 */
using FMODUnity;
using UnityEngine;

namespace com.alvaren.asftu
{
    /// <summary>
    /// Navigator Navigator for human. Contains core script for navigator to move
    /// </summary>
    public class HumanNavigator : CharacterNavigator
    {
        private const string ANIM_WALK = "walk";
        private const string ANIM_IDLE = "idle";


        public enum State
        {
            idle,
            walk
        }
        /// <summary>
        /// Defaults to idle, the first enum member.
        /// </summary>
        private State state;
        protected override void SpawnOverride()
        {
            // This is forced because state already reads idle after construction, so otherwise the
            // idle clip would never be played on spawn.
            ChangeStateToIdle(true);

        }

        protected override void UpdateOverride(float deltaTime)
        {
            switch (state)
            {
                case State.idle:
                    UpdateIdle(deltaTime);
                    break;
                case State.walk:
                    UpdateWalk(deltaTime);
                    break;
                default:
                    break;
            }
        }

        private void UpdateWalk(float deltaTime)
        {
            if (CheckIfNeedToMove())
            {
                if (CheckIfPlayerInFrontOrNearNavigator())
                {
                    // Same counter as the cat: it is reset on each sighting, so it measures
                    // unbroken time without the player before the human gives up and idles.
                    timerFarFromPlayer = 0f;
                }
                timerFarFromPlayer += deltaTime;
                if (timerFarFromPlayer < TIMER_LIMIT_FAR_FOM_PLAYER)
                {
                    MoveCharacter();
                }
                else
                {
                    ChangeStateToIdle();
                }
            }
            else
            {
                ChangeStateToIdle();
            }
        }

        private void UpdateIdle(float deltaTime)
        {
            if (CheckIfNeedToMove() && CheckIfPlayerInFrontOrNearNavigator())
            {
                ChangeStateToWalk();
            }
        }

        /// <summary>
        /// Change state to idle
        /// </summary>
        public override void ChangeStateToIdle(bool forceAnimation = false)
        {
            if (state == State.walk || forceAnimation)
            {
                anim.Play(ANIM_IDLE);
                // Update(0f) applies the new clip's pose in this frame rather than the next.
                anim.Update(0f);
            }
            state = State.idle;

            base.ChangeStateToIdle(forceAnimation);
        }

        /// <summary>
        /// Pause navigator to move
        /// </summary>
        public override void Pause()
        {
            anim.Play(ANIM_IDLE);
            base.Pause();
        }

        private void ChangeStateToWalk(bool forceAnimation = false)
        {
            if (state == State.idle || forceAnimation)
            {
                // Repeat calls while already walking do not restart the clip.
                anim.Play(ANIM_WALK);
            }
            state = State.walk;
        }
    }
}
