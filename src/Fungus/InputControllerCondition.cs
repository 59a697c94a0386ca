/*
 * Shared base for input-platform conditions. It is true only when the selected platform equals the
 * one InputManager reports for the most recent input.
 */
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    public abstract class InputControllerCondition : Condition 
    {
        public AsftuMainManager.Platform inputControllerType;

        protected override bool EvaluateCondition()
        {
            return inputControllerType == InputManager.Instance.GetLastInputPlatform();
        }
        public override string GetSummary()
		{
			return inputControllerType.ToString();
		}
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
        /// <summary>
        /// An enum field always holds some value, so there is nothing to validate.
        /// </summary>
        protected override bool HasNeededProperties()
        {
            return true;
        }
    }
}
