/*
 * Fungus command that switches the player's animation set to Atma or Raya and continues. The
 * editor summary is the chosen enum name.
 */
using UnityEngine;
using Fungus;


[CommandInfo("Space MC Control", "SetAnimationController", "SetAnimationController")]
public class SetAnimationController : Command
{
	#region public member variables

	public enum AnimationController { Atma, Raya };

	[SerializeField]
	protected AnimationController animationController;

	#endregion

    public override void OnEnter()
    {
		// Any value other than Atma takes the Raya branch, so a newly added enum member would also
		// select Raya.
		if (animationController == AnimationController.Atma)
		{
			com.alvaren.asftu.PlayerController.Instance.SetAnimationToAtma();
		}
		else
		{
			com.alvaren.asftu.PlayerController.Instance.SetAnimationToRaya();
		}

        Continue();
    }

    public override string GetSummary()
    {
		return animationController.ToString();
	}
}
