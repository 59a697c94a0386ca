using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;
using UnityEngine.SocialPlatforms.Impl;

public class RebirthManager : MonoBehaviour
{
	public Animator atmaFlyAnimator;
	/// <summary>
	/// 0 waits for checkpoint 1, 1 waits for checkpoint 2, and 2 is done, so each animation plays
	/// once.
	/// </summary>
	private int atmaFlyState = 0;
	public Transform checkPoint1;
	public Transform checkPoint2;

	public List<TextMeshPro> textList;

	/// <summary>
	/// Order is display order. Each entry is a localization key under RebirthSite/. Indices 0 and
	/// 10, the first and last, get a 3.5 disappear distance.
	/// </summary>
	List<string> creditTextList = new List<string>() { "studio", "producer", "artDirector", "story", "technical", "artist", "gameDesign", "programming", "audio", "eventing", "additional" };
	public float creditTextStartPosY = -1;
	public float creditTextDeltaY = -2;
	public float creditTextDeltaDisappearY = 2;
	public Transform creditTextContainer;
	public TextMeshProUGUI creditTextLeftPrefab;
	public TextMeshProUGUI creditTextRightPrefab;
	private int textIndex = 0;
	private TextMeshProUGUI lastText;
	private float nextTargetYForDisappear;

	private void Awake()
	{
		//set the tmppro transparency to 0
		for (int i = 0; i < textList.Count; i++)
		{
			Color c = textList[i].color;
			c.a = 0;
			textList[i].color = c;
		}

		//set inactive the credit language text
		creditTextLeftPrefab.gameObject.SetActive(false);
		// The prefabs are in-scene templates and are hidden, so only the clones show.
		creditTextRightPrefab.gameObject.SetActive(false);
	}

	private void Update()
	{
		//if atma position is lower than point 1, raise the sphere
		if(atmaFlyState == 0)
		{
			if(atmaFlyAnimator.transform.position.y <= checkPoint1.transform.position.y)
			{
				atmaFlyAnimator.Play("white");
				atmaFlyState++;
			}
			//if atma position is lower than point 2, banish the sphere
		} else if(atmaFlyState == 1)
		{
			if (atmaFlyAnimator.transform.position.y <= checkPoint2.transform.position.y)
			{
				atmaFlyAnimator.Play("ball");
				atmaFlyState++;
			}
		}

		//menampilkan credit list satu persatu
		if(textIndex < creditTextList.Count && lastText == null)
		{
			// With the defaults, entry 3 shows once atma's y minus 0.3 is at or below -1 - (-2 ×
			// 3) = 5. At most one entry appears per frame, and only after the previous one has
			// started to fade out.
			float deltaY = (textIndex == 0) ? 6 : creditTextDeltaY;
			//wait until atma position when passing "wings"
			if (atmaFlyAnimator.transform.position.y - 0.3f <= creditTextStartPosY - deltaY * textIndex)
			{
				//save next target position to disappear
				nextTargetYForDisappear = atmaFlyAnimator.transform.position.y - ((textIndex == 0 || textIndex == 10) ? 3.5f : creditTextDeltaDisappearY);

				//instantiate new text
				TextMeshProUGUI newCreditText = Instantiate((textIndex % 2 == 0) ? creditTextRightPrefab : creditTextLeftPrefab, creditTextRightPrefab.transform.parent);
				newCreditText.text = LocalizationManager.GetLocalizedValue("RebirthSite/" + creditTextList[textIndex]);
				newCreditText.gameObject.SetActive(true);
				//fade the text
				newCreditText.DOFade(1, 0.8f);
				//reset the parent
				newCreditText.transform.parent = creditTextRightPrefab.transform.parent;
				
				//save it to use it next time
				lastText = newCreditText;

				//change index
				textIndex++;
			}
		}

		// if the atma position is reached new target position, disappear the text
		if (atmaFlyAnimator.transform.position.y - 0.3f <= nextTargetYForDisappear && lastText != null)
		{
			//reset the parent to container for better animation
			lastText.transform.parent = creditTextContainer;
			//fade the text
			lastText.DOFade(0f, 2.7f);
			//position the text
			float lastPosY = lastText.rectTransform.anchoredPosition.y;
			// Moves up 120 over the same 2.7 seconds as the fade.
			lastText.rectTransform.DOAnchorPosY(lastPosY + 120, 2.7f).SetEase(Ease.Linear);
			// Cleared so each text starts its fade-out only once.
			lastText = null;
		}
	}
}
