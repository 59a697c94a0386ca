/*
 * Keeps a poster in step with a dialog menu. On each update while the menu is shown, the selected
 * index picks the matching sprite from posterSpriteArr.
 */
using UnityEngine;
using com.alvaren.asftu;

public class MinigameMovieSelection : Minigame {

    public Sprite[] posterSpriteArr;
    public SpriteRenderer poster;
    /// <summary>
    /// Starts at 0, so a selection of 0 never changes the sprite and the poster keeps what it
    /// already shows.
    /// </summary>
    private int currentIndex = 0;
    
    protected override void StartMinigameOverride()
    {

    }

    protected override void UpdateDefault(float deltaTime)
    {

        if (SpaceDialogMenuBox.Instance.IsShown)
        {
            int indexCurrent = SpaceDialogMenuBox.Instance.IndexSelected;

            if (currentIndex != indexCurrent)
            {
                ChangePoster(indexCurrent);
            }
        }

    }


    private void ChangePoster(int index)
    {
        currentIndex = index;
        poster.sprite = posterSpriteArr[index];
    }

}
