/*
 * Command that stores one axis of a transform's position in a float variable, then continues.
 * OnEnter picks the player, the current follower, the current navigator, the main camera or a set
 * transform. It reads that transform's world position, or with isLocal its local position, and
 * writes the chosen axis.
 */
using System;
using UnityEngine;
using com.alvaren.asftu;

namespace Fungus
{
    [AddComponentMenu("")]
    public class SetVariableFromPosition : Command 
    {
        /// <summary>
        /// Chooses the transform read in OnEnter; Camera reads the main camera from
        /// AsftuMainCamera.
        /// </summary>
        public enum TargetObject
        {
            Object,
            Player,
            Follower,
            Navigator,
            Camera,
        }
        
        public enum TargetPlane
        {
            x,
            y,
            z
        }

        [Tooltip("The variable whos value will be set")]
        [VariableProperty(typeof(FloatVariable))]
        [SerializeField] protected FloatVariable variable;

        [SerializeField] protected TargetObject targetObject;
        [SerializeField] protected Transform targetTransform;
        [SerializeField] protected TargetPlane targetPlane;
        
        /// <summary>
        /// When true, reads localPosition, relative to the parent, instead of the world position.
        /// </summary>
        [SerializeField] protected bool isLocal;
        

        public override void OnEnter()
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
                case TargetObject.Camera:
                    transform = AsftuMainCamera.Instance.GetCamera(AsftuMainCamera.CameraType.Main).transform;
                    break;
            }
            
            // e.g. player at world (1, 4, 0) with plane y and isLocal false stores 4.
            Vector3 transformPosition = isLocal ? transform.localPosition : transform.position;

            switch (targetPlane)
            {
                case TargetPlane.x:
                    variable.Value = transformPosition.x;
                    break;
                case TargetPlane.y:
                    variable.Value = transformPosition.y;
                    break;
                case TargetPlane.z:
                    variable.Value = transformPosition.z;
                    break;
            }

            // Continue runs straight after the write, so the next command sees the new value.
            Continue();
        }
        public override string GetSummary()
        {
            // The summary reports missing setup instead of building text. It checks the variable
            // first and then, for Object, the transform.
            if (variable == null)
            {
                return "Error : no variable";
            }

            string summary = variable.name + " to ";

            if (targetObject == TargetObject.Object)
            {
                if (targetTransform == null)
                {
                    return "Error : no object";
                }
                summary += targetTransform.name;
            }
            else
            {
                summary += targetObject.ToString();
            }

            // e.g. a variable named Height reading the player's local y gives "Height to Player y
            // Local".
            summary += " " + targetPlane.ToString();
            
            if (isLocal)
            {
                summary += " Local";
            }
            return summary;
        }
        public override bool HasReference(Variable variable)
        {
            // Reports this command as using the variable only when it is the one written here.
            return variable == this.variable;
        }
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
    }
}
