/*
 * Fungus command that hands a list of transforms, optionally with the player appended, to the
 * AsftuMainCamera singleton as its tracked objects along with per-axis flags, then continues at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using DG.Tweening;
using com.alvaren.asftu;

[CommandInfo("Space Camera", 
             "CameraTrackObjects", 
             "CameraTrackObjects")]
public class CameraTrackObjects : Command
{
    [SerializeField] public Transform[] objects = new Transform[1];
	[SerializeField] public bool includePlayerPosition = false;
    [SerializeField] public bool trackX = true;
    [SerializeField] public bool trackY = false;

    public override void OnEnter()
    {
        // A fresh list, so adding the player leaves the serialized array untouched; null slots
        // pass through.
        List<Transform> trackedObjects = new List<Transform>(objects);

        if(includePlayerPosition)
            trackedObjects.Add(PlayerController.Instance.transform);

		AsftuMainCamera.Instance.SetTrackedObject(trackedObjects, trackX, trackY);

        Continue();
    }

    public override string GetSummary()
    {
        // Starts empty, so every entry gets a leading space; e.g. with the player flag off,
        // objects {Door, null} give " Door null".
        string summary = "";

        if(includePlayerPosition)
            summary += " Atma";
        
        for(int i = 0; i < objects.Length; i++)
        {
            Transform obj = objects[i];
            if(obj == null)
            {
                summary += " null";
                continue;
            }

            summary += " " + obj.name;
        }

        return summary;
    }

    public override Color GetButtonColor ()
	{
		return base.GetButtonColor();
	}
}
