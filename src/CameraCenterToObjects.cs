/*
 * Fungus command that moves the main camera to a point computed from a set of transforms,
 * optionally with the player added. OnEnter builds a list from the configured array, appends the
 * player's transform when asked, and gets a position from the AsftuMainCamera singleton using that
 * list and the axis flags. It then calls ClearTrackedObject and either snaps or tweens Camera.main
 * to that point. GetSummary builds the flowchart label from the same array.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using DG.Tweening;
using com.alvaren.asftu;

[CommandInfo("Space Camera", 
             "CameraCenterToObjects", 
             "CameraCenterToObjects")]
public class CameraCenterToObjects : Command
{
    [SerializeField] public Transform[] objects = new Transform[1];
	[SerializeField] public bool includePlayerPosition = false;
    [SerializeField] public bool targetAxisX = true;
    [SerializeField] public bool targetAxisY = false;
    [SerializeField] public DG.Tweening.Ease ease = DG.Tweening.Ease.Linear;
    [SerializeField] public Vector2 offset;
    [SerializeField] public float duration;
    [SerializeField] public bool waitForCompletion;

    public override void OnEnter()
    {
        // A fresh list, so appending the player never changes the serialized array; null slots,
        // including the default single empty one, are carried over.
        List<Transform> trackedObjects = new List<Transform>(objects);

        if(includePlayerPosition)
            trackedObjects.Add(PlayerController.Instance.transform);
        
        // Calculate center position
        Vector3 newPos = AsftuMainCamera.Instance.CalculateCenterPosFromListObject(trackedObjects, targetAxisX, targetAxisY);
        
        AsftuMainCamera.Instance.ClearTrackedObject();

        // A zero or negative duration skips the tween and places the camera at once.
        if(duration <= 0)
		{
			Camera.main.transform.position = newPos;
			Continue();
		}
        else
        {
            if(waitForCompletion)
            {
                // Continue runs only from the completion callback; the other branch lets the next
                // command run while the camera is still moving.
                Camera.main.transform.DOMove(newPos, duration)
                .SetEase(ease)
                .OnComplete(()=>{ Continue();});
            }
            else
            {
                Camera.main.transform.DOMove(newPos, duration).SetEase(ease);
                Continue();
            }
        }
		

    }

    public override string GetSummary()
    {
        string summary = "To";

        if(includePlayerPosition)
            summary += " Atma";
        
        for(int i = 0; i < objects.Length; i++)
        {
            Transform obj = objects[i];
            if(obj == null)
            {
                summary += " null";
                continue;
            }

            summary += " " + obj.name;
        }

        return summary;
    }

    public override Color GetButtonColor ()
	{
		return base.GetButtonColor();
	}
}
