/*
 * Shakes the main camera by jittering its local position around where it stood on entry. The shake
 * has an optional ramp-in, a steady phase lasting Duration seconds, an optional ramp-out, and then
 * a reset. It runs as a coroutine and Continue is called at once, so the flowchart does not wait
 * for it.
 */
using Fungus;
using DG.Tweening;
using UnityEngine;
using System.Collections;

[CommandInfo("","Screen Shake with Duration","Screen Shake")]
public class ScreenShakeCommand : Command
{
    [SerializeField] private float xMagnitude;   // Magnitude on X axis
    [SerializeField] private float yMagnitude;   // Magnitude on Y axis
    [SerializeField] private float fadeInDur = 0f;
    [SerializeField] private Ease fadeInEaseType = Ease.Linear;
    [SerializeField] private float Duration;
    [SerializeField] private float fadeOutDur= 0f;
    [SerializeField] private Ease fadeOutEaseType = Ease.Linear;
    
    private GameObject Cam; 
    private Vector3 originalPos;

    /// <summary>
    /// Start executing this command.
    /// </summary>
    public override void OnEnter()
    {
        Cam = Camera.main.gameObject;
        // Captured on every entry; all offsets are relative to it, and the camera is put back
        // there when the shake ends.
        originalPos = Cam.transform.localPosition;
        StartCoroutine(Shake());

        Continue();
    }
    IEnumerator Shake()
    {
        if (fadeInDur > 0f)
        {
            StartCoroutine(FadingShake(0f, 0f, xMagnitude, yMagnitude, fadeInDur, fadeInEaseType));
        }

        yield return new WaitForSeconds(fadeInDur);
        float time = 0f;
        while (time < Duration)
        {
            RandomizePos(xMagnitude, yMagnitude);
            time+=Time.deltaTime;
            yield return null;
        }

        if (fadeOutDur > 0f)
        {
            StartCoroutine(FadingShake(xMagnitude, yMagnitude, 0, 0, fadeOutDur, fadeOutEaseType));
        }
        yield return new WaitForSeconds(fadeOutDur);
        Cam.transform.localPosition = originalPos;
    }

    IEnumerator FadingShake(float fromX,float fromY, float toX, float toY, float fadeDur, Ease fadeEaseType)
    {

        float tweenMagX = fromX;
        

        // DOTween moves these local magnitudes from the start to the end values over fadeDur, and
        // the loop reads their current values each frame. For example, a ramp-out from 5 to 0
        // shrinks offsets from up to 0.5 down to 0.
        DOTween.To(x => tweenMagX = x, fromX, toX, fadeDur).SetEase(fadeEaseType);
        float tweenMagY = fromY;

        DOTween.To(x => tweenMagY = x, fromY, toY, fadeDur).SetEase(fadeEaseType);
        
        float time = 0f;
        
        while (time < fadeDur)
        {
            RandomizePos(tweenMagX, tweenMagY);
            time+=Time.deltaTime;
            yield return null;
        }
        
    }
    

    void RandomizePos(float magX, float magY)
    {
        // Each axis is offset by a random factor in [-1, 1] times a tenth of the magnitude, so
        // magnitude 5 gives up to 0.5 units either way; z is untouched.
        float x = Random.Range(-1f, 1f) * magX * .1f;
        float y = Random.Range(-1f, 1f) * magY * .1f;
        
        Cam.transform.localPosition = new Vector3(originalPos.x + x, originalPos.y + y , originalPos.z );
    }

    public override string GetSummary()
    {
        return "Shake";
    }
}
