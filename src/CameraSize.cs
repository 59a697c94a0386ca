/*
 * Fungus command that tweens the orthographic size of the Camera component on the AsftuMainCamera
 * singleton, which need not be Camera.main, then waits for the tween or continues at once.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;

[CommandInfo("Space Camera", 
             "Zoom Camera", 
             "Zoom For Camera")]
public class CameraSize : Command
{
	public float size;

	public DG.Tweening.Ease ease = DG.Tweening.Ease.Linear;
	public float duration;
    public bool waitForCompletion = false;

    public override void OnEnter()
	{
		Camera cam = AsftuMainCamera.Instance.GetComponent<Camera>();
		if(waitForCompletion)
        {
            // Continue runs from the completion callback, so the flowchart pauses for the full
            // duration.
            cam.DOOrthoSize(size, duration)
                .SetEase(ease)
                .OnComplete(()=>{ Continue();});
        }
        else
        {
            cam.DOOrthoSize(size, duration).SetEase(ease);
            Continue();
        }
		
	}

	public override string GetSummary()
	{
		return "Zoom To " + size.ToString() + " for " + duration.ToString() + "s using " + ease.ToString();
	}

	public override Color GetButtonColor ()
	{
		return base.GetButtonColor();
	}
}
