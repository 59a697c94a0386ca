/*
 * Fungus command that shows the cinematic bar through the AsftuMainCamera singleton. It either
 * resumes the flowchart from the completion callback or, with waitUntilFinished off, passes null
 * and resumes immediately.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using UnityEngine.UI;
using com.alvaren.asftu;

[CommandInfo("Space Camera", 
             "ShowCinematicBar", 
             "ShowCinematicBar")]
public class ShowCinematicBar : Command
{
    public bool waitUntilFinished = false;

    public override void OnEnter()
    {
        if(waitUntilFinished)
        {
            AsftuMainCamera.Instance.ShowCinematicBar(Continue);
        }
        else
        {
            AsftuMainCamera.Instance.ShowCinematicBar(null);
            Continue();
        }
    }
}
