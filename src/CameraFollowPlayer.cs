/*
 * Fungus command that, based on one flag, either sets the AsftuMainCamera singleton to track the
 * player or clears its tracked objects, then continues the flowchart; its summary shows the flag
 * as True or False.
 */
using Fungus;

[CommandInfo("Space Camera",
             "Camera Follow Player",
             "Set Camera follow or not")]
public class CameraFollowPlayer : Command
{
    public bool followPlayer = false;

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

        Continue();
    }

    public override string GetSummary()
    {
        return followPlayer.ToString();
    }

    public override UnityEngine.Color GetButtonColor ()
	{
		return base.GetButtonColor();
	}
}
