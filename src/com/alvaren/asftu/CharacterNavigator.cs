using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace com.alvaren.asftu
{
    /// <summary>
    /// Core script that becomes a primary core of navigator. 
    /// It contains move caracter script and target setting
    /// </summary>
    public class CharacterNavigator : MonoBehaviour
    {
        /// <summary>
        /// Reference in NavigatorType that will be set at inspector to simplify indentify certain
        /// type of navigator when it is instantiated, and gave randomized name for identify
        /// instantiated objects
        /// </summary>
        [SerializeField]
        protected NavigatorManager.NavigatorType navigatorType;
        public NavigatorManager.NavigatorType NavigatorType => navigatorType;

        /// <summary>
        /// Target of navigator to move to
        /// </summary>
        public NavigatorTarget target; // where navigator will move towards

        /// <summary>
        /// Speed where navigator will move in travelling
        /// </summary>
        [SerializeField]
        protected float speed;
        protected bool isFacingRight;

        /// <summary>
        /// Is navigator moving or not
        /// </summary>
        [SerializeField]
        protected bool isMoving;

        /// <summary>
        /// Is navigator paused or not
        /// </summary>
        [SerializeField]
        protected bool isPaused;

        protected bool arrived;

        /// <summary>
        /// Animator reference for navigator
        /// </summary>
        [SerializeField]
        protected Animator anim;
        public Animator Anim => anim;

        /// <summary>
        /// Sprite renderer reference, used for opting navigator to flip if it's facing  leftx
        /// </summary>
        [SerializeField]
        private SpriteRenderer sr;
        public SpriteRenderer Sr => sr;

        protected float curPos;
        protected float lastPos;
        /// <summary>
        /// Player within 0.7 units on x always counts as near, whichever side they are on.
        /// </summary>
        protected const float DISTANCE_LIMIT_TO_PLAYER_FOR_IDLE = 0.7f;
        protected const float DISTANCE_LIMIT_TO_PLAYER_FOR_SIT = 3.8f;
        /// <summary>
        /// Arrival is measured on x only; the navigator never moves vertically.
        /// </summary>
        protected const float DISTANCE_LIMIT_TO_TARGET_FOR_IDLE = 0.01f;
        protected const float TIMER_LIMIT_FAR_FOM_PLAYER = 1f;
        protected float timerFarFromPlayer;

        /// <summary>
        /// Default position relative to player. If there is no path to target room, navigator will appear to be
        /// in the same room as the player when navigating. Each character has different default position
        /// relative to player when navigating
        /// </summary>
        [SerializeField]
        private Vector3 defaultRelativePosToPlayer;
        public Vector3 DefaultRelativePosToPlayer => defaultRelativePosToPlayer;

        /// <summary>
        /// Deactivate navigator, so it wont appear in map
        /// </summary>
        public void Init()
        {
            // Navigators are created hidden and only become visible through Spawn.
            this.gameObject.SetActive(false);
        }


        /// <summary>
        /// Spawn navigator to appear in map and set the target for it to move to
        /// </summary>
        public void Spawn()
        {
            this.gameObject.SetActive(true);
            // The target has to be resolved before SpawnOverride, because the subclass update
            // logic reads it.
            UpdateTarget();

            SpawnOverride();
        }

        /// <summary>
        /// Overriding size for spawn
        /// </summary>
        protected virtual void SpawnOverride()
        {
        }

        /// <summary>
        /// Default update method
        /// </summary>
        public void UpdateDefault()
        {
            if (!isPaused)
            {
                UpdateOverride(Time.deltaTime);
            }
        }

        /// <summary>
        /// Override size for update
        /// </summary>
        protected virtual void UpdateOverride(float deltaTime)
        {
            if (CheckIfNeedToMove())
            {
                MoveCharacter();
            }
        }

        /// <summary>
        /// Picks the closest of the target's offset points. The target must have at least one
        /// entry, because with an empty list index 0 is out of range. Example: with the target at x
        /// 5 and offsets -1 and +1, a navigator at x 0 chooses 4.
        /// </summary>
        private Vector3 GetNearestTargetPos(NavigatorTarget target)
        {
            Vector3 targetPos = target.transform.position;
            Vector2 curPos = transform.position;
            float minDistance = float.MaxValue;
            float tempDistance;
            int chosenPos = 0;
            for (int i = 0; i < target.navigatorPosition.Count; i++)
            {
                tempDistance = ((Vector2)targetPos + target.navigatorPosition[i] - curPos).magnitude;

                if (tempDistance < minDistance)
                {
                    chosenPos = i;
                    minDistance = tempDistance;
                }
            }

            return targetPos + (Vector3)target.navigatorPosition[chosenPos];
        }

        /// <summary>
        /// Script to move character towards target
        /// </summary>
        protected virtual void MoveCharacter()
        {
            Vector3 targetPos = GetNearestTargetPos(target);
            Vector3 curPos = transform.position;

            if (targetPos.x < curPos.x)
            {
                isFacingRight = false;
                UpdateDirection(isFacingRight);
                curPos.x -= speed * Time.deltaTime;

                // Clamping stops the navigator from overshooting the target when speed times
                // deltaTime is larger than the remaining distance.
                if (curPos.x <= targetPos.x)
                {
                    curPos.x = targetPos.x;
                }

            }
            else
            {
                isFacingRight = true;                
                UpdateDirection(isFacingRight);
                curPos.x += speed * Time.deltaTime;

                if (curPos.x >= targetPos.x)
                {
                    curPos.x = targetPos.x;
                }
            }

            transform.position = curPos;

            if (CheckIfArrivedOnTarget(targetPos))
            {
                curPos.x = targetPos.x;
                transform.position = curPos;
                SetDirectionToTarget();
                // Sent on every frame that the position check passes, with a message like
                // "Navigator_<type>_Arrived" that flowcharts can listen for.
                Fungus.Flowchart.BroadcastFungusMessage("Navigator_" + NavigatorType.ToString() + "_Arrived");
            }
        }

        /// <summary>
        /// Check if it should move or stay at one position
        /// </summary>
        /// <returns></returns>
        protected bool CheckIfNeedToMove()
        {
            // When there is no target the navigator never moves; this is also the case that
            // protects GetNearestTargetPos from a null target.
            return target != null && !CheckIfArrivedOnTarget(GetNearestTargetPos(target));
        }

        /// <summary>
        /// Check if player is in front of/near navigator. If it is it will change state to walk
        /// </summary>
        /// <returns></returns>
        public bool CheckIfPlayerInFrontOrNearNavigator()
        {
            // Assumes target is non-null; every caller in this code checks CheckIfNeedToMove
            // first.
            Vector3 targetPos = GetNearestTargetPos(target);
            Vector3 curPos = transform.position;
            Vector3 playerPos = PlayerController.Instance.transform.position;
            // The player counts as ahead when standing on the target side of the navigator, or in
            // either direction within 0.7 units.
            if (targetPos.x < curPos.x)
            {
                if (playerPos.x < curPos.x)
                {
                    return true;
                } 
            }
            else
            {
                if (playerPos.x > curPos.x)
                {
                    return true;
                }
            }
            if (Mathf.Abs(playerPos.x - curPos.x) <= DISTANCE_LIMIT_TO_PLAYER_FOR_IDLE)
            {
                    return true;
            }
                    
            return false;
        }

        /// <summary>
        /// Update target from navigator manager setting
        /// </summary>
        public void UpdateTarget()
        {
            // The target is null by default, which means no movement, unless a room match or a
            // gate match is found.
            target = null;
            MapInfo mapInfo = FindObjectOfType<MapInfo>();
            if (mapInfo != null)
            {
                // A null TargetRoom is treated the same as being in the current room, so the
                // navigator heads for the named object here.
                if (NavigatorManager.Instance.TargetRoom == null || NavigatorManager.Instance.TargetRoom.CheckIfSameWithRoomReference(mapInfo.room))
                {
                    //Target Room is same with current room
                    if (NavigatorManager.Instance.TargetObject != "")
                    {
                        NavigatorTarget[] navigatorTargets = FindObjectsOfType<NavigatorTarget>();
                        for (int i = 0; i < navigatorTargets.Length; i++)
                        {
                            // Matches by object name; if several objects share the name, the last
                            // one found is the one used.
                            if (navigatorTargets[i].name == NavigatorManager.Instance.TargetObject)
                            {
                                target = navigatorTargets[i];
                            }
                        }
                    }
                }
                else if (NavigatorManager.Instance.CheckIfPathExist())
                {
                    // Has path to Target Room
                    Gate[] gates = FindObjectsOfType<Gate>();
                    Gate tempGate;
                    NodeEditorFramework.GateConnectionKnob foremostGate = NavigatorManager.Instance.GetForemostGate();
                    for (int i = 0; i < gates.Length; i++)
                    {
                        tempGate = gates[i];
                        // When a path exists, the navigator walks to this scene's gate that
                        // matches the path's foremost gate connection.
                        if (MapNodeCanvas.GetGate(tempGate.gateReference) == foremostGate)
                        {
                            target = tempGate;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flip sprite to face the given direction
        /// </summary>
        /// <param name="right"></param>
        protected virtual void UpdateDirection(bool right)
        {
            if (right)
            {
                sr.flipX = false;
            }
            else
            {
                sr.flipX = true;
            }
        }

        /// <summary>
        /// Set direction to target when it has arrived to target
        /// </summary>
        protected void SetDirectionToTarget()
        {
            float curX = transform.position.x;
            // Facing is based on the target's pivot, not the offset point the navigator stopped
            // at.
            float targetX = target.transform.position.x;
            if (curX < targetX)
            {
                //on the left
                UpdateDirection(true);
            }
            else if (curX > targetX)
            {
                //on the right
                UpdateDirection(false);
            }
        }

        protected bool CheckIfArrivedOnTarget(Vector3 pos)
        {
            return Mathf.Abs(pos.x - transform.position.x) < DISTANCE_LIMIT_TO_TARGET_FOR_IDLE;
        }
        
        /// <summary>
        /// Change state to idle
        /// </summary>
        public virtual void ChangeStateToIdle(bool forceAnimation = false)
        {
            isPaused = false;
        }

        /// <summary>
        /// Pause navigator to move
        /// </summary>
        public virtual void Pause()
        {
            isPaused = true;
        }
    }
}
