/*
 * Player tween command that derives the duration from distance and speed and always uses linear
 * easing.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "TweenPlayerPositionBySpeed", "TweenPlayerPositionBySpeed")]
public class TweenPlayerPositionBySpeed : TweenPlayerPosition
{
	[SerializeField] protected float speed;

	public override void OnEnter()
	{
		Vector3 calculatedNewPosition = CalculateNewPosition();
		// Distance is measured from where the player stands when the command starts.
		float distance = (calculatedNewPosition - PlayerController.Instance.transform.position).magnitude;
		// A target 6 units away at speed 2 gives a duration of 3 seconds.
		float duration = distance / speed;

		StartTween(calculatedNewPosition, duration, Ease.Linear);
	}

	public override string GetSummary()
	{
		return "Player to " + position.ToString() + " by " + speed;
	}
}
