/*
 * Fungus command that tweens Camera.main to a fixed 2D point after first setting the
 * AsftuMainCamera singleton to track the player or clearing its tracked objects. The duration goes
 * straight to the tween, and the flowchart either waits for the tween to finish or moves on at
 * once.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;

[CommandInfo("Space Camera", 
             "CameraFungus", 
             "Tween Move For Camera")]
public class CameraFungus : Command
{
	public Vector2 position;

	public DG.Tweening.Ease ease = DG.Tweening.Ease.Linear;
	public float duration;
    public bool waitForCompletion = false;
    
    public bool followPlayer;

    public override void OnEnter()
	{           
        if(followPlayer)
        {
            AsftuMainCamera.Instance.SetToTrackPlayer();
        }
        else
        {
            AsftuMainCamera.Instance.ClearTrackedObject();
        }
        
        // Make sure set z to -10
        Vector3 tempPosition = position;
        // The Vector2 converts with z 0; z is set to -10 so the tween never carries the camera to
        // z 0.
        tempPosition.z = -10;
        
		if(waitForCompletion)
        {
            Camera.main.transform.DOMove(tempPosition, duration)
                .SetEase(ease)
                .OnComplete(()=>{ Continue();});
        }
        else
        {
            Camera.main.transform.DOMove(tempPosition, duration).SetEase(ease);
            Continue();
        }		
	}

	public override string GetSummary()
	{
		return "To " + position.x.ToString() + ", " + position.y.ToString() + " for " + duration.ToString() + "s using " + ease.ToString();
	}

	public override Color GetButtonColor ()
	{
		return base.GetButtonColor();
	}
}
