/*
 * Fungus command that plays the camera's Raya spell effect. With waitUntilFinished set, Continue
 * is passed as the effect's callback, so the block resumes when the effect ends. Otherwise the
 * block continues at once.
 */
using UnityEngine;
using Fungus;

[CommandInfo("Screen Effects",
             "ShowRayaSpellEffect",
             "ShowRayaSpellEffect")]
public class ShowRayaSpellEffect : Command {
    public bool waitUntilFinished = true;
    
    public override void OnEnter()
    {
        if(waitUntilFinished == false) {
            AsftuMainCamera.Instance.rayaSpellCameraEffect.ShowEffect(true, false, null);
            Continue();
        } else {
            AsftuMainCamera.Instance.rayaSpellCameraEffect.ShowEffect(true, false, Continue);
        }
    }
    
}
