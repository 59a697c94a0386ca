using UnityEngine;

namespace Fungus
{
    [ExecuteInEditMode]
    [AddComponentMenu("")]
    /// <summary>
    /// Raise a scriptable object event. This does not raise a Fungus block event.
    /// </summary>
    public class RaiseEvent : Command
    {
        /// <summary>
        /// Must be assigned; OnEnter calls it without a null check.
        /// </summary>
        public FungusEventScriptableObject target;

        public override void OnEnter()
        {
            target.RaiseEvent();
            Continue();
        }
        public override string GetSummary()
        {
			if(target != null)
			{
				return target.name;
			}
			return "Error: No target specified";
        }
    }
}
