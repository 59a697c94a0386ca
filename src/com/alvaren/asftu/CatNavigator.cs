/*
 * Drives the cat as a state machine over idle, walk, cautious, sit and tickled, layered on
 * CharacterNavigator's target movement. CharacterNavigator.UpdateDefault calls UpdateOverride only
 * while unpaused, and UpdateOverride dispatches to one per-state update unless a transition clip
 * is playing. A walking cat follows the target while the player is ahead or near, turns cautious
 * after a second without them, and idles if they stay away. An idle cat sits once the player is
 * more than 3.8 units away horizontally, and otherwise plays idle variants on a timer. Each state
 * change picks its clip from the state being left.
 */
using FMODUnity;
using UnityEngine;

namespace com.alvaren.asftu
{
    /// <summary>
    /// Navigator for cat. Contains unique characteristic of cat like <br/>
    /// idle variant animation,<br/>
    /// sit from distant,<br/>
    /// cautious, walk only when close from another navigator
    /// </summary>
    public class CatNavigator : CharacterNavigator
    {

        protected const string ANIM_WALK = "walk";
        protected const string ANIM_IDLE = "idleA";
        protected const string ANIM_SIT = "sitLick";
        protected const string ANIM_STRETCH = "stretch";
        protected const string ANIM_CAUTIOUS = "cautious";

        protected const string ANIM_TRANS_WALKTOIDLE = "walkToIdle";
        protected const string ANIM_TRANS_IDLETOWALK = "idleToWalk";
        protected const string ANIM_TRANS_SITTOIDLE = "sitToIdle";
        protected const string ANIM_TRANS_SITTOWALK = "sitToWalk";
        protected static readonly string[] ANIM_IDLE_VARIANTS = new string[] { "idleB", "idleC" };

        /// <summary>
        /// Tickled reuses the idle clip, so leaving tickled for idle needs no new animation.
        /// </summary>
        protected const string ANIM_TICKLED = ANIM_IDLE;

        /// <summary>
        /// While true, UpdateOverride does nothing. StartIdle, StartWalk, ChangeStateToTickled and
        /// the cautious-to-walk branch set it false.
        /// </summary>
        protected bool isTransitioning;

        protected State state;
        protected const float IDLE_TIMER_TO_VARIANT = 6f;

        /// <summary>
        /// Seconds counted toward an idle variant; a negative value stops the counting.
        /// </summary>
        protected float idleTimer;

        protected float cautiousTimer;
        protected const float TIMER_LIMIT_CAUTIOUS = 2.5f;

        public enum State
        {
            idle,
            walk,
            sit,
            cautious,
            tickled
        }

        [SerializeField]
        [EventRef]
        protected string sound_purr;
        public StudioEventEmitter studioEventEmitter;
        protected override void SpawnOverride()
        {
            // Cautious timing starts fresh on each spawn.
            cautiousTimer = 0f;
            // Spawning plays idleA directly, with no transition, and restarts the idle variant
            // timer.
            StartIdle();
        }

        protected override void UpdateOverride(float deltaTime)
        {
            if (isTransitioning)
            {
                /* do nothing */
            }
            else
            {
                switch (state)
                {
                    case State.walk:
                        UpdateWalk(deltaTime);
                        break;
                    case State.idle:
                        UpdateIdle(deltaTime);
                        break;
                    case State.cautious:
                        UpdateCautious(deltaTime);
                        break;
                    case State.sit:
                        UpdateSit(deltaTime);
                        break;
                    // Tickled lands here, so a tickled cat stays put until some caller changes its
                    // state.
                    default: 
                        break;
                }
            }
        }

        private void UpdateWalk(float deltaTime)
        {
            if (CheckIfNeedToMove())
            {
                // A sighting sets the counter to 0 and this frame's delta is then added, so it
                // measures unbroken time without the player. For example, at 60 fps about 60
                // frames in a row reach the 1 second limit, and the cat turns cautious.
                if (CheckIfPlayerInFrontOrNearNavigator())
                {
                    timerFarFromPlayer = 0f;
                }
                timerFarFromPlayer += deltaTime;
                if (timerFarFromPlayer < TIMER_LIMIT_FAR_FOM_PLAYER)
                {
                    MoveCharacter();
                }
                else
                {
                    ChangeStateToCautious();
                }
            }
            else
            {
                ChangeStateToIdle();
            }
        }

        private void UpdateCautious(float deltaTime)
        {
            if (CheckIfNeedToMove())
            {
                if (CheckIfPlayerInFrontOrNearNavigator())
                {
                    ChangeStateToWalk();
                }
                else
                {
                    // This only accumulates while the player stays behind and away. cautiousTimer
                    // is zeroed on entering cautious, so 2.5 seconds of absence end in idle.
                    cautiousTimer += deltaTime;
                    if (cautiousTimer >= TIMER_LIMIT_CAUTIOUS)
                    {
                        ChangeStateToIdle();
                    }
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
            else if (Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x) > DISTANCE_LIMIT_TO_PLAYER_FOR_SIT)
            {
                ChangeStateToSit();
            }
            else
            {
                CheckToChangeToIdleVariant();
            }
        }

        private void UpdateSit(float deltaTime)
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
            // From idle or tickled no clip is played here. Only the state changes before
            // CharacterNavigator clears isPaused.
            if (state == State.walk || state == State.cautious)
            {
                anim.Play(ANIM_TRANS_WALKTOIDLE);
                isTransitioning = true;
            }
            else if (state == State.sit)
            {
                anim.Play(ANIM_TRANS_SITTOIDLE);
                isTransitioning = true;
            }
            state = State.idle;

            base.ChangeStateToIdle(forceAnimation);
        }

        /// <summary>
        /// Pause navigator to move
        /// </summary>
        public override void Pause()
        {
            // Pause shows the idle clip but leaves the state untouched. ChangeStateToIdle is the
            // call that clears isPaused again.
            anim.Play(ANIM_IDLE);
            base.Pause();
        }

        private void StartIdle()
        {
            isTransitioning = false;
            ResetTimerIdle();
            anim.Play(ANIM_IDLE);
            state = State.idle;
        }

        protected virtual void ChangeStateToWalk()
        {
            if (state == State.idle)
            {
                anim.Play(ANIM_TRANS_IDLETOWALK);
                isTransitioning = true;
            }
            else if (state == State.sit)
            {
                anim.Play(ANIM_TRANS_SITTOWALK);
                isTransitioning = true;
            }
            else if (state == State.cautious)
            {
                // No transition clip is used, so state updates resume on the next frame.
                anim.Play(ANIM_WALK);
                isTransitioning = false;
            }
            state = State.walk;
        }
        private void StartWalk()
        {
            isTransitioning = false;
        }

        private void ChangeStateToCautious()
        {
            state = State.cautious;
            cautiousTimer = 0f;
            anim.Play(ANIM_CAUTIOUS);
        }

        private void ChangeStateToSit()
        {
            state = State.sit;
            anim.Play(ANIM_SIT);
        }

        /// <summary>
        /// Count timer idle when idle, so if it has passed limit it will play random idle variant animation
        /// </summary>
        public void CheckToChangeToIdleVariant()
        {
            // After a variant plays, the timer sits at -1 and stays there until ResetTimerIdle is
            // called with a non-negative value, as StartIdle does. The method reads Time.deltaTime
            // itself rather than a passed-in delta.
            if (idleTimer >= 0)
            {
                idleTimer += Time.deltaTime;
                if (idleTimer >= IDLE_TIMER_TO_VARIANT)
                {
                    ChangeAnimToIdeVariant();
                    ResetTimerIdle(-1f);
                }
            }
        }

        private void ChangeAnimToIdeVariant()
        {
            // Int Random.Range excludes its upper bound, which gives index 0 or 1 for the two
            // variants.
            int randNum = Random.Range(0, ANIM_IDLE_VARIANTS.Length);
            anim.Play(ANIM_IDLE_VARIANTS[randNum]);
        }

        /// <summary>
        /// Change state to tickled.
        /// </summary>
        public void ChangeStateToTickled()
        {
            anim.Play(ANIM_TICKLED);
            state = State.tickled;
            // Clearing isTransitioning ends any pending transition freeze.
            isTransitioning = false;
        }

        /// <summary>
        /// Reset idle Timer. When timer meet limit it will change animation to idle variant
        /// </summary>
        /// <param name="time"></param>
        public void ResetTimerIdle(float time = 0f)
        {
            idleTimer = time;
        }

        public void PlaySound_Purr()
        {
            // The event path from the serialized sound_purr is assigned before each Play.
            studioEventEmitter.Event = sound_purr;
            studioEventEmitter.Play();
        }
    }
}
