/*
 * Base Fungus command that sets a player animation by the name a subclass returns from
 * GetAnimation. It then continues either at once or after waitDuration seconds through a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

public abstract class PlayAnimationPlayerBase : Command
{
    [Tooltip("Wait for x seconds after animation started playing")]
    [SerializeField] protected float waitDuration = 0;

	protected abstract string GetAnimation();

	public override void OnEnter()
	{
		PlayerController.Instance.SetAnimation(GetAnimation());

        // Zero or negative waits continue immediately. A value of 1.5 continues 1.5 seconds after
        // the animation is set.
        if (waitDuration > 0)
        {
            StartCoroutine(Waiting());
        }
        else
        {
            Continue();
        }     
	}

    IEnumerator Waiting()
    {
        
        yield return new WaitForSeconds(waitDuration);

        Continue();
    }

    public override string GetSummary()
	{
		// The wait part is appended only for positive durations, e.g. ": <name> wait : 2".
		return ": " + GetAnimation() + (waitDuration>0 ? " wait : " + waitDuration : "");
	}
}
