/*
 * Fungus command that writes left and right camera bounds onto the first MapInfo found in the
 * scene, calls its UpdateCameraBound, then continues.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using com.alvaren.asftu;

[CommandInfo("Space Camera", 
             "SetCameraBounds", 
             "SetCameraBounds")]
public class SetCameraBounds : Command
{
    public float left;
    public float right;
    public override void OnEnter()
    {
        MapInfo mapInfo = GameObject.FindObjectOfType<MapInfo>();

        mapInfo.cameraBoundLeft = left;
        mapInfo.cameraBoundRight= right;

        mapInfo.UpdateCameraBound();

        Continue();
    }

    public override string GetSummary()
    {
        return string.Format("Left :{0} Right: {1}", left, right);
    }
}
