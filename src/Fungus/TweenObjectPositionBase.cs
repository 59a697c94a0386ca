/*
 * Shared logic for Fungus commands that move a transform with DOTween. CalculateNewPosition turns
 * the configured position, position type and axis flags into a target point in the space the tween
 * will run in. StartTween then moves ObjectToMove to that point, snapping when the duration is
 * exactly zero. Subclasses supply the transform and a duration, and call CalculateNewPosition and
 * then StartTween from OnEnter. The flowchart continues either right away or when the move
 * completes, depending on waitForCompletion, and OnStartMove and OnEndMove are hooks around each
 * move.
 */
using com.alvaren.asftu;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Fungus
{
    public abstract class TweenObjectPositionBase : Command
    {
        /// <summary>
        /// Chooses what the position is measured from. worldPosition and localPosition are
        /// absolute, in world space or parent space. The relative types add position as an offset
        /// to another transform's world position.
        /// </summary>
        public enum PositionType
        {
            worldPosition = 0,
            relativeToObject = 1,
            relativeToPlayer = 2,
            relativeToSelf = 3,
            localPosition = 4,
            relativeToCamera = 5,
        }
        
        public PositionType positionType;
        public Transform relativeToObject;
        /// <summary>
        /// When set, the X offset is mirrored if the reference transform's SpriteRenderer is
        /// flipped on X, so the offset follows the way that sprite faces.
        /// </summary>
        public bool relativeToTargetDirection;
        /// <summary>
        /// Only axes whose flag is set are changed; the others keep the object's current value.
        /// Only X is on by default.
        /// </summary>
        public bool targetX = true;
        public bool targetY;
        public bool targetZ;

        public Vector3 position;

        [FormerlySerializedAs("isLocal")]
        public bool animateInLocalSpace;
        /// <summary>
        /// When set, the moved object's SpriteRenderer is flipped on X to face the target before
        /// the move starts.
        /// </summary>
        public bool setObjectDirectionToTarget;
        
        [FormerlySerializedAs("WaitForCompletion")]
        public bool waitForCompletion;
        /// <summary>
        /// When set, any tween already running on the transform is killed before the new one
        /// starts.
        /// </summary>
        public bool killPreviousTween;

        /// <summary>
        /// The transform the command moves. Both CalculateNewPosition and StartTween read it, so it
        /// must be set before OnEnter runs.
        /// </summary>
        public abstract Transform ObjectToMove { get; }

        protected Vector3 CalculateNewPosition()
        {
            Transform objTrans = ObjectToMove;

            Vector3 newPos;

            // Starts from the object's current position in the position type's space, so axes that
            // are not targeted keep their value.
            if (positionType == PositionType.localPosition)
                newPos = objTrans.localPosition;
            else
                newPos = objTrans.position;

            if (positionType == PositionType.worldPosition ||
                positionType == PositionType.localPosition)
            {
                if (targetX)
                    newPos.x = position.x;
                if (targetY)
                    newPos.y = position.y;
                if (targetZ)
                    newPos.z = position.z;
            }
            else
            {
                Transform relTransform = null;
                // relativeToSelf uses the object's own transform, so the offset is added to where
                // the object is now.
                if (positionType == PositionType.relativeToObject)
                    relTransform = relativeToObject.transform;
                else if (positionType == PositionType.relativeToPlayer)
                    relTransform = PlayerController.Instance.transform;
                else if (positionType == PositionType.relativeToSelf)
                    relTransform = objTrans.transform;
                else if (positionType == PositionType.relativeToCamera)
                    relTransform = Camera.main.transform;

                Vector3 relPosition = position;
                if (relativeToTargetDirection)
                {
                    SpriteRenderer spriteRenderer = relTransform.GetComponent<SpriteRenderer>();
                    if (spriteRenderer != null && spriteRenderer.flipX)
                    {
                        relPosition.x *= -1f;
                    }
                }
                // Worked example: an offset of (2, 0, 0) relative to the player at (10, 5, 0),
                // whose sprite is flipped, becomes (-2, 0, 0) and then (8, 5, 0). With only X
                // targeted, the object's y and z stay unchanged.
                relPosition += relTransform.transform.position;
                if (targetX)
                    newPos.x = relPosition.x;
                if (targetY)
                    newPos.y = relPosition.y;
                if (targetZ)
                    newPos.z = relPosition.z;
            }

            // Converts the result into the space the tween uses. World points become parent-local
            // when animating in local space, and local points become world points when not. A
            // transform without a parent needs no conversion, since its local and world positions
            // are the same.
            if (animateInLocalSpace)
            {
                if (positionType != PositionType.localPosition && objTrans.parent != null)
                    newPos = objTrans.parent.InverseTransformPoint(newPos);
                    
            }
            else
            {
                if (positionType == PositionType.localPosition && objTrans.parent != null)
                    newPos = objTrans.parent.TransformPoint(newPos);
            }
            return newPos;
        }

        protected void StartTween(Vector3 targetPos, float duration, Ease ease)
        {
            Transform objTrans = ObjectToMove;

            if (killPreviousTween)
            {
                objTrans.DOKill();
            }

            if (setObjectDirectionToTarget)
            {
                // Faces left when the target x is smaller than the current x in the same space.
                // For example, moving from x 5 to x 3 sets flipX to true.
                SpriteRenderer spriteRenderer = objTrans.GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    if (animateInLocalSpace) spriteRenderer.flipX = targetPos.x < spriteRenderer.transform.localPosition.x;
                    else spriteRenderer.flipX = targetPos.x < spriteRenderer.transform.position.x;
                }
            }

            // OnStartMove runs before any movement, including the zero-duration snap.
            OnStartMove();
            
            if (animateInLocalSpace)
            {
                // A duration of exactly zero places the transform directly, runs OnEndMove and
                // continues within the same call, without creating a tween.
                if (duration.Equals(0f))
                {
                    objTrans.transform.localPosition = targetPos;
                    OnEndMove();
                    Continue();
                }
                else
                {
                    // With waitForCompletion, the flowchart resumes from the tween's completion
                    // callback. Otherwise it continues at once, and OnEndMove fires later when the
                    // tween ends.
                    if (waitForCompletion)
                    {
                        objTrans.DOLocalMove(targetPos, duration)
                            .SetEase(ease)
                            .OnComplete(() =>
                            {
                                OnEndMove();
                                Continue();
                            });
                    }
                    else
                    {
                        objTrans.DOLocalMove(targetPos, duration)
                            .SetEase(ease)
                            .OnComplete(() =>
                            {
                                OnEndMove();
                            });
                        Continue();
                    }
                }
            }
            else
            {
                // The world-space branch works like the local one above, using position and
                // DOMove.
                if (duration.Equals(0f))
                {
                    objTrans.transform.position = targetPos;
                    OnEndMove();
                    Continue();
                }
                else
                {
                    if (waitForCompletion)
                    {
                        objTrans.DOMove(targetPos, duration)
                            .SetEase(ease)
                            .OnComplete(() =>
                            {
                                OnEndMove();
                                Continue();
                            });
                    }
                    else
                    {
                        objTrans.DOMove(targetPos, duration)
                            .SetEase(ease)
                            .OnComplete(() =>
                            {
                                OnEndMove();
                            });
                        Continue();
                    }
                }
            }
        }

        /// <summary>
        /// Hooks for subclasses around each move; both are empty here.
        /// </summary>
        protected virtual void OnStartMove() { }
        
        protected virtual void OnEndMove() { }
    }
}
