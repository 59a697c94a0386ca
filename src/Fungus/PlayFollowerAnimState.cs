/*
 * Command that plays an Animator state on a follower and then continues. The state name comes from
 * converting animationEnumIndex into a member of that follower type's animation enum.
 */
using System;
using UnityEngine;

namespace Fungus
{
    [AddComponentMenu("")]
    public class PlayFollowerAnimState : Command
    {   
        public FollowerManager.FollowerType followerType;
        public int animationEnumIndex;
        
        public override void OnEnter() 
        {
            Animator anim = FollowerManager.Instance.GetFollower(followerType).Anim;
            if(anim != null)
            {
                // If no enum member has this value, ToString yields the number itself, e.g. "7",
                // as the state name.
                string animState = Enum.ToObject(FollowerManager.GetAnimationState(followerType), animationEnumIndex).ToString();
                // Layer 0 at normalized time 0 restarts the state from its first frame, even if it
                // is already playing.
                anim.Play(animState, 0, 0f);
                // Update(0) applies the new state this frame without advancing time.
                anim.Update(0);
            }
            
            Continue();
        }

        public override string GetSummary()
        {
            Type enumType = FollowerManager.GetAnimationState(followerType);
            return followerType.ToString() + " (" + Enum.ToObject(enumType, animationEnumIndex).ToString() + ")";
        }
        
        public override Color GetButtonColor()
        {
            return new Color32(170, 204, 169, 255);
        }
    }
}
