/*
 * An examination minigame that centres itself on the main camera and moves an examine icon to the
 * point of interest matching the option highlighted in the dialog menu. While the menu is shown,
 * the icon moves when the selection changes, hides for options past the last point, and reappears
 * if it was hidden while a point is selected. When the menu is hidden, the icon is hidden.
 */
using UnityEngine;

public class MinigameZoom : Minigame
{
    public SpriteRenderer black;
    public Transform examineIcon;

    public Transform[] pointInterests;
    protected int currentinterest;

    protected override void StartMinigameOverride()
    {
        black.color = new Color(0.1f, 0.1f, 0.1f);

        Vector3 newPos = Camera.main.transform.position;
        // Takes only the camera's x and y and keeps its own depth.
        newPos.z = transform.position.z;
        transform.position = newPos;
        // -1 matches no menu index, so the first update with the menu shown always takes the
        // selection-change branch.
        currentinterest = -1;
    }

    protected override void UpdateDefault(float deltaTime)
    {
        if (SpaceDialogMenuBox.Instance.IsShown)
        {
            if(currentinterest != SpaceDialogMenuBox.Instance.IndexSelected)
            {
                currentinterest = SpaceDialogMenuBox.Instance.IndexSelected;
                // With three points, selections 0 to 2 move the icon and 3 or above hide it.
                if (SpaceDialogMenuBox.Instance.IndexSelected < pointInterests.Length)
                {
                    MoveInterest();
                }
                else
                {
                    examineIcon.gameObject.SetActive(false);
                }
            }
            else if(SpaceDialogMenuBox.Instance.IndexSelected < pointInterests.Length && !examineIcon.gameObject.activeSelf)
            {
                MoveInterest();
            }
            
        }
        else
        {
            examineIcon.gameObject.SetActive(false);
        }
    }

    protected virtual void MoveInterest()
    {
        examineIcon.gameObject.SetActive(true);

        Vector3 newPos = pointInterests[SpaceDialogMenuBox.Instance.IndexSelected].transform.position;
        newPos.z = examineIcon.transform.position.z;
        examineIcon.transform.position = newPos;
    }

    /// <summary>
    /// Replaces the array MoveInterest reads; later selections are checked against the new length.
    /// </summary>
    public void SetPointInterests(Transform[] pointInterests)
    {
        this.pointInterests = pointInterests;
    }
}
