/*
 * Player animation command that uses the name of the chosen AnimationStateRayaAdult value. Playing
 * and waiting come from PlayAnimationPlayerBase.
 */
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "Play Animation Player Raya", "Play Animation Player Raya")]
public class PlayAnimationPlayerRaya : PlayAnimationPlayerBase
{
	[SerializeField] protected AnimationStateRayaAdult animState;

	protected override string GetAnimation()
	{
		return animState.ToString();
	}

}
