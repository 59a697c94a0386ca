/*
 * Player animation command that uses the name of the chosen AnimationStateAtma value. Playing and
 * waiting come from PlayAnimationPlayerBase.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "Play Animation Player", "Play Animation Player")]
public class PlayAnimationPlayer : PlayAnimationPlayerBase
{
	[SerializeField] protected AnimationStateAtma animState;

	protected override string GetAnimation()
	{
		return animState.ToString();
	}

}
