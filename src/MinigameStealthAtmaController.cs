/*
 * Drives the stealth character. It reads left and right input, switches between crouch and walk
 * through animator transitions, and moves sideways while walking unless the collider on that side
 * reports an obstacle. Patroller triggers set inPatrollerArea and exposed-area triggers set
 * isTouchingExposedArea. UpdateExposedState combines these with the state and the animation
 * progress into IsExposed, which MinigameStealth reads. isTransitioning is raised when a crouch or
 * walk transition starts and cleared by StartCrouch or StartWalk; walking movement waits until it
 * is cleared.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using com.alvaren.asftu;

public class MinigameStealthAtmaController : MonoBehaviour
{
    public bool isTransitioning = false;
    public enum State
    {
        Crouch,
        Walk
    }
    public State state;
    public Animator animator;
    public SpriteRenderer sr;

    public float speed;

    /// <summary>
    /// Direction of the key currently steering the character; null means no movement key, which
    /// makes the character crouch.
    /// </summary>
    private PlayerController.Direction? currentDirectionKey;

    public bool isTouchingExposedArea;

    public bool IsExposed { get; private set; }

    [FormerlySerializedAs("exposedIcon")] 
    public Animator stealthIcon;

    public MinigameStealthPatroller inPatrollerArea;

    [SerializeField] private PlayerCollider colliderLeft;
    [SerializeField] private PlayerCollider colliderRight;

    string sfxCrouch = "event:/SFX/Ch1/SFX_Hiding";
    string sfxStep = "event:/SFX/Generic/SFX_Footstep_Stealth";

    public bool enableInput = true;
    
    /// <summary>
    /// Clears exposure and the patroller link but leaves state, isTransitioning and
    /// isTouchingExposedArea unchanged.
    /// </summary>
    public void Reset()
    {
        IsExposed = false;

        inPatrollerArea = null;
    }

    public void ChangeStateToCrouch()
    {
        if (state == State.Walk)
        {
            // Reversing mid-transition starts the crouch clip at the mirror of the current
            // progress, e.g. 0.3 through becomes 0.7, and the crouch sound is not played again.
            if (isTransitioning)
            {
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
                animator.Play("crouch", -1, 1f - Mathf.Clamp(info.normalizedTime, 0f, 1f));
                
            }
            else
            {
                isTransitioning = true;
                animator.Play("crouch", -1, 0);
                AudioManager.Instance.PlaySFX(sfxCrouch);
            }
        }


        // Update(0) applies the Play call at once, so GetCurrentAnimatorStateInfo reports the new
        // clip within the same frame, for example in UpdateExposedState.
        animator.Update(0);
        state = State.Crouch;
    }

    public void ChangeStateToWalk()
    {
        if (state == State.Crouch)
        {
            if (isTransitioning)
            {
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
                animator.Play("crouchToWalk", -1, 1f - Mathf.Clamp(info.normalizedTime, 0f, 1f));
                
            }
            else
            {
                isTransitioning = true;
                animator.Play("crouchToWalk", -1, 0);
                AudioManager.Instance.PlaySFX(sfxCrouch);
            }
        }
        else
        {
            // Already walking, so the sneak clip is just restarted with no transition flag.
            animator.Play("sneak", -1, 0);
        }


        animator.Update(0);
        state = State.Walk;
    }

    public void StartCrouch()
    {
        isTransitioning = false;
    }

    public void StartWalk()
    {
        isTransitioning = false;
    }

    public void UpdateDefault(float deltaTime)
    {
        PlayerController.Instance.charInteract.Update();

        // check if key pressed to move left or right
        if (enableInput)
        {
            // A newly pressed key takes priority: the last key pressed sets the direction even
            // while the other is still held.
            if (InputManager.Instance.CheckIfInputMoveLeftWasPressed())
            {
                currentDirectionKey = PlayerController.Direction.Left;
            }
            else if (InputManager.Instance.CheckIfInputMoveRightWasPressed())
            {
                currentDirectionKey = PlayerController.Direction.Right;
            }

            // When the steering key is released, the direction falls back to the other key if it
            // is held, otherwise to none.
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

        if (currentDirectionKey != null)
        {
            // Crouch is left only if the side named by the key is clear; a blocked key still turns
            // the sprite but keeps the character crouching.
            if (state != State.Walk)
            {
                if (CheckIfAbleToMoveInDirection((PlayerController.Direction)currentDirectionKey))
                    ChangeStateToWalk();
            }

            sr.flipX = currentDirectionKey == PlayerController.Direction.Left;
        }
        else
        {
            if (state != State.Crouch)
            {
                ChangeStateToCrouch();
            }
        }

        // No movement happens during a crouch or walk transition.
        if (!isTransitioning)
        {
            if (state == State.Walk)
            {
                UpdateWalk(deltaTime);
            }
        }

        UpdateExposedState();

        if (PlayerController.Instance.charInteract.ToInteract != null)
        {
            PlayerController.Instance.charInteract.CheckInteractButton();
        }
    }

    private void UpdateWalk(float deltaTime)
    {
        Vector3 newPos = transform.position;

        // Movement follows the facing set from the key, e.g. speed 2 and deltaTime 0.5 move 1
        // unit; a blocked side switches to crouch instead of moving.
        if (sr.flipX)
        {
            if (CheckIfAbleToMoveInDirection(PlayerController.Direction.Left))
            {
                newPos.x -= speed * deltaTime;
            }
            else
            {
                ChangeStateToCrouch();
            }
        }
        else
        {
            if (CheckIfAbleToMoveInDirection(PlayerController.Direction.Right))
            {
                newPos.x += speed * deltaTime;
            }
            else
            {
                ChangeStateToCrouch();
            }
        }

        transform.position = newPos;
    }

    public void stepSound()
    {
        AudioManager.Instance.PlaySFX(sfxStep);
    }

    /// <summary>
    /// Stay rather than Enter keeps the flag true on each physics step while overlapping. With two
    /// overlapping exposed areas, leaving one clears the flag until the next Stay call.
    /// </summary>
    public void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.GetComponent<MinigameStealthExposedArea>() != null)
        {
            isTouchingExposedArea = true;
        }
    }

    public void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.GetComponent<MinigameStealthExposedArea>() != null)
        {
            isTouchingExposedArea = false;
        }
    }

    /// <summary>
    /// Exposure only counts inside a patroller area, where the stealth icon is shown. Touching an
    /// exposed area always exposes. Mid-transition, walking exposes from normalizedTime 0.5 on, and
    /// crouching exposes until 0.5. Otherwise walking exposes and crouching hides. Outside any area
    /// the character is never exposed and the icon is hidden.
    /// </summary>
    public void UpdateExposedState()
    {
        if (inPatrollerArea != null)
        {
            stealthIcon.gameObject.SetActive(true);
                
            if (isTouchingExposedArea)
            {
                IsExposed = true;
            }
            else if (isTransitioning)
            {
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

                if (state == State.Walk)
                {
                    IsExposed = info.normalizedTime >= 0.5f;
                }
                else if (state == State.Crouch)
                {
                    IsExposed = info.normalizedTime < 0.5f;
                }

            }
            else
            {
                IsExposed = state == State.Walk;
            }
        }
        else
        {
            IsExposed = false;
            stealthIcon.gameObject.SetActive(false);
        }

        stealthIcon.SetBool("exposed", IsExposed);
    }

    /// <summary>
    /// The side collider's HitObstacle flag gates movement for that direction.
    /// </summary>
    private bool CheckIfAbleToMoveInDirection(PlayerController.Direction direction)
    {
        if (direction == PlayerController.Direction.Left)
        {
            return !colliderLeft.HitObstacle;
        }
        else
        {
            return !colliderRight.HitObstacle;
        }
    }

    /// <summary>
    /// Turning input off forces a crouch, which counts as hidden unless an exposed area is touched.
    /// </summary>
    public void SetEnableInput(bool enable)
    {
        enableInput = enable;
        if (!enable)
        {
            ChangeStateToCrouch();
        }
    }
    
    /// <summary>
    /// The sound listener follows this character while it is enabled and is released when it is
    /// disabled.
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
