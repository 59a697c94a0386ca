/*
 * Drives a second character from horizontal input while PlayerController remains the reference for
 * the rest of the game. Start calls PlayerController.SetActive(false) and enters Idle. Each
 * Update, while the player is controllable, it resolves the held direction, runs the current
 * state's handler through updateAction, then copies this position and facing onto the player and
 * runs the player's interaction check. ChangeState is the single place that sets velocity, clip
 * and handler, and facing is stored only in the sprite's flipX.
 */
using System;
using UnityEngine;

namespace com.alvaren.asftu
{
    /// <summary>
    /// Controller for an alternate playable character. Moves the character by input and keeps the player in sync with it
    /// </summary>
    public class RayaController : MonoBehaviour
    {
        public struct AnimationRayaName
        {
            public const string IDLE = "altAIdle";
            public const string WALK = "altAWalk";
            public const string GLANCE = "glance";
            public const string OPENBOOK = "openBook";
            public const string CLOSEBOOK = "closeBook";
            public const string RUN = "run";
            public const string RUNTURN = "runTurn";
            public const string BRAKE = "brake";
            public const string WALKTURN = "walkTurn";
            public const string OPENBOOK_SPACEDIVE = "openBookSpacedive";
            public static readonly string[] IDLE_VARIANTS = new string[] { "idleB", "idleC", "idleD" };
        }

        public enum CharacterState
        {
            Idle,
            Walk,
            Glance
        }

        private CharacterState _state;
        /// <summary>
        /// Units per second; the walking velocity is exactly plus or minus 1 on x.
        /// </summary>
        private const float WALK_SPEED = 1f;

        [SerializeField]
        private Animator anim;
        private SpriteRenderer sr;
        /// <summary>
        /// When true, opposing input never turns the character; it stops or stays idle instead.
        /// </summary>
        public bool disableChangeDirection;

        [SerializeField]
        private Rigidbody2D rb;

        /// <summary>
        /// Direction of the horizontal key currently in charge, or null when neither key is held.
        /// </summary>
        private PlayerController.Direction? currentDirectionKey;
        /// <summary>
        /// Handler for the current state, set only by ChangeState. Start assigns it before the
        /// first Update reads it.
        /// </summary>
        private Action<float> updateAction;

        private void Start()
        {
            sr = anim.GetComponent<SpriteRenderer>();
            ChangeState(CharacterState.Idle);
            PlayerController.Instance.SetActive(false);
        }

        private void Update()
        {
            if (PlayerController.Instance.isControllable)
            {
                float deltaTime = Time.deltaTime;
                UpdateKey(deltaTime);
                updateAction(deltaTime);
                // Copied after the state handler runs, so the player's interaction check uses this
                // character's position and facing.
                PlayerController.Instance.transform.position = transform.position;
                PlayerController.Instance.SetDirection(CurrentDirection, false);
                PlayerController.Instance.charInteract.Update();
                if (PlayerController.Instance.charInteract.ToInteract != null)
                {
                    PlayerController.Instance.charInteract.CheckInteractButton();
                }
            }
        }

        private void UpdateKey(float deltaTime)
        {
            // A fresh press wins over a key already held, so the latest key pressed steers.
            if (InputManager.Instance.CheckIfInputMoveLeftWasPressed())
            {
                currentDirectionKey = PlayerController.Direction.Left;
            }
            else if (InputManager.Instance.CheckIfInputMoveRightWasPressed())
            {
                currentDirectionKey = PlayerController.Direction.Right;
            }

            // On release, the other key takes over if it is still held. For example: hold Left,
            // then press Right (Right); release Right while Left is still held (Left again);
            // release Left (null).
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
            else if (currentDirectionKey == PlayerController.Direction.Right && !InputManager.Instance.CheckIfInputMoveRightIsPressed())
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

        private void UpdateIdle(float deltaTime)
        {
            if (currentDirectionKey.HasValue)
            {
                // With direction locked, only a key matching the current facing starts walking;
                // the opposite key keeps the character idle.
                if (disableChangeDirection)
                {
                    if (CurrentDirection == currentDirectionKey)
                    {
                        ChangeState(CharacterState.Walk);
                    }
                    else
                    {
                        ChangeState(CharacterState.Idle);
                    }
                    return;
                }

                if (CurrentDirection != currentDirectionKey)
                {
                    sr.flipX = !sr.flipX;
                }
                ChangeState(CharacterState.Walk);
            }
        }

        private void UpdateWalk(float deltaTime)
        {
            // Velocity comes from the facing before this frame's checks, so a flip takes effect
            // one frame later. Facing right with Left held gives +1 now and -1 on the following
            // frame.
            rb.velocity = new Vector2(WALK_SPEED * (CurrentDirection == PlayerController.Direction.Right ? 1 : -1), 0f);
            if (!currentDirectionKey.HasValue)
            {
                ChangeState(CharacterState.Idle);
                return;
            }

            if (disableChangeDirection)
            {
                // Opposing input stops the character, since Idle zeroes the velocity.
                if (CurrentDirection != currentDirectionKey)
                {
                    ChangeState(CharacterState.Idle);
                }
            }
            else if (CurrentDirection != currentDirectionKey)
            {
                sr.flipX = !sr.flipX;
            }
        }

        private void UpdateGlance(float deltaTime)
        {
            // Glance lasts only while a key opposite the facing is held. No key returns to Idle,
            // and a matching key starts walking.
            if (!currentDirectionKey.HasValue)
            {
                ChangeState(CharacterState.Idle);
                return;
            }

            if (CurrentDirection == currentDirectionKey)
            {
                ChangeState(CharacterState.Walk);
            }
        }

        public void ChangeState(CharacterState targetState)
        {
            switch (targetState)
            {
                case CharacterState.Idle:
                    // Idle and Glance zero the velocity here, because only UpdateWalk sets it each
                    // frame.
                    rb.velocity = Vector2.zero;
                    SetAnimation(AnimationRayaName.IDLE);
                    updateAction = UpdateIdle;
                    break;
                case CharacterState.Walk:
                    SetAnimation(AnimationRayaName.WALK);
                    updateAction = UpdateWalk;
                    SetDirection(CurrentDirection);
                    break;
                case CharacterState.Glance:
                    rb.velocity = Vector2.zero;
                    SetAnimation(AnimationRayaName.GLANCE);
                    updateAction = UpdateGlance;
                    break;
            }
            _state = targetState;
        }

        public void SetAnimation(string clip)
        {
            // Playing at normalized time 0 restarts the clip even when it is already playing, and
            // Update(0f) shows its first pose this frame.
            anim.Play(clip, 0, 0f);
            anim.Update(0f);
        }

        /// <summary>
        /// flipX true means facing left; every turn in this class toggles or sets flipX.
        /// </summary>
        public PlayerController.Direction CurrentDirection => sr.flipX ? PlayerController.Direction.Left : PlayerController.Direction.Right;

        public void SetDirection(PlayerController.Direction direction)
        {
            sr.flipX = direction == PlayerController.Direction.Left;
        }

        public void OnEnable()
        {
            // The sound listener follows this character only while it is enabled.
            AsftuMainSoundListener.Instance.SetToFollowObject(transform);
        }

        public void OnDisable()
        {
            AsftuMainSoundListener.Instance.SetToNotFollowObject(transform);
        }
    }
}
