/*
 * Adds a photo that slides in while the dialog menu highlights the statement index stored in the
 * flowchart and evidence2 is still false, and hides it otherwise.
 */
using com.alvaren.asftu;
using DG.Tweening;
using Fungus;
using UnityEngine;

public class MinigameCourtRoom_MrAgung : MinigameCourtRoom
{
    public Flowchart flowchart;
    public SpriteRenderer photo;

    protected override void UpdateDefault(float deltaTime)
    {
        base.UpdateDefault(deltaTime);

        if (SpaceDialogMenuBox.Instance.IsShown
            && !flowchart.GetBooleanVariable("evidence2")
            && SpaceDialogMenuBox.Instance.IndexSelected == flowchart.GetIntegerVariable("statementPhotoIndex"))
        {
            if (!photo.gameObject.activeInHierarchy)
            {
                var initPos = photo.transform.position;
                photo.gameObject.SetActive(true);
                // From makes the photo start 0.3 units to the left and ease back to its position.
                photo.transform.DOMoveX(initPos.x - 0.3f, 0.2f).From().SetEase(Ease.OutBack);
            }
        }
        else
        {
            if (photo.gameObject.activeInHierarchy)
            {
                // Completing the tween before hiding returns the photo to its resting position,
                // which the next slide-in reads as its target.
                photo.transform.DOKill(true);
                photo.gameObject.SetActive(false);
            }
        }
    }
}
