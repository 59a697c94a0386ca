/*
 * Fungus command that asks the AsftuMainCamera singleton to hide the border. It passes Continue as
 * the callback when waiting, or passes null and continues at once otherwise.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using UnityEngine.UI;
using com.alvaren.asftu;

[CommandInfo("Space Camera", 
             "Hide Border", 
             "Hide Border")]
public class HideAllBorder : Command
{
    public bool waitUntilFinished = false;
    public override void OnEnter()
    {
        if(waitUntilFinished)
        {
            AsftuMainCamera.Instance.HideBorder(Continue);
        }
        else
        {
            AsftuMainCamera.Instance.HideBorder(null);
            Continue();
        }
    }
}
