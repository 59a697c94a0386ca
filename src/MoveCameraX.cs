/*
 * Fungus command that sets or clears player tracking on the AsftuMainCamera singleton, then tweens
 * only Camera.main's x to a fixed value, leaving y and z as they are.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;

[CommandInfo("Space Camera", 
             "MoveCameraX", 
             "MoveCameraX")]
public class MoveCameraX : Command
{
	public float position;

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
        
		// When waiting, the flowchart resumes from the tween's completion callback; otherwise it
		// resumes while the camera is still moving.
		if(waitForCompletion)
        {
            Camera.main.transform.DOMoveX(position, duration)
                .SetEase(ease)
                .OnComplete(()=>{ Continue();});
        }
        else
        {
            Camera.main.transform.DOMoveX(position, duration).SetEase(ease);
            Continue();
        }		
	}

	public override string GetSummary()
	{
		return "To " + position.ToString() + " for " + duration.ToString() + "s using " + ease.ToString();
	}

	public override Color GetButtonColor ()
	{
		return base.GetButtonColor();
	}
}
