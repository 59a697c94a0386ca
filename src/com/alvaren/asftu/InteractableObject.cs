/*
 * Abstract base behaviour for scene objects the player can interact with, whose overlap with the
 * player is tracked through 2D trigger callbacks. While active and overlapping the player, each
 * Update registers the object with the player's CharacterInteract. UpdateCollideWithPlayer then
 * decides what happens. Collision-type objects run Interact at once. Key-type objects become the
 * player's current target and show the balloon icon when the player faces an accepted direction.
 * CheckKeyInteract polls one configured input and calls Interact, which subclasses override. The
 * position helpers give where the player should stand and where the balloon appears, and they
 * mirror offsets to match the sprite's facing.
 */
using UnityEngine;

namespace com.alvaren.asftu
{
    public abstract class InteractableObject : MonoBehaviour
    {
        public enum InteractionTriggerType
        {
            Collission, Key
        }
        /// <summary>
        /// Selects which input CheckKeyInteract polls; a value not handled by its switch never
        /// triggers Interact.
        /// </summary>
        public InputKeyType inputKeyType;
        public InteractionBalloon.Icon icon;
        [SerializeField] protected string fungusMessage;

        /// <summary>
        /// When true, GetInteractPosition mirrors the offset by which side the player stands on,
        /// instead of by the sprite's flipX.
        /// </summary>
        public bool canBeFlipped = false;
        /// <summary>
        /// Filled from this GameObject in Awake when left unassigned; if still null, offsets are
        /// never mirrored and GetSignPosition skips the DialogPosition lookup.
        /// </summary>
        public SpriteRenderer spriteRenderer;

        [SerializeField] public bool haveInteractPosition = false;
        /// <summary>
        /// Local offset of the balloon, used when no DialogPosition supplies one; drawn unmirrored
        /// by OnDrawGizmosSelected.
        /// </summary>
        [SerializeField] private Vector2 signPosition = new Vector2(0, 0.7f);

        /// <summary>
        /// When false, interactPosition is returned as a world position with no offset or
        /// mirroring.
        /// </summary>
        [SerializeField] public bool interactPositionIsRelative = true;
        [SerializeField] public bool interactPositionIsRelativeToDirection = true;
        [SerializeField] public Vector2 interactPosition;
        [SerializeField] private bool signPositionIsRelativeToDirection = true;

        [SerializeField] public bool getSignPositionFromDialogPosition = true;

        /// <summary>
        /// While false, trigger callbacks are ignored and Update stops registering this object with
        /// the player.
        /// </summary>
        [SerializeField] private bool active = true;

        [SerializeField] private int priority;
        [SerializeField] private bool triggerOnOverlap = false;
        /// <summary>
        /// True once a "Player"-tagged collider stays in the trigger; reset only by ClearInteract,
        /// on trigger exit or OnDisable.
        /// </summary>
        private bool isCollideWithPlayer;

        protected enum InputDirection
        {
            Both, Left, Right
        }
        /// <summary>
        /// Left accepts key input only while the player faces Right, and Right only while the
        /// player faces Left.
        /// </summary>
        [SerializeField] protected InputDirection receiveInputFromDirection = InputDirection.Both;

        /// <summary>
        /// Collission makes UpdateCollideWithPlayer call Interact directly; a subclass returning
        /// Key routes through setInteract and the icon instead.
        /// </summary>
        public virtual InteractionTriggerType TriggerType
        {
            get
            {
                return InteractionTriggerType.Collission;
            }
        }

        public string FungusMessage
        {
            get
            {
                return fungusMessage;
            }
        }

        public bool Active
        {
            get
            {
                return active;
            }
            // Setting false runs OnDisable and so drops the overlap flag; setting true does not
            // restore it, it returns on the next OnTriggerStay2D.
            set
            {
                active = value;
                if (!active)
                {
                    OnDisable();
                }
            }
        }

        public bool IsCollideWithPlayer
        {
            get
            {
                return isCollideWithPlayer;
            }
        }  
        
        public int Priority
        {
            get
            {
                return priority;
            }
        }

        public bool TriggerOnOverlap
        {
            get
            {
                return triggerOnOverlap;
            }

            set
            {
                triggerOnOverlap = value;
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position + (Vector3)signPosition, 0.05f);
        }

        /// <summary>
        /// Forces the Collider2D on this GameObject to act as a trigger so the OnTrigger callbacks
        /// below fire; a GameObject without one throws here.
        /// </summary>
        void Awake()
        {
            GetComponent<Collider2D>().isTrigger = true;

            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }

        /// <summary>
        /// Example: interactPosition (0.5, 0), object at x = 3, player at x = 1 and canBeFlipped
        /// true gives x = -0.5, so the result is (2.5, object y). A non-flippable object with flipX
        /// true is mirrored the same way.
        /// </summary>
        public Vector2 GetInteractPosition()
        {
            if (interactPositionIsRelative)
            {
                Vector2 position = interactPosition;
                Vector2 transformPos = transform.position;

                if(spriteRenderer != null && interactPositionIsRelativeToDirection)
                {
                    if (canBeFlipped)
                    {
                        if (PlayerController.Instance.transform.position.x < transform.position.x)
                        {
                            position.x *= -1;
                        }
                    }
                    else
                    {
                        if (spriteRenderer.flipX) position.x *= -1;
                    }
                }
                    

                return position + transformPos;
            }

            return interactPosition;
        }

        /// <summary>
        /// Runs on every physics step while a collider overlaps; subclasses can override
        /// CheckIfCouldInteract to change what counts as the player.
        /// </summary>
        public virtual void OnTriggerStay2D(Collider2D collision)
        {
            if (!active) return;
            CheckIfCouldInteract(collision);
        }

        public void Update()
        {
            if(active && isCollideWithPlayer)
            {
                PlayerController.Instance.charInteract.AddAvailableInteractable(this);
            }
        }

        protected virtual void CheckIfCouldInteract(Collider2D collision)
        {
            if(collision.CompareTag("Player"))
            {
                isCollideWithPlayer = true;
            }
        }

        /// <summary>
        /// Does nothing while the player is not ready to interact. In the key path, a direction
        /// mismatch clears the player's target only if it is this object, so a target set by
        /// another object stays.
        /// </summary>
        public void UpdateCollideWithPlayer()
        {
            var player = PlayerController.Instance;
            if (player.IsReadyToInteract)
            {
                if (TriggerType == InteractionTriggerType.Collission)
                {
                    Interact();
                }
                else
                {
                    if (receiveInputFromDirection == InputDirection.Both ||
                        ((receiveInputFromDirection == InputDirection.Left && player.CurrentDirection == PlayerController.Direction.Right) ||
                        (receiveInputFromDirection == InputDirection.Right && player.CurrentDirection == PlayerController.Direction.Left)))
                    {
                        player.charInteract.setInteract(this);
                        ShowIcon();
                    }
                    else
                    {
                        if (player.charInteract.ToInteract == this)
                        {
                            player.charInteract.clearInteract();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inactive objects ignore the exit, but setting Active to false has already cleared the
        /// flag through OnDisable.
        /// </summary>
        public virtual void OnTriggerExit2D(Collider2D collision)
        {
            if (!active) return;

            if (collision.CompareTag("Player"))
            {
                ClearInteract();
            }
        }

        /// <summary>
        /// Called by Unity when the component is disabled and by the Active setter.
        /// </summary>
        public virtual void OnDisable()
        {
            if (isCollideWithPlayer)
            {
                ClearInteract();
            }
        }

        private void ClearInteract()
        {
            isCollideWithPlayer = false;
        }

        // Interaction
        public virtual void Interact()
        {

        }

        /// <summary>
        /// Called once per check, it reads only the input mapped to inputKeyType, so pressing any
        /// other key does nothing.
        /// </summary>
        public virtual void CheckKeyInteract()
        {
            bool doInteraction = false;

            switch (inputKeyType)
            {
                case InputKeyType.Interact:
                    doInteraction = InputManager.Instance.CheckIfInputConfirmWasPressed();
                    break;
                case InputKeyType.Cancel:
                    doInteraction = InputManager.Instance.CheckIfInputCancelWasPressed();
                    break;
                case InputKeyType.Special:
                    doInteraction = InputManager.Instance.CheckIfInputSpeciallWasPressed();
                    break;
                case InputKeyType.Left:
                    doInteraction = InputManager.Instance.CheckIfInputLeftWasPressed();
                    break;
                case InputKeyType.Right:
                    doInteraction = InputManager.Instance.CheckIfInputRightWasPressed();
                    break;
                case InputKeyType.Up:
                    doInteraction = InputManager.Instance.CheckIfInputUpWasPressed();
                    break;
                case InputKeyType.Down:
                    doInteraction = InputManager.Instance.CheckIfInputDownWasPressed();
                    break;
            }

            if (doInteraction)
            {
                Interact();
            }
        }

        /// <summary>
        /// The balloon is placed at the world-space sign position.
        /// </summary>
        public virtual void ShowIcon()
        {
            InteractionBalloon.Instance.Show(icon);
            InteractionBalloon.Instance.SetPosition(GetSignPosition(true));
        }

        public void SetCanBeFlipped(bool val)
        {
            canBeFlipped = val;
        }

        public void SetHaveInteractPosition(bool val)
        {
            haveInteractPosition = val;
        }

        /// <summary>
        /// A DialogPosition component wins when the flag is set and a sprite renderer exists. Its
        /// Animator is taken from the sprite renderer's GameObject and may be null. Otherwise, with
        /// worldPos false, the raw unmirrored offset is returned. Example in world space:
        /// signPosition (0.2, 0.7), flipX true, object at (5, 1) gives (4.8, 1.7).
        /// </summary>
        public Vector3 GetSignPosition(bool worldPos)
        {
            // Retrieve position that display interact ballon from DialogPosition component
            if (getSignPositionFromDialogPosition && spriteRenderer != null)
            {
                var dialogPosition = GetComponent<DialogPosition>();
                var anim = spriteRenderer.GetComponent<Animator>();
                if(dialogPosition != null)
                {
                    return dialogPosition.GetPosition(anim, worldPos);
                }
            }

            Vector3 v = signPosition;

            if (worldPos)
            {
                if (signPositionIsRelativeToDirection)
                {
                    if (spriteRenderer != null && spriteRenderer.flipX) v.x *= -1;
                }

                v += transform.position;
            }

            return v;
        }
    }
}
