/*
 * Fungus command that passes the chosen AsftuMainCamera.UpdateType to the camera singleton and
 * continues at once; the flowchart summary shows the enum name.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using UnityEngine.UI;
using com.alvaren.asftu;

[CommandInfo("Space Camera", 
             "SetCameraUpdateType", 
             "SetCameraUpdateType")]
public class SetCameraUpdateType : Command
{
    public AsftuMainCamera.UpdateType updateType;
    public override void OnEnter()
    {
        AsftuMainCamera.Instance.SetUpdateType(updateType);

        Continue();
    }

    public override string GetSummary()
    {
        return updateType.ToString();
    }

    public override Color GetButtonColor ()
	{
		return base.GetButtonColor();
	}
}
