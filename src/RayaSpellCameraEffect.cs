/*
 * Full-screen chromatic-aberration post effect that also runs in edit mode. A single tweenValue
 * between 0 and 1 scales the per-channel offsets and tint alpha. DOTween animates that value on
 * unscaled time, and OnRenderImage pushes currentSetting into a shader material each frame.
 * ShowEffect enables the component and Hide disables it at the end; each of them stops any running
 * sequence before starting its own.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System;

[ExecuteInEditMode]
public class RayaSpellCameraEffect:MonoBehaviour
{
	[Serializable]
	public struct Setting
	{
		/// <summary>
		/// One set of shader inputs: targetSetting holds the peak values, and currentSetting holds
		/// the values rendered now.
		/// </summary>
		public Vector2 redOffset;
		public Vector2 greenOffset;
		public Vector2 blueOffset;
		public float alpha;
		public Color tint;
	}

	[SerializeField]
	private Setting targetSetting;
	[SerializeField]
	private Setting currentSetting;

	[SerializeField]
	private float tweenInDuration;
	[SerializeField]
	private float delayTweenInDuration;
	[SerializeField]
	private float tweenInTintDuration;
	[SerializeField]
	private float stayDuration;
	[SerializeField]
	private float tweenOutDuration;

	/// <summary>
	/// UpdateSetting scales the target by this value; for example, a red target of (4,0) with
	/// tweenValue 0.5 gives a red offset of (2,0).
	/// </summary>
	private float tweenValue;
	private Tweener tweener;
	/// <summary>
	/// Driven by the shake tween; UpdateShake reads only its x component.
	/// </summary>
	private Vector3 shakeVector;

	[SerializeField]
	private float shakeStrength;
	[SerializeField]
	private int shakeVibrato;
	[SerializeField]
	private float shakeRandomness;

	private Material material;

	private void Start()
	{
		// The tint colour is copied with alpha 0 so the effect starts invisible; alpha is copied
		// once and never tweened.
		material = new Material(Shader.Find("Hidden/ChromaticAberration"));
		currentSetting.tint = targetSetting.tint;
		currentSetting.tint.a = 0;
		currentSetting.alpha = targetSetting.alpha;
	}

	// Each Start makes a new material, so it goes with this component; edit mode needs DestroyImmediate.
	private void OnDestroy()
	{
		if(material != null)
		{
			DestroyImmediate(material);
		}
	}

	/// <summary>
	/// Stops only the tween stored in tweener; the tint tween and the shake tween run to their own
	/// end.
	/// </summary>
	private void KillTween()
	{
		if(tweener != null)
		{
			tweener.Kill();
		}
	}

	public void ShowEffect(bool transition, bool stay, System.Action finishedAction = null)
	{
		enabled = true;

		// Cancels a running show or hide sequence so that two sequences never drive tweenValue at
		// the same time.
		StopAllCoroutines();
		StartCoroutine(ShowEffectCoroutine(transition, stay, finishedAction));
	}

	public IEnumerator ShowEffectCoroutine(bool transition, bool stay, System.Action finishedAction)
	{
		KillTween();

		if(transition)
		{
			tweenValue = 0;

			// Tint alpha fades in on its own tween after delayTweenInDuration, but UpdateSetting
			// from the main tween also writes tint alpha, so both set it during the ramp.
			DOTween.To(() => currentSetting.tint.a, x => currentSetting.tint.a = x, targetSetting.tint.a, tweenInTintDuration).SetUpdate(true).SetEase(Ease.InQuad).SetDelay(delayTweenInDuration);
			// SetUpdate(true) makes the tween ignore time scale, so the effect still plays while
			// the game is paused.
			tweener = DOTween.To(() => tweenValue, x => tweenValue = x, 1f, tweenInDuration).OnUpdate(UpdateSetting).SetUpdate(true).SetEase(Ease.InQuad);

			yield return tweener.WaitForCompletion();

			// After the ramp-in, shaking a vector of ones makes tweenValue wobble around 1 for
			// stayDuration, which jitters the offsets.
			shakeVector = Vector3.one;
			DOTween.Shake(() => shakeVector, x => shakeVector = x, stayDuration, shakeStrength, shakeVibrato, shakeRandomness, true, true).OnUpdate(UpdateShake).SetUpdate(true);
		}
		else
		{
			tweenValue = 1;
			UpdateSetting();
		}

		// If stay is true, the effect holds at full strength and the callback runs right away.
		// Otherwise it waits stayDuration in scaled time, calls back, fades out over
		// tweenOutDuration and hides.
		if(!stay)
		{
			yield return new WaitForSeconds(stayDuration);

			if(finishedAction != null)
			{
				finishedAction();
			}

			tweener = DOTween.To(() => tweenValue, x => tweenValue = x, 0, tweenOutDuration).OnUpdate(UpdateSetting).SetUpdate(true).SetEase(Ease.OutQuad);
			yield return tweener.WaitForCompletion();

			// Hide starts a new coroutine that zeroes the setting and disables the component.
			Hide(false);
		}
		else
		{
			if(finishedAction != null)
			{
				finishedAction();
			}
		}
	}

	private void UpdateSetting()
	{
		currentSetting.redOffset = targetSetting.redOffset * tweenValue;
		currentSetting.greenOffset = targetSetting.greenOffset * tweenValue;
		currentSetting.blueOffset = targetSetting.blueOffset * tweenValue;
		// Tint alpha also scales with tweenValue, overriding the separate tint tween whenever this
		// runs.
		currentSetting.tint.a = targetSetting.tint.a * tweenValue;
	}

	private void UpdateShake()
	{
		// The shake output's x replaces tweenValue directly.
		tweenValue = shakeVector.x;
		UpdateSetting();
	}

	public void Hide(bool transition)
	{
		StopAllCoroutines();
		StartCoroutine(HideCoroutine(transition));
	}

	public IEnumerator HideCoroutine(bool transition)
	{
		KillTween();

		if(transition)
		{
			tweenValue = 1;

			// This fade-out reuses tweenInDuration with an InQuad ease, not tweenOutDuration.
			tweener = DOTween.To(() => tweenValue, x => tweenValue = x, 0, tweenInDuration).OnUpdate(UpdateSetting).SetUpdate(true).SetEase(Ease.InQuad);
			yield return tweener.WaitForCompletion();
		}
		else
		{
			tweenValue = 0;
			UpdateSetting();
		}

		// A disabled component gets no OnRenderImage calls, so no blit runs while the effect is
		// hidden.
		enabled = false;
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetVector("u_redOffset", currentSetting.redOffset);
		material.SetVector("u_greenOffset", currentSetting.greenOffset);
		material.SetVector("u_blueOffset", currentSetting.blueOffset);
		material.SetFloat("u_alpha", currentSetting.alpha);
		material.SetColor("u_tint", currentSetting.tint);

		// Copies the camera image through the material, applying the effect to the whole screen.
		Graphics.Blit(source, destination, material);
	}
}
