/*
 * Shows a photo sprite while the dialog menu is open with an option selected whose index was
 * recorded, and hides it otherwise. AddPhotoStatementIndex records the menu's current NumOption,
 * ResetPhotoStatementIndexes clears the list, and each update checks the selected index against
 * it.
 */
using System.Collections.Generic;
using com.alvaren.asftu;
using DG.Tweening;
using UnityEngine;

public class MinigameCourtRoom_Pyromaniac : MinigameCourtRoom
{
    private List<int> photoStatementIndexes = new List<int>();
    public SpriteRenderer photo;

    public void ResetPhotoStatementIndexes()
    {
        photoStatementIndexes = new List<int>();
    }
    
    public void AddPhotoStatementIndex()
    {
        photoStatementIndexes.Add(SpaceDialogMenuBox.Instance.NumOption);
    }

    protected override void UpdateDefault(float deltaTime)
    {
        base.UpdateDefault(deltaTime);
        
        if (SpaceDialogMenuBox.Instance.IsShown && photoStatementIndexes.Contains(SpaceDialogMenuBox.Instance.IndexSelected))
        {
            if (!photo.gameObject.activeInHierarchy)
            {
                var pos = photo.transform.position;
                photo.gameObject.SetActive(true);
                // From() slides the photo in from 0.3 units to the left of its rest position over
                // 0.2 seconds.
                photo.transform.DOMoveX(pos.x - 0.3f, 0.2f).From().SetEase(Ease.OutBack);
            }
        }
        else
        {
            if (photo.gameObject.activeInHierarchy)
            {
                // Completing the slide before hiding puts the photo back at its rest position, so
                // the next From() starts from there.
                photo.transform.DOKill(true);
                photo.gameObject.SetActive(false);
            }
        }
    }
}
