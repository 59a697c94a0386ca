/*
 * Drives a character with two states, idle and walk, from left/right input. It moves a Rigidbody2D
 * and picks animation clips from the talk state and from whichever animator is active. Each frame,
 * while the player controller is controllable and the game is not paused, UpdateKey resolves the
 * held direction, then the delegate that ChangeState installed (UpdateIdle or UpdateWalk) decides
 * transitions. Facing lives only in the sprite's flipX, so CurrentDirection and SetDirection read
 * and write the same state. After movement, the PlayerController's transform is pinned to this
 * object and its interaction check runs.
 */
using DG.Tweening;
using UnityEngine;
using FMODUnity;

namespace com.alvaren.asftu
{
    public class AtmaRayaController : MonoBehaviour
    {
        /// <summary>
        /// Last state that ChangeState completed; when Walk is refused because of an obstacle, this
        /// keeps its previous value.
        /// </summary>
        private CharacterState _state;
        private TalkState _talkState;

        /// <summary>
        /// Animator that clips are played on, swapped between animator and rayaAnimator; each
        /// enum-driven clip choice branches on which one this is.
        /// </summary>
        private Animator currentAnimator;

        [SerializeField] private Animator animator;
        [SerializeField] private Animator rayaAnimator;
        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private Rigidbody2D rb;
        [SerializeField] private PlayerCollider colliderLeft;
        [SerializeField] private PlayerCollider colliderRight;
        [SerializeField] private float speed = 1f;

        /// <summary>
        /// Null while neither direction is held; otherwise the most recently pressed direction that
        /// is still held.
        /// </summary>
        private PlayerController.Direction? currentDirectionKey;
        /// <summary>
        /// Assigned only by ChangeState; the Idle call in Awake makes sure it is non-null before
        /// Update first invokes it.
        /// </summary>
        private System.Action<float> updateAction;

        /// <summary>
        /// Clip names for the animator field, selected by state and talk state.
        /// </summary>
        public struct AnimationName
        {
            public const string IDLE = "idle";
            public const string IDLE_ATMA_TALK = "idleAtmaTalk";
            public const string IDLE_RAYA_TALK = "idleRayaTalk";
            public const string WALK = "walk";
            public const string WALK_ATMA_TALK = "walkAtmaTalk";
            public const string WALK_RAYA_TALK = "walkRayaTalk";
        }

        /// <summary>
        /// Clip names for rayaAnimator; this class plays only IDLE and WALK, regardless of talk
        /// state.
        /// </summary>
        public struct AnimationRayaName
        {
            public const string IDLE = "altASickIdle";
            public static readonly string[] IDLE_VARIANTS = { "idleB", "idleC", "idleD" };
            public const string WALK = "altASickWalk";
            public const string GLANCE = "glance";
            public const string OPENBOOK = "openBook";
            public const string CLOSEBOOK = "closeBook";

            #region level 2
            public const string RUN = "run";
            public const string RUNTURN = "runTurn";
            public const string BRAKE = "brake";
            public const string WALKTURN = "walkTurn";
            public const string OPENBOOK_SPACEDIVE = "openBookSpacedive";
            #endregion
        }

        private void Awake()
        {
            currentAnimator = animator;
            // Replaces the serialized sprite renderer with the one beside the animator, so
            // flipX-based facing is read from that sprite.
            spriteRenderer = currentAnimator.GetComponent<SpriteRenderer>();
            
            // Entering Idle here sets updateAction and the initial clip.
            ChangeState(CharacterState.Idle);
			PlayerController.Instance.SetActive(false);
        }

        private void Update()
        {
            // Both input and state updates are frozen while uncontrollable or paused, so a held
            // key has no effect until control returns.
            if (PlayerController.Instance.isControllable && !AsftuMainManager.NeedToPauseGame)
            {
                var deltaTime = Time.deltaTime;
                // Runs before updateAction so the state logic sees this frame's direction key.
                UpdateKey(deltaTime);
                updateAction(deltaTime);

                PlayerController.Instance.transform.position = transform.position;
                // The interaction update is driven from here, so interactions only tick while this
                // gate is open.
                PlayerController.Instance.charInteract.Update();
            }
        }

        /// <summary>
        /// Example: hold Left gives Left; press Right while holding Left gives Right; release Right
        /// with Left still held falls back to Left; release both gives null.
        /// </summary>
        private void UpdateKey(float deltaTime)
        {
            if (InputManager.Instance.CheckIfInputMoveLeftWasPressed())
            {
                currentDirectionKey = PlayerController.Direction.Left;
            }
            else if (InputManager.Instance.CheckIfInputMoveRightWasPressed())
            {
                currentDirectionKey = PlayerController.Direction.Right;
            }

            // A released key falls back to the opposite key if it is still held, otherwise clears
            // the direction.
            if (currentDirectionKey == PlayerController.Direction.Left)
            {
                if (!InputManager.Instance.CheckIfInputMoveLeftIsPressed())
                {
                    if (InputManager.Instance.CheckIfInputMoveRightIsPressed())
                    {
                        currentDirectionKey = PlayerController.Direction.Right;
                    }
                    else
                    {
                        currentDirectionKey = null;
                    }
                }
            }
            else if (currentDirectionKey == PlayerController.Direction.Right)
            {
                if (!InputManager.Instance.CheckIfInputMoveRightIsPressed())
                {
                    if (InputManager.Instance.CheckIfInputMoveLeftIsPressed())
                    {
                        currentDirectionKey = PlayerController.Direction.Left;
                    }
                    else
                    {
                        currentDirectionKey = null;
                    }
                }
            }
        }

        /// <summary>
        /// Facing is never changed here, so a key opposite to the current facing leaves the
        /// character idle until SetDirection turns it.
        /// </summary>
        private void UpdateIdle(float deltaTime)
        {
            if (currentDirectionKey != null && CurrentDirection == currentDirectionKey)
            {
                ChangeState(CharacterState.Walk);
            }
        }

        private void UpdateWalk(float deltaTime)
        {
            // Stops walking when the key is released, the other direction becomes active, or the
            // collider ahead reports an obstacle.
            if (currentDirectionKey == null || currentDirectionKey != CurrentDirection || !CheckIfAbleToMoveInDirection(CurrentDirection))
            {
                ChangeState(CharacterState.Idle);
            }
        }

        #region Set State/Animation/Sprite Related

        /// <summary>
        /// Calling this with the current state restarts the clip from frame zero and reapplies
        /// velocity, which SetTalkState relies on.
        /// </summary>
        public void ChangeState(CharacterState targetState)
        {
            switch (targetState)
            {
                case CharacterState.Idle:
                    {
                        rb.velocity = new Vector3(0, 0, 0);
                        if (currentAnimator == animator)
                        {
                            switch (_talkState)
                            {
                                case TalkState.None:
                                    SetAnimation(AnimationName.IDLE);
                                    break;
                                case TalkState.Atma:
                                    SetAnimation(AnimationName.IDLE_ATMA_TALK);
                                    break;
                                case TalkState.Raya:
                                    SetAnimation(AnimationName.IDLE_RAYA_TALK);
                                    break;
                            }
                        }
                        else
                        {
                            SetAnimation(AnimationRayaName.IDLE);
                        }
                        updateAction = UpdateIdle;
                    }
                    break;
                case CharacterState.Walk:
                    {
                        // When blocked, returns before touching velocity, clip, updateAction or
                        // _state, so from Idle the character stays idle and UpdateIdle retries
                        // next frame.
                        if (!CheckIfAbleToMoveInDirection(CurrentDirection))
                        {
                            return;
                        }

                        // With speed 1 and facing Left, velocity becomes (-1, 0).
                        rb.velocity = new Vector3(speed * (CurrentDirection == PlayerController.Direction.Right ? 1 : -1), 0, 0);
                        if (currentAnimator == animator)
                        {
                            switch (_talkState)
                            {
                                case TalkState.None:
                                    SetAnimation(AnimationName.WALK);
                                    break;
                                case TalkState.Atma:
                                    SetAnimation(AnimationName.WALK_ATMA_TALK);
                                    break;
                                case TalkState.Raya:
                                    SetAnimation(AnimationName.WALK_RAYA_TALK);
                                    break;
                            }
                        }
                        else
                        {
                            SetAnimation(AnimationRayaName.WALK);
                        }

                        updateAction = UpdateWalk;
                        SetDirection(CurrentDirection);
                    }
                    break;
            }

            _state = targetState;
        }

        /// <summary>
        /// Plays from normalized time 0 on layer 0; Update(0) applies the first pose at once
        /// instead of on the next animator tick.
        /// </summary>
        public void SetAnimation(string clip)
        {
            currentAnimator.Play(clip, 0, 0f);
            currentAnimator.Update(0);
        }

        public PlayerController.Direction CurrentDirection => spriteRenderer.flipX ? PlayerController.Direction.Left : PlayerController.Direction.Right;

        public void SetDirection(PlayerController.Direction direction)
        {
            spriteRenderer.flipX = direction == PlayerController.Direction.Left;
        }

        /// <summary>
        /// Only swaps the clip variant by re-running the current state; in Walk this also resets
        /// velocity from speed.
        /// </summary>
        public void SetTalkState(TalkState talkState)
        {
            _talkState = talkState;
            ChangeState(_state);
        }

        /// <summary>
        /// Takes effect on the next ChangeState, which will then use AnimationRayaName clips.
        /// </summary>
        public void SetAnimatorRaya()
        {
            currentAnimator = rayaAnimator;
        }
        
        public void SetAnimatorToRayaAtma()
        {
            currentAnimator = animator;
        }

        /// <summary>
        /// Any direction other than Left is checked against the right collider.
        /// </summary>
        private bool CheckIfAbleToMoveInDirection(PlayerController.Direction direction)
        {
            switch (direction)
            {
                case PlayerController.Direction.Left:
                    return !colliderLeft.HitObstacle;
                default:
                    return !colliderRight.HitObstacle;
            }
        }

        /// <summary>
        /// Applied only when Walk is next entered; the current velocity is left unchanged.
        /// </summary>
        public void SetSpeed(float value)
        {
            speed = value;
        }
        #endregion

        public enum CharacterState
        {
            Idle,
            Walk
        }

        public enum TalkState
        {
            None,
            Atma,
            Raya
        }

        /// <summary>
        /// Makes the main sound listener track this object while it is enabled.
        /// </summary>
        public void OnEnable()
        {
            AsftuMainSoundListener.Instance.SetToFollowObject(transform);
        }

        public void OnDisable()
        {
            AsftuMainSoundListener.Instance.SetToNotFollowObject(transform);
        }
    }
}
