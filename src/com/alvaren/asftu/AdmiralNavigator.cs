/*
 * Cat navigator variant that swaps in the wBrace transition clips once GlobalVariableLibrary's
 * general_chapter runtime value reaches 2, and otherwise keeps the cat state rules. Both overrides
 * pick the clip from the state being left, then set the new state.
 */
using UnityEngine;

namespace com.alvaren.asftu
{
    public class AdmiralNavigator : CatNavigator
    {
        protected const string ANIM_CAUTIOUS_WBRACE = "wBraceCautious";
        protected const string ANIM_STRETCH_WBRACE = "wBraceStretch";
        protected const string ANIM_TRANS_WALKTOIDLE_WBRACE = "wBraceWalkToIdle";
        protected const string ANIM_TRANS_IDLETOWALK_WBRACE = "wBraceIdleToWalk";
        protected const string ANIM_TRANS_SITTOIDLE_WBRACE = "wBraceSitToIdle";
        protected const string ANIM_TRANS_SITTOWALK_WBRACE = "wBraceSitToWalk";

        public override void ChangeStateToIdle(bool forceAnimation = false)
        {
            // Below 2 the plain cat clips play; at 2 or above the wBrace clips do. Either way
            // isTransitioning freezes CatNavigator's update loop until something sets it false
            // again.
            if (state == State.walk || state == State.cautious)
            {
                if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue < 2)
                {
                    Anim.Play(ANIM_TRANS_WALKTOIDLE);
                }
                else
                {
                    Anim.Play(ANIM_TRANS_WALKTOIDLE_WBRACE);
                }
                isTransitioning = true;
            }
            else if (state == State.sit)
            {
                if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue < 2)
                {
                    Anim.Play(ANIM_TRANS_SITTOIDLE);
                }
                else
                {
                    Anim.Play(ANIM_TRANS_SITTOIDLE_WBRACE);
                }
                isTransitioning = true;
            }
            // State must already be idle before calling the base. CatNavigator.ChangeStateToIdle
            // then finds idle and skips its own plain transition clip, which would replace the
            // wBrace one. It then goes on to CharacterNavigator, which clears isPaused.
            state = State.idle;

            base.ChangeStateToIdle(forceAnimation);
        }

        protected override void ChangeStateToWalk()
        {
            if (state == State.idle)
            {
                if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue < 2)
                {
                    Anim.Play(ANIM_TRANS_IDLETOWALK);
                }
                else
                {
                    Anim.Play(ANIM_TRANS_IDLETOWALK_WBRACE);
                }
                isTransitioning = true;
            }
            else if (state == State.sit)
            {
                if(GlobalVariableLibrary.Instance.general_chapter.RuntimeValue < 2)
                {
                    Anim.Play(ANIM_TRANS_SITTOWALK);
                } else
                {
                    Anim.Play(ANIM_TRANS_SITTOWALK_WBRACE);
                }
                isTransitioning = true;
            }
            else if (state == State.cautious)
            {
                Anim.Play(ANIM_WALK);
                isTransitioning = false;
            }
            state = State.walk;
        }
    }
}
