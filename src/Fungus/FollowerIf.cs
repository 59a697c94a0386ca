/*
 * Compares the chosen follower type with a follower from one of two sources, picked by
 * checkSessionData: the follower recorded in the current session data, or the follower
 * FollowerManager currently holds. When the chosen source has no follower, only a None selection
 * matches.
 */
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    public class FollowerIf : Condition 
    {
        public FollowerManager.FollowerType followerType;
        public bool checkSessionData;
        
        public override Color GetButtonColor()
        {
            return new Color32(253, 253, 150, 255);
        }
        protected override bool EvaluateCondition()
        {
            // Session data can differ from the live follower, for example before the follower is
            // spawned. No recorded follower counts as None.
            if (checkSessionData) 
            {
                return (AsftuMainManager.CurrentSessionData.currentFollower ?? FollowerManager.FollowerType.None) == followerType;
            }

            // With no live follower, only a None selection is true.
            if (FollowerManager.Instance.CurrentFollower == null)
            {
                return followerType == FollowerManager.FollowerType.None;
            }
            return FollowerManager.Instance.CurrentFollower.FollowerType == followerType;
        }
        protected override bool HasNeededProperties()
        {
            return true;
        }
        public override string GetSummary()
		{
			// The suffix marks the session source in the editor summary, e.g. "None
			// CheckSessionData".
			return followerType.ToString() + (checkSessionData ? " CheckSessionData" : "");
		}
    }
}
