/*
 * Controller for the player character that keeps one instance across scene loads. Each frame, when
 * no scene is loading, the game is not paused, the player is controllable and the automated
 * controller is off, UpdateKey turns left/right input into a held direction and a double-tap flag.
 * A per-state update then picks the next CharacterState through ChangeState, which sets the
 * animation and base speed. UpdateSpeed writes the horizontal velocity, but only after an
 * animation event has set readyToMove, and it accelerates during Run. Facing is stored only in the
 * sprite's flipX. The class also handles idle variants, FMOD footsteps keyed by the surface
 * underfoot, run particles and interaction gating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FinalSpaceStudios.Audio.Components;
using FMOD.Studio;
using FMODUnity;
using Fungus;
using ShinyShip;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.alvaren.asftu
{
    public class PlayerController : MonoBehaviour
    {
        [HideInInspector]
        public BoxCollider2D boxCollider;
        /// <summary>
        /// Claimed by the first instance to run Awake; any later instance destroys its own
        /// GameObject.
        /// </summary>
        private static PlayerController instance;
        private float currentSpeed;
        private CharacterState _state;
        /// <summary>
        /// Direction currently held, or null when neither direction is held.
        /// </summary>
        private Direction? currentDirectionKey;
        /// <summary>
        /// Seconds after releasing a direction during which pressing it again counts as a double
        /// tap.
        /// </summary>
        private const float DOUBLE_TAP_WINDOW_TIMER = 0.16f;
        private float doubleTapTimerLeft;
        private float doubleTapTimerRight;
        /// <summary>
        /// Makes CheckRunInput true; cleared once no direction is held, except during RunTurn.
        /// </summary>
        private bool doubleTapIsDown;
        [SerializeField]
        private Rigidbody2D rb;
        [SerializeField]
        private Animator anim;
        [SerializeField]
        private Material mainMaterial;
        [HideInInspector]
        public SpriteRenderer sr;
        public RuntimeAnimatorController rayaAnimator;
        public RuntimeAnimatorController atmaAnimator;
        public bool isControllable = false;
        /// <summary>
        /// Set by the animation event handler SetReadyToMove and cleared when entering Idle; while
        /// false, UpdateSpeed applies zero speed.
        /// </summary>
        private bool readyToMove = false;
        [SerializeField]
        private PlayerCollider colliderLeft, colliderRight;

        /// <summary>
        /// Seconds spent in Idle before an idle variant animation plays.
        /// </summary>
        private const float IDLE_TIME = 11f; 
        private float idleTimer = 0;
        /// <summary>
        /// Index of the variant played last, skipped on the next pick for indices 1 and up.
        /// </summary>
        private int lastIdleVariantIndex = -1;
        /// <summary>
        /// Seconds since running started from a non-running state; compared against 0.4 for
        /// braking, 0.3 for step particles and 0.15 for end particles.
        /// </summary>
        private float runTimer;

        /// <summary>
        /// Set to 0.18 when a run ends in Idle or enters Brake; while positive, CheckRunInput stays
        /// true, so pressing a direction again quickly resumes running.
        /// </summary>
        private float timerToRunAgain;
        private float TIMER_TO_RUN_AGAIN_MAX = 0.18f;

        public struct AnimationName
        {
            public const string IDLE = "idle";
            /// <summary>
            /// Index 0 is offered only when the flowchart flag General_HasMagicRedBook is true.
            /// </summary>
            public static readonly string[] IDLE_VARIANTS =
                { "idleB", "idleC", "idleD" };
            public const string WALK = "walk";
            public const string OPENBOOK = "openBook";
            public const string CLOSEBOOK = "closeBook";
            public const string RUN = "run";
            public const string RUNTURN = "runTurn";
            public const string BRAKE = "brake";
            public const string WALKTURN = "walkTurn";

            public const string OPENBOOK_SPACEDIVE = "openBookSpacedive";
        }

        public Animator spacediveFlower;

        public CharacterInteract charInteract;
        public PlayerAutomatedController automatedController;

        // walk
        public float speedWalkAtma = 1f;
        public float speedWalkRaya = 1.25f;
        /// <summary>
        /// Overwritten by SetAnimationToAtma or SetAnimationToRaya with that character's walk
        /// speed.
        /// </summary>
        private float speedWalk = 1f;

        //run
        [SerializeField]
        protected float speedRunAcceleration = 40f;
        [SerializeField]
        protected float speedRunMax = 2.5f;
        [SerializeField]
        protected float speedRunTurning = 0.4f;
        
        public bool ableRun = true; // able to run and zoom

        public static PlayerController Instance { get { return instance; } }
        public CharacterState State { get { return _state; } }
        public Animator Anim { get { return anim; } }

        /// <summary>
        /// Only the first instance initializes and persists; initialize is never run on a
        /// duplicate.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(this.gameObject);
                boxCollider = GetComponent<BoxCollider2D>();
                initialize();
            }
            else
            {
                if (instance != this)
                {
                    Destroy(this.gameObject);
                }
            }
        }

        /// <summary>
        /// AnimationEventAtma must be on this GameObject and automatedController must be assigned
        /// in the inspector, or this throws. The two animation events drive readyToMove and step
        /// particles.
        /// </summary>
        private void initialize()
        {
            rb = GetComponent<Rigidbody2D>();
            anim = GetComponent<Animator>();
            charInteract = GetComponent<CharacterInteract>();
            sr = GetComponent<SpriteRenderer>();
            walkingSoundComponent = GetComponent<WalkingSoundComponent>();

            animationEvent = GetComponent<AnimationEventAtma>();
            animationEvent.setReadyToMoveAction += SetReadyToMove;
            animationEvent.emitRunParticleAction += EmitRunParticle;

            automatedController.Init(this);
        }

        /// <summary>
        /// Walk and Run return early without changing _state when an obstacle blocks the facing
        /// side. _state is assigned last so the cases can read the previous state. Entering Run
        /// from Idle, Walk, WalkTurn or RunTurn resets runTimer and starts at walk speed; from
        /// Brake it keeps speedRunTurning and the timer. Entering Idle clears readyToMove, so the
        /// next movement waits for the animation event.
        /// </summary>
        public void ChangeState(CharacterState targetState)
        {
            switch (targetState)
            {
                case CharacterState.Idle:
                    ResetIdleTimer();
                    SetAnimation(AnimationName.IDLE);
                    SetNotReadyToMove();
                    currentSpeed = 0f;

                    if (_state == CharacterState.Run || _state == CharacterState.RunTurn)
                        timerToRunAgain = TIMER_TO_RUN_AGAIN_MAX;
                    break;
                case CharacterState.Walk:
                    if (!CheckIfAbleToMoveInDirection(CurrentDirection)) return;
                    SetAnimation(AnimationName.WALK);
                    currentSpeed = speedWalk;
                    break;
                case CharacterState.WalkTurn:
                    SetAnimation(AnimationName.WALKTURN);
                    currentSpeed = 0f;
                    break;
                case CharacterState.Run:
                    if (!CheckIfAbleToMoveInDirection(CurrentDirection)) return;
                    if (_state == CharacterState.Idle || _state == CharacterState.Walk || _state == CharacterState.WalkTurn || _state == CharacterState.RunTurn)
                    {
                        runTimer = 0f;
                        currentSpeed = speedWalk;
                    }

                    SetAnimation(AnimationName.RUN);
                    break;
                case CharacterState.RunTurn:
                    SetAnimation(AnimationName.RUNTURN);

                    currentSpeed = speedRunTurning;
                    break;
                case CharacterState.Brake:
                    SetAnimation(AnimationName.BRAKE);
                    currentSpeed = speedRunTurning;

                    timerToRunAgain = TIMER_TO_RUN_AGAIN_MAX;
                    break;
            }

            _state = targetState;
        }

        /// <summary>
        /// A target exactly level in x counts as Right.
        /// </summary>
        public void SetDirection(Transform target, bool animated = false)
        {
            SetDirection(target.position.x < transform.position.x ? Direction.Left : Direction.Right, animated);
        }

        /// <summary>
        /// The animated path only enters WalkTurn when facing differs; the flip itself happens in
        /// FinishTurn. The plain path flips immediately.
        /// </summary>
        public void SetDirection(Direction targetDirection, bool animated = false)
        {
            if (animated)
            {
                if (CurrentDirection != targetDirection) ChangeState(CharacterState.WalkTurn);
            }
            else
            {
                sr.flipX = targetDirection == Direction.Right ? false : true;
            }
        }

        public void FlipDirection()
        {
            sr.flipX = !sr.flipX;
        }

        /// <summary>
        /// Velocity uses currentSpeed before this frame's acceleration, and its sign follows
        /// facing. The assignment also sets vertical velocity to zero every frame.
        /// </summary>
        private void UpdateSpeed()
        {
            Vector3 velocity = Vector3.zero;

            if (isControllable && !InteractionMenu.Instance.IsOpen && !automatedController.enabled && readyToMove)
            {
                velocity.x = currentSpeed;

                if (_state == CharacterState.Run)
                {
                    currentSpeed = Mathf.Min(speedRunMax, currentSpeed + speedRunAcceleration * Time.deltaTime);
                }
            }
            else
            {
                velocity.x = 0; // the character doesn't move when is not controlled
            }

            if (CurrentDirection == Direction.Left) velocity.x = -velocity.x;
            rb.velocity = velocity;
        }

        /// <summary>
        /// UpdateSpeed runs even when input is skipped, so a paused or uncontrolled player is held
        /// at zero velocity.
        /// </summary>
        public void Update()
        {
            if (!SceneLoad.Instance.IsLoading && !AsftuMainManager.NeedToPauseGame && isControllable && !automatedController.enabled)
            {
                UpdateKey(Time.deltaTime);

                switch (_state)
                {
                    case CharacterState.Idle:
                        UpdateIdle();
                        break;
                    case CharacterState.Walk:
                        UpdateWalk();
                        break;
                    case CharacterState.WalkTurn:
                        UpdateTurn();
                        break;
                    case CharacterState.Run:
                        UpdateRun();
                        break;
                    case CharacterState.RunTurn:
                        UpdateTurn();
                        break;
                    case CharacterState.Brake:
                        UpdateBrake();
                        break;
                }
            }

            UpdateSpeed();
        }

        /// <summary>
        /// A fresh left press takes precedence over a right press in the same frame. A release
        /// starts a 0.16 s window that counts down only while that key is up. Example: release left
        /// at t = 0, press left at t = 0.1, timer 0.06 &gt; 0, so doubleTapIsDown is set.
        /// </summary>
        private void UpdateKey(float deltaTime)
        {
            if (InputManager.Instance.CheckIfInputMoveLeftWasPressed() && enableMoveLeft)
            {
                currentDirectionKey = Direction.Left;

                if (doubleTapTimerLeft > 0f)
                {
                    doubleTapIsDown = true;
                }
            }
            else if (InputManager.Instance.CheckIfInputMoveRightWasPressed() && enableMoveRight)
            {
                currentDirectionKey = Direction.Right;

                if (doubleTapTimerRight > 0f)
                {
                    doubleTapIsDown = true;
                }
            }

            // When the held key is released while the other is still held, direction switches to
            // it. Only the switch checks the enable flags, so a key already held keeps counting
            // after being disabled.
            switch (currentDirectionKey)
            {
                case Direction.Left:
                    if (!InputManager.Instance.CheckIfInputMoveLeftIsPressed())
                    {
                        if (InputManager.Instance.CheckIfInputMoveRightIsPressed() && enableMoveRight)
                        {
                            currentDirectionKey = Direction.Right;
                        }
                        else
                        {
                            currentDirectionKey = null;
                        }
                    }
                    break;
                case Direction.Right:
                    if (!InputManager.Instance.CheckIfInputMoveRightIsPressed())
                    {
                        if (InputManager.Instance.CheckIfInputMoveLeftIsPressed() && enableMoveLeft)
                        {
                            currentDirectionKey = Direction.Left;
                        }
                        else
                        {
                            currentDirectionKey = null;
                        }
                    }
                    break;
            }

            if (!InputManager.Instance.CheckIfInputMoveLeftIsPressed()
                && doubleTapTimerLeft > 0f)
            {
                doubleTapTimerLeft -= deltaTime;
            }

            if (!InputManager.Instance.CheckIfInputMoveRightIsPressed()
                && doubleTapTimerRight > 0f)
            {
                doubleTapTimerRight -= deltaTime;
            }

            if (InputManager.Instance.CheckIfInputMoveLeftWasReleased())
            {
                doubleTapTimerLeft = DOUBLE_TAP_WINDOW_TIMER;
            }

            if (InputManager.Instance.CheckIfInputMoveRightWasReleased())
            {
                doubleTapTimerRight = DOUBLE_TAP_WINDOW_TIMER;
            }

            if(!currentDirectionKey.HasValue && _state != CharacterState.RunTurn)
            {
                doubleTapIsDown = false;
            }
        }

        /// <summary>
        /// A negative idleTimer stops counting. After a variant plays, the timer is set to -1, so
        /// no further variant plays until ChangeState(Idle) resets it to 0.
        /// </summary>
        private void UpdateIdle()
        {
            // Reduce entrance run timer
            if (timerToRunAgain > 0f)
            {
                timerToRunAgain -= Time.deltaTime;
            }

            // Idle Timer
            if (idleTimer >= 0)
            {
                idleTimer += Time.deltaTime;

                if (idleTimer >= IDLE_TIME)
                {
                    ChangeAnimToIdleVariant();

                    ResetIdleTimer(-1f);
                }
            }

            // Velocità 0
            rb.velocity = Vector2.zero;

            // look for change
            if (currentDirectionKey != null)
            {
                // Holding the facing direction starts Walk or Run; holding the other direction
                // starts a turn first.
                if (CurrentDirection == currentDirectionKey)
                {
                    if (CheckRunInput()) ChangeState(CharacterState.Run);
                    else ChangeState(CharacterState.Walk);
                }
                else
                {
                    ChangeState(CharacterState.WalkTurn);
                }
            }
        }

        private void UpdateWalk()
        {
            if (currentDirectionKey == null)
            {
                ChangeState(CharacterState.Idle);
                return;
            }

            if (CurrentDirection == currentDirectionKey)
            {
                // Collissions
                if (!CheckIfAbleToMoveInDirection(CurrentDirection))
                {
                    ChangeState(CharacterState.Idle);
                    return;
                }

                // Check if should run
                if (CheckRunInput()) ChangeState(CharacterState.Run);
            }
            else
            {
                ChangeState(CharacterState.WalkTurn);
            }
        }

        /// <summary>
        /// Releasing the key finishes the turn with a flip. Pressing back toward the current facing
        /// cancels it into Idle without a flip. Holding the opposite direction leaves the state
        /// unchanged until FinishTurn is called.
        /// </summary>
        private void UpdateTurn()
        {
            if (currentDirectionKey == null)
            {
                FinishTurn();
                return;
            }

            if (currentDirectionKey == CurrentDirection)
            {
                CancelTurn();
                return;
            }
        }

        /// <summary>
        /// Flips first, so the following Walk or Run obstacle check uses the new facing.
        /// </summary>
        public void FinishTurn()
        {
            FlipDirection();

            if (currentDirectionKey == null || !isControllable || automatedController.enabled)
            {
                ChangeState(CharacterState.Idle);
            }
            else
            {
                if (CheckRunInput()) ChangeState(CharacterState.Run);
                else ChangeState(CharacterState.Walk);
            }
        }

        public void CancelTurn()
        {
            ChangeState(CharacterState.Idle);
        }

        /// <summary>
        /// Releasing after more than 0.4 s of running brakes; a shorter run stops straight into
        /// Idle. Holding the opposite direction enters RunTurn.
        /// </summary>
        private void UpdateRun()
        {
            runTimer += Time.deltaTime;

            if (currentDirectionKey == null)
            {
                if (runTimer > 0.4f) ChangeState(CharacterState.Brake);
                else ChangeState(CharacterState.Idle);
                return;
            }

            if (CurrentDirection == currentDirectionKey)
            {
                // Collissions
                if (!CheckIfAbleToMoveInDirection(CurrentDirection))
                {
                    ChangeState(CharacterState.Idle);
                    return;
                }

                // Check if should stop run
                if (!CheckRunInput()) ChangeState(CharacterState.Walk);
            }
            else
            {
                ChangeState(CharacterState.RunTurn);
            }
        }

        /// <summary>
        /// With no key held it stays in Brake until BrakeEnd; holding the facing direction against
        /// an obstacle also stays in Brake.
        /// </summary>
        private void UpdateBrake()
        {
            // Reduce entrance run timer
            if (timerToRunAgain > 0f)
            {
                timerToRunAgain -= Time.deltaTime;
            }

            if(currentDirectionKey != null)
            {
                if (CurrentDirection == currentDirectionKey)
                {
                    if(CheckIfAbleToMoveInDirection(CurrentDirection))
                    {
                        if (!CheckRunInput()) ChangeState(CharacterState.Walk);
                        else ChangeState(CharacterState.Run);
                        return;
                    }
                }
                else
                {
                    if (!CheckRunInput()) ChangeState(CharacterState.WalkTurn);
                    else ChangeState(CharacterState.RunTurn);
                    return;
                }
            }
        }        

        /// <summary>
        /// Both side colliders are reset every physics step, before later Update calls read their
        /// HitObstacle flags.
        /// </summary>
        private void FixedUpdate()
        {
            colliderLeft.Reset();
            colliderRight.Reset();
        }

        // Idle
        private void ChangeAnimToIdleVariant()
        {
            List<int> canChangeToIdleVariant = new List<int>();
            if (GlobalFlowchart.GetFlowchart().GetBooleanVariable("General_HasMagicRedBook"))
            {
                canChangeToIdleVariant.Add(0);
            }

            for (int i = 1; i < AnimationName.IDLE_VARIANTS.Length; i++)
            {
                if(i != lastIdleVariantIndex)
                    canChangeToIdleVariant.Add(i);
            }

            var index = UnityEngine.Random.Range(0, canChangeToIdleVariant.Count);
            lastIdleVariantIndex = canChangeToIdleVariant[index];
            anim.Play(AnimationName.IDLE_VARIANTS[lastIdleVariantIndex]);
        }

        /// <summary>
        /// A negative time stops UpdateIdle from counting.
        /// </summary>
        public void ResetIdleTimer(float time = 0f)
        {
            idleTimer = time;
        }

        /// <summary>
        /// flipX false means facing Right; true means Left.
        /// </summary>
        public Direction CurrentDirection
        {
            get
            {
                if (sr.flipX == false) return Direction.Right;
                return Direction.Left;
            }
        }

        /// <summary>
        /// ableRun false, as set for Raya, blocks running even with the run key, a double tap or
        /// the re-run timer.
        /// </summary>
        public bool CheckRunInput()
        {
            if (!ableRun) return false;

            return InputManager.Instance.CheckIfInputRunIsPressed() ||
                doubleTapIsDown ||
                timerToRunAgain > 0f;
        }

        private bool CheckIfAbleToMoveInDirection(Direction direction)
        {
            return direction == Direction.Left ? !colliderLeft.HitObstacle : !colliderRight.HitObstacle;
        }

        /// <summary>
        /// Plays on layer 0 from the start even if the same state is already playing; Update(0)
        /// applies the first pose this frame. sameAsPrevious leaves the animation unchanged.
        /// </summary>
        public void SetAnimation(AnimationStateAtma animationState)
        {
            if (animationState != AnimationStateAtma.sameAsPrevious)
            {
                anim.Play(animationState.ToString(), 0, 0);
                anim.Update(0);
            }
        }

        public void SetAnimation(string clip)
        {
            anim.Play(clip, 0, 0);
            anim.Update(0);
        }

        public float SpeedWalk { get { return speedWalk; } }

        /// <summary>
        /// surfaceSoundParameter stays 0 until a Surface trigger is met, and below 1 no step sound
        /// plays. The one-shot instance is placed localScale.y below the transform and released
        /// after start so FMOD frees it when playback ends.
        /// </summary>
        public void stepSound()
        {
            if (surfaceSoundParameter >= 1)
            {
                EventInstance footInstance = FMODUnity.RuntimeManager.CreateInstance(AudioManager.Instance.footstep);
                footInstance.setParameterByName("Surface", surfaceSoundParameter);
                footInstance.setParameterByName("OnRun",
                    _state == CharacterState.Run || _state == CharacterState.RunTurn ? 1 : 0);
                footInstance.start();

                footInstance.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position -
                                                                         new Vector3(0, transform.localScale.y, 0)));

                footInstance.release();
            }
        }

        public void BrakeEnd()
        {
            ChangeState(PlayerController.CharacterState.Idle);
        }

        [Header("Run Particle")]
        [SerializeField] RunParticle dustParticle;
        [SerializeField] RunParticle waterParticle;
        Surface.SurfaceType currentSurface;

        /// <summary>
        /// Handler for the animation event; emits only after 0.3 s of running, from the emitter on
        /// the facing side.
        /// </summary>
        void EmitRunParticle()
        {
            if (runTimer > 0.3f)
            {
                var runParticle = GetRunParticle();

                if (CurrentDirection == Direction.Right)
                {
                    runParticle.stepRight.Emit(1);
                }
                else
                {
                    runParticle.stepLeft.Emit(1);
                }
            }
        }

        /// <summary>
        /// Facing Left emits from endRight and facing Right from endLeft, and only after more than
        /// 0.15 s of running.
        /// </summary>
        public void EmitRunEndParticle()
        {
            if (runTimer > 0.15f)
            {
                var runParticle = GetRunParticle();

                if (CurrentDirection == Direction.Left)
                {
                    runParticle.endRight.Emit(1);
                }
                else
                {
                    runParticle.endLeft.Emit(1);
                }
            }
        }

        /// <summary>
        /// A water surface always gives water particles. Sunny and cloudy levels give dust. Other
        /// levels give water only when ShowWeather is true, otherwise dust.
        /// </summary>
        protected RunParticle GetRunParticle()
        {
            int weatherLevel = WeatherManager.GetWeatherLevel();

            // Water
            if(currentSurface == Surface.SurfaceType.Water)
            {
                return waterParticle;
            }

            switch (weatherLevel)
            {
                case WeatherManager.WEATHER_LEVEL_SUNNY: // Sereno
                case WeatherManager.WEATHER_LEVEL_CLOUDY: // Picco estate: Atma suda e non sporca
                    return dustParticle;
                default:
                    if(WeatherManager.ShowWeather) return waterParticle;
                    break;
            }

            return dustParticle;
        }

        bool avaibilityToInteract = true;
        /// <summary>
        /// All four conditions must hold: the manual flag, automation off, controllable, and no
        /// interaction menu open.
        /// </summary>
        public bool IsReadyToInteract
        {
            get
            {
                return avaibilityToInteract &&
                    !automatedController.enabled &&
                    isControllable &&
                    !InteractionMenu.Instance.IsOpen;
            }
        }

        public void SetAvaibilityToInteract(bool ready)
        {
            avaibilityToInteract = ready;
        }

        /// <summary>
        /// A target level in x keeps the current facing; every call ends in Idle, which also clears
        /// readyToMove.
        /// </summary>
        public void SetFacingToInteractTo(InteractableObject target)
        {
            if (target.transform.position.x < transform.position.x)
            {
                SetDirection(Direction.Left);
            }
            else if (target.transform.position.x > transform.position.x)
            {
                SetDirection(Direction.Right);
            }
            ChangeState(CharacterState.Idle);
        }

        /// <summary>
        /// The menu is placed at the player position plus offsetPosition; with changeState false
        /// the player keeps its facing and state.
        /// </summary>
        public void OpenInteractionMenu(InteractableObject interactableObject, List<InteractionOptionType> optionTypeList, bool enableCancel, Vector2 offsetPosition, bool changeState = true)
        {
            InteractionMenu.Instance.SetPosition(transform.position + (Vector3)offsetPosition);

            InteractionMenu.Instance.Open(interactableObject, optionTypeList, enableCancel);

            if(changeState)  SetFacingToInteractTo(interactableObject);

            charInteract.HideIcon();
        }

        public void SpacediveFlowerBloom()
        {
            spacediveFlower.Play("bloom");
        }

        /// <summary>
        /// Sorting order is reset to 5 on every call, whether showing or hiding.
        /// </summary>
        public void SpacediveFlowerSetVisibility(bool visible)
        {
            spacediveFlower.gameObject.SetActive(visible);
            spacediveFlower.GetComponent<SpriteRenderer>().sortingOrder = 5;
        }

        /// <summary>
        /// Surface types missing from the switch still update currentSurface, which affects
        /// particles, but keep the previous sound parameter.
        /// </summary>
        void OnTriggerStay2D(Collider2D collision)
        {
            var surface = collision.GetComponent<Surface>();

            if(surface != null)
            {
                currentSurface = surface.surfaceType;
                // Aggiorna il surface sound parameter di conseguenza
                switch (currentSurface)
                {
                    case Surface.SurfaceType.Tile:
                        surfaceSoundParameter = 1;
                        break;
                    case Surface.SurfaceType.Grass:
                        surfaceSoundParameter = 2;
                        break;
                    case Surface.SurfaceType.Dirt:
                        surfaceSoundParameter = 2;
                        break;
                    case Surface.SurfaceType.Asphalt:
                        surfaceSoundParameter = 1;
                        break;
                    case Surface.SurfaceType.Metal:
                        surfaceSoundParameter = 3;
                        break;
                    case Surface.SurfaceType.Wood:
                        surfaceSoundParameter = 4;
                        break;
                    case Surface.SurfaceType.Water:
                        surfaceSoundParameter = 6;
                        break;
                }
            }
        }


        private float surfaceSoundParameter = 0;

        private AnimationEventAtma animationEvent;
        private WalkingSoundComponent walkingSoundComponent;

        private void SetReadyToMove()
        {
            readyToMove = true;
        }

        public void SetNotReadyToMove()
        {
            readyToMove = false;
        }

        private bool enableMoveLeft = true;
        private bool enableMoveRight = true;

        /// <summary>
        /// Affects only new presses and switching between held keys in UpdateKey.
        /// </summary>
        public void SetEnableMoveLeftRight(bool enableLeft, bool enableRight)
        {
            enableMoveLeft = enableLeft;
            enableMoveRight = enableRight;
        }


        [FMODUnity.EventRef] [SerializeField] string wandSwishSFX;

        /// <summary>
        /// Kills any DOTween tweens on the transform and restores movement, the main material and
        /// the Atma controller, speed and name.
        /// </summary>
        public void ResetPlayer()
        {
            enableMoveLeft = true;
            enableMoveRight = true;
            sr.material = mainMaterial;
            transform.DOKill();
            SetAnimationToAtma();
        }
        public void SetMaterial(Material material)
        {
            sr.material = material;
        }

        public void SetActive(bool visible)
        {
            gameObject.SetActive(visible);
        }

        /// <summary>
        /// Renames the GameObject, disables running and uses Raya's walk speed; the speed applies
        /// from the next ChangeState into Walk or Run.
        /// </summary>
        public void SetAnimationToRaya()
        {
            ableRun = false;
            anim.runtimeAnimatorController = rayaAnimator;
            name = SpaceSay.CharSay.Raya.ToString();
            speedWalk = speedWalkRaya;
        }

        public void SetAnimationToAtma()
        {
            ableRun = true;
            anim.runtimeAnimatorController = atmaAnimator;
            name = SpaceSay.CharSay.Atma.ToString();
            speedWalk = speedWalkAtma;
        }

        public void notTurning()
        {

        }

        public bool getControllable()
        {
            return isControllable;
        }

        public void toggleControllable()
        {
            SetControllable(!isControllable);
        }

        /// <summary>
        /// Becoming uncontrollable with changeState forces Idle before the flag changes; the
        /// interaction target is cleared in every case.
        /// </summary>
        public void SetControllable(bool controllable, bool changeState = true)
        {
            if (!controllable & changeState)
            {
                ChangeState(CharacterState.Idle);
            }
            isControllable = controllable;
            charInteract.clearInteract();
        }

        public bool getPlayerFacingRight() {
            return false;
        }

        public void PlaySwishSFX()
        {
            AudioManager.Instance.PlaySFX(wandSwishSFX);
        }

        public enum CharacterState
        {
            Idle, Walk, WalkTurn, Run, RunTurn, Brake
        }

        public enum Direction
        {
            Left, Right
        }
    }


}
