using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the opening cards in a fixed order and then calls the completion action once, either when
/// the sequence ends or when a skippable card is interrupted.
/// </summary>
public class SplashScreen : MonoBehaviour
{
	[SerializeField]
	private SplashObject alvarenSplash;

	[SerializeField]
	private SplashObject togeSplash;

	[SerializeField]
	private SplashObject chorusSplash;

	[SerializeField]
	private SplashObject fmodSplash;

	[SerializeField]
	private SplashObject triggerWarningTheme;

	[SerializeField]
	private SplashObject triggerWarningFlash;

	private Action completeAction;

	private bool skipable;

	/// <summary>
	/// Blocks the pause menu while the sequence runs; this class never re-enables it, so the
	/// completion action has to.
	/// </summary>
	public void StartSplash(Action completeAction)
	{
		PauseMenu.enableToOpen = false;
		this.completeAction = completeAction;
		base.gameObject.SetActive(true);
		this.skipable = false;
		base.StartCoroutine(this.DoSplash());
	}

	/// <summary>
	/// Skipping is honoured only while the current card allows it, and the flag is cleared first so
	/// a second press cannot call the completion action again.
	/// </summary>
	public void Update()
	{
		if (InputManager.Instance.CheckIfAnyInputWasPressed() && this.skipable)
		{
			this.skipable = false;
			base.StopAllCoroutines();
			this.completeAction();
		}
	}

	/// <summary>
	/// Every child card is hidden first so only the active one is ever visible.
	/// </summary>
	private IEnumerator DoSplash()
	{
		SplashObject[] splashObjects = base.transform.GetComponentsInChildren<SplashObject>();
		for (int j = 0; j < splashObjects.Length; j++)
		{
			splashObjects[j].gameObject.SetActive(false);
		}
		yield return new WaitForSeconds(2f);
		SplashObject splashObject = null;
		// The order of the cards is fixed by the case numbers, not by their order in the
		// hierarchy.
		for (int i = 0; i < 6; i++)
		{
			switch (i)
			{
			case 0:
				splashObject = this.alvarenSplash;
				break;
			case 1:
				splashObject = this.togeSplash;
				break;
			case 2:
				splashObject = this.chorusSplash;
				break;
			case 3:
				splashObject = this.fmodSplash;
				break;
			case 4:
				splashObject = this.triggerWarningTheme;
				break;
			case 5:
				splashObject = this.triggerWarningFlash;
				break;
			}
			// The chorus card is never shown but still occupies its slot in the order; any other
			// unassigned card would throw here.
			if (splashObject != this.chorusSplash)
			{
				splashObject.gameObject.SetActive(true);
				CanvasGroup canvasGroup = splashObject.canvasGroup;
				canvasGroup.alpha = 0f;
				// Skippability is decided per card, so the early cards can be made unskippable.
				this.skipable = splashObject.skipable;
				// Fades in at 1 alpha per second (about 1 s), then fades out at 1.8 per second
				// (about 0.56 s); a card's total time is therefore roughly duration + 2.06 s
				// including the 0.5 s gap.
				while (canvasGroup.alpha < 1f)
				{
					canvasGroup.alpha += 1f * Time.deltaTime;
					yield return null;
				}
				yield return new WaitForSeconds(splashObject.duration);
				while (canvasGroup.alpha > 0f)
				{
					canvasGroup.alpha -= 1.8f * Time.deltaTime;
					yield return null;
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
		// No skip is allowed during the final 0.3 s wait, so completion cannot fire twice.
		this.skipable = false;
		yield return new WaitForSeconds(0.3f);
		this.completeAction();
	}
}
