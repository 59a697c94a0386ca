using System;
using DG.Tweening;
using UnityEngine;

public class ShaderLerp : MonoBehaviour {
    private Renderer targetRenderer;

    public string variable;

    [SerializeField] [Range(0f, 1f)] private float desintegrateVal;
    [SerializeField] private bool doLerp;

    private void Awake() {
        targetRenderer = GetComponent<Renderer>();
    }

    public void DoLerp(float target, float dur) {
        doLerp = true;
        // The tween drives the field, and the flag keeps Update copying it to the material only
        // while the tween runs; its last value is copied as it completes.
        DOTween.To(() => desintegrateVal, x => desintegrateVal = x, target, dur).OnComplete(() => { Update(); doLerp = false; });
    }

    private void Update() {
        if (doLerp && targetRenderer != null) {
            // Using .material gives this renderer its own instance, so other objects sharing the
            // material stay unchanged.
            targetRenderer.material.SetFloat(variable, desintegrateVal);
        }
    }
}
