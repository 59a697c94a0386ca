/*
 * Fungus command that starts a shader lerp toward a target value over a duration. It then either
 * continues at once or waits that same duration in a coroutine before continuing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Fungus;

[CommandInfo("Screen Effects", "Desintegrate", "Desintegrate FX")]
public class Desintegration : Command
{
    [Range(0f,1f)]
    [SerializeField] private float target = 1;
    [SerializeField] private float duration = 1;
    [SerializeField] private bool waitforCompletion = true;

    [SerializeField] private ShaderLerp script;

    public override void OnEnter()
    {
        script.DoLerp(target, duration);
        if(waitforCompletion)
        {
            StartCoroutine(Wait());
        }
        else
        {
            Continue();
        }
    }

    IEnumerator Wait()
    {
        // WaitForSeconds uses scaled time, so a paused or slowed time scale lengthens the wait
        // beyond the lerp duration.
        yield return new WaitForSeconds(duration);
        Continue();
    }
}
