/*
 * A zoom variant that also slides the evidence object vertically: option 2 moves it to targetY and
 * any other option returns it to initialY, each over 0.3 seconds, before the base class moves the
 * icon.
 */
using DG.Tweening;
using UnityEngine;

public class MinigameZoomEvidence_SignedForm : MinigameZoom
{
    public Transform evidence;
    public float targetY = 0;
    public float initialY = 0;

    protected override void MoveInterest()
    {
        // Stops any running tween first, so quick selection changes do not leave two moves acting
        // on the same object.
        evidence.transform.DOKill();
        if (SpaceDialogMenuBox.Instance.IndexSelected == 2)
        {
            evidence.transform.DOLocalMoveY(targetY, 0.3f);
        }
        else
        {
            evidence.transform.DOLocalMoveY(initialY, 0.3f);
        }
        base.MoveInterest();
    }
}
