/*
 * Condition that compares one axis of a transform's position with a reference value.
 * EvaluateCondition first picks the player, the current follower, the current navigator or a set
 * transform. It then builds a reference vector from offsetPos on all three axes, plus a base
 * position chosen by comparedPositionType. Finally it applies compareOperator to the chosen axis
 * of both vectors. In local mode the transform's local position is compared against the bare
 * offset.
 */
using System;
using UnityEngine;
using com.alvaren.asftu;
using Fungus.Extensions;
using AlvarenUtility;

namespace Fungus
{
    public class PositionIf : Condition 
    {
        /// <summary>
        /// Selects which transform is read; only Object uses targetTransform.
        /// </summary>
        public enum TargetObject
        {
            Object,
            Player,
            Follower,
            Navigator
        }

        /// <summary>
        /// Selects the single axis that is compared; the other two are ignored.
        /// </summary>
        public enum TargetPlane
        {
            x,
            y,
            z
        }

        [SerializeField] protected TargetObject targetObject;
        [SerializeField] protected Transform targetTransform;
        [SerializeField] protected TargetPlane targetPlane;
        [SerializeField] protected CompareOperator compareOperator;
        /// <summary>
        /// Decides which base is added to the offset; localPosition also switches the compared
        /// position to local space.
        /// </summary>
        [SerializeField] protected TweenObjectPositionBase.PositionType comparedPositionType;
        [SerializeField] protected Transform comparedTransform;
        /// <summary>
        /// The same offset value fills x, y and z of the reference, so only the chosen axis
        /// matters.
        /// </summary>
        [SerializeField] protected FloatVariable offsetPos;
        

        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }

        protected override bool EvaluateCondition()
        {
            Transform transform = null;
            switch (targetObject)
            {
                case TargetObject.Object:
                    transform = targetTransform;
                    break;
                case TargetObject.Player:
                    transform = PlayerController.Instance.transform;
                    break;
                case TargetObject.Follower:
                    transform = FollowerManager.Instance.CurrentFollower.transform;
                    break;
                case TargetObject.Navigator:
                    transform = NavigatorManager.Instance.CurrentNavigator.transform;
                    break;
            }
            
            Vector3 transformPosition;
            Vector3 targetPlanePosition = new Vector3(offsetPos.Value, offsetPos.Value, offsetPos.Value);

            // In local mode the switch below is skipped, so comparedTransform and the relative
            // bases are not used.
            if (comparedPositionType == TweenObjectPositionBase.PositionType.localPosition)
            {
                transformPosition = transform.localPosition;
            }
            else
            {
                transformPosition = transform.position;
                switch (comparedPositionType)
                {
                    case TweenObjectPositionBase.PositionType.worldPosition:
                        // World position: the reference is the offset alone, e.g. offset 5 tests
                        // against world coordinate 5.
                        break;
                    case TweenObjectPositionBase.PositionType.relativeToObject:
                        targetPlanePosition += comparedTransform.transform.position;
                        break;
                    case TweenObjectPositionBase.PositionType.relativeToPlayer:
                        // e.g. player at x 3, offset 2, target at x 6 on plane x with GreaterThan:
                        // 6 > 5 gives true.
                        targetPlanePosition += PlayerController.Instance.transform.position;
                        break;
                    case TweenObjectPositionBase.PositionType.relativeToSelf:
                        // The position is compared with itself plus the offset. On x with offset
                        // 2, position 3 and GreaterThan, the test is 3 > 5, which is false.
                        targetPlanePosition += transformPosition;
                        break;
                    case TweenObjectPositionBase.PositionType.relativeToCamera:
                        // Uses the main camera's world position as the base.
                        targetPlanePosition += AsftuMainCamera.Instance.GetCamera(AsftuMainCamera.CameraType.Main).transform.position;
                        break;
                }
            }

            bool result = false;

            float pos = 0;
            float targetPos = 0;

            // Both vectors are reduced to the same axis before comparing.
            switch (targetPlane)
            {
                case TargetPlane.x:
                    pos = transformPosition.x;
                    targetPos = targetPlanePosition.x;
                    break;
                case TargetPlane.y:
                    pos = transformPosition.y;
                    targetPos = targetPlanePosition.y;
                    break;
                case TargetPlane.z:
                    pos = transformPosition.z;
                    targetPos = targetPlanePosition.z;
                    break;
            }

            switch (compareOperator)
            {
                case CompareOperator.Equals:
                    // Exact float equality, so a position that only comes close to the reference
                    // compares unequal.
                    result = pos == targetPos;
                    break;
                case CompareOperator.NotEquals:
                    result = pos != targetPos;
                    break;
                case CompareOperator.LessThan:
                    result = pos < targetPos;
                    break;
                case CompareOperator.GreaterThan:
                    result = pos > targetPos;
                    break;
                case CompareOperator.LessThanOrEquals:
                    result = pos <= targetPos;
                    break;
                case CompareOperator.GreaterThanOrEquals:
                    result = pos >= targetPos;
                    break;
                default:
                    // An unknown operator is logged and leaves result false.
                    Debug.LogError("The " + compareOperator.ToString() + " comparison operator is not valid.");
                    break;
            }

            return result;
        }
        protected override bool HasNeededProperties()
        {
            // Only the offset variable is required; targetTransform and comparedTransform are not
            // checked here.
            return offsetPos != null;
        }
        public override string GetSummary()
        {
            // The summary starts with the target object's name or the TargetObject name, then adds
            // the operator description.
            string summary = "";
            if (targetObject == TargetObject.Object)
            {
                summary += targetTransform.gameObject.name;    
            }
            else
            {
                summary += targetObject.ToString();
            }
            
            summary += " " + GetOperatorDescription(compareOperator);
            
            // Only the Object case appends text after the operator; the others add nothing.
            switch (targetObject)
            {
                case TargetObject.Object:
                    summary += targetTransform.gameObject.name;
                    break;
                case TargetObject.Player:
                    break;
                case TargetObject.Follower:
                    break;
                case TargetObject.Navigator:
                    break;
            }

            return summary;
        }
    }
}
