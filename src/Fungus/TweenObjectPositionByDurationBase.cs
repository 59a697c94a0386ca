/*
 * Moves the object over a fixed duration. OnEnter computes the target with CalculateNewPosition
 * and passes it, with duration and ease, to StartTween. A duration of 0 snaps the object at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Fungus
{
    public abstract class TweenObjectPositionByDurationBase : TweenObjectPositionBase
    {
        public float duration;

        public Ease ease;

        #region Public members

        public override void OnEnter()
        {
            Vector3 newPos = CalculateNewPosition();
            StartTween(newPos, duration, ease);
        }

        public override string GetSummary()
        {
            Transform objTrans = ObjectToMove;

            string summary = "";

            // The summary begins with the targeted axis letters, written directly before the
            // object's name (for example "XYDoor"). It then lists the position, duration, ease and
            // wait mode.
            if (targetX)
                summary += "X";
            if (targetY)
                summary += "Y";
            if (targetZ)
                summary += "Z";

            if (objTrans)
                summary += objTrans.name;

            summary += " move to " + position;
            summary += " for " + duration + " using " + ease + " and ";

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
