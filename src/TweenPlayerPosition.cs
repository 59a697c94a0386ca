/*
 * Abstract base that points TweenObjectPositionBase at the player's transform. It sets
 * animationStart when the move begins and animationEnd when it ends.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

public abstract class TweenPlayerPosition : TweenObjectPositionBase
{
	[SerializeField] protected AnimationStateAtma animationStart;
	[SerializeField] protected AnimationStateAtma animationEnd;

	public override Transform ObjectToMove
	{
		get
		{
			// Outside play mode the Instance property is not used. The scene is searched for a
			// PlayerController instead.
			if (Application.isPlaying)
			{
				return PlayerController.Instance.transform;
			}

			return FindObjectOfType<PlayerController>().transform;
		}
	}

	protected override void OnStartMove()
	{
		PlayerController.Instance.SetAnimation(animationStart);
	}

	protected override void OnEndMove()
	{
		PlayerController.Instance.SetAnimation(animationEnd);
	}
}
