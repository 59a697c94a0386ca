/*
 * Tells the ExpoManager instance to play its expo video, passing false, and continues at once.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Space Singleton","ExpoPlayVideo","ExpoPlayVideo")]
public class ExpoPlayVideo : Command
{
    public override void OnEnter()
    {
        ExpoManager.instance.PlayExpoVideo(false);
        Continue();
    }
}
