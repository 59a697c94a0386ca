/*
 * Fungus command that tells the AsftuMainCamera singleton to center on the player at once, then
 * passes control straight to the next command.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using com.alvaren.asftu;

[CommandInfo("Space Camera", 
             "CameraCenterToPlayerImmediately", 
             "CameraCenterToPlayerImmediately")]
public class CameraCenterToPlayerImmediately : Command
{
    public override void OnEnter()
    {
        AsftuMainCamera.Instance.CenterCameraToPlayerImmediately();
        Continue();
    }
}
