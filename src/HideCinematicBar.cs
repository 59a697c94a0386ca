/*
 * Fungus command that hides the cinematic bar through the AsftuMainCamera singleton. When
 * waitUntilFinished is set, Continue is handed over as the completion callback; otherwise the
 * flowchart resumes immediately.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using UnityEngine.UI;
using com.alvaren.asftu;

[CommandInfo("Space Camera", 
             "HideCinematicBar", 
             "HideCinematicBar")]
public class HideCinematicBar : Command
{
    public bool waitUntilFinished = false; 
    public override void OnEnter()
    {
        if(waitUntilFinished)
        {
            AsftuMainCamera.Instance.HideCinematicBar(Continue);
        }
        else
        {
            AsftuMainCamera.Instance.HideCinematicBar(null);
            Continue();
        }
    }
}
