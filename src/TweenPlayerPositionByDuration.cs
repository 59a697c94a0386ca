/*
 * Player tween command that moves to the position from CalculateNewPosition over a fixed duration
 * with a chosen easing, linear by default.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;

[CommandInfo("Space MC Control", "TweenPlayerPositionByDuration", "TweenPlayerPositionByDuration")]
public class TweenPlayerPositionByDuration : TweenPlayerPosition
{
	[SerializeField] protected Ease ease = Ease.Linear;
	[SerializeField] protected float duration;

	public override void OnEnter()
	{
		Vector3 calculatedNewPosition = CalculateNewPosition();
		StartTween(calculatedNewPosition, duration, ease);
	}

	public override string GetSummary()
	{
		// The summary shows the raw position field, not the calculated target.
		return "Player to " + position.ToString() + " for " + duration;
	}
}
