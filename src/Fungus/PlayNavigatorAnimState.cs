/*
 * Command that plays an Animator state on a navigator and then continues. The state name is the
 * member of that navigator's animation enum whose value is animationEnumIndex.
 */
using System;
using com.alvaren.asftu;
using UnityEngine;

namespace Fungus
{
    [AddComponentMenu("")]
    public class PlayNavigatorAnimState : Command
    {   
        public NavigatorManager.NavigatorType navigator;
        public int animationEnumIndex;
        
        public override void OnEnter() 
        {
            Animator anim = NavigatorManager.Instance.GetNavigator(navigator).Anim;
            if (anim != null)
            {
                Type enumType = NavigatorManager.GetAnimationState(navigator);
                // Layer 0 at normalized time 0 restarts the state from the start. An index with no
                // enum member yields the number itself as the name.
                anim.Play(Enum.ToObject(enumType, animationEnumIndex).ToString(), 0, 0f);
                // Update(0) applies the state immediately without advancing time.
                anim.Update(0);
            }

            Continue();
        }

        public override string GetSummary()
        {
            Type enumType = NavigatorManager.GetAnimationState(navigator);
            return navigator.ToString() + " (" + Enum.ToObject(enumType, animationEnumIndex).ToString() + ")";
        }
        
        public override Color GetButtonColor()
        {
            return new Color32(170, 204, 169, 255);
        }
    }
}
