/*
 * Moves the object at a constant speed. OnEnter derives the duration from the distance to the
 * target and tweens with a linear ease, so the speed stays the same for the whole move.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Fungus
{
    public abstract class TweenObjectPositionBySpeedBase : TweenObjectPositionBase
    {
        public float speed;

        #region Public members

        public override void OnEnter()
        {
            Transform objTrans = ObjectToMove;
            Vector3 newPos = CalculateNewPosition();
            Vector3 oldPos;
            // The current position is read in the same space CalculateNewPosition returns, local
            // when animating in local space and world otherwise, so the distance compares like
            // with like.
            if (animateInLocalSpace)
            {
                oldPos = objTrans.transform.localPosition;
            }
            else
            {
                oldPos = objTrans.transform.position;
            }
            
            // For example, moving from (0, 0, 0) to (3, 4, 0) at speed 2 covers 5 units in 2.5
            // seconds. Zero distance gives a duration of 0, which StartTween handles as an
            // immediate snap.
            float dur = (newPos - oldPos).magnitude / speed;
            StartTween(newPos, dur, Ease.Linear);
        }

        public override string GetSummary()
        {
            Transform objTrans = ObjectToMove;
            string summary = "";
            
            if (targetX)
                summary += "X";
            if (targetY)
                summary += "Y";
            if (targetZ)
                summary += "Z";

            if (objTrans)
                summary += objTrans.name;

            summary += " move to " + position;
            // The summary lists the targeted axes, the object's name, the position and the speed,
            // followed by the wait mode.
            summary += " by " + speed + " and ";

            if (waitForCompletion)
            {
                summary += "wait for completion";
            }
            else
            {
                summary += "doesn't wait";
            }

            return summary;
        }

        #endregion
    }
}
