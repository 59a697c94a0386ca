/*
 * Fungus command that sets a player animation from a typed name. It then continues at once or
 * after waitDuration seconds, following the same flow as PlayAnimationPlayerBase but without an
 * enum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using com.alvaren.asftu;

[CommandInfo("Space MC Control", "Play Animation Player String", "Play Animation Player String")]
public class PlayAnimationPlayerString : Command
{
    [SerializeField] protected string animation;
    [Tooltip("Wait for x seconds after animation started playing")]
    [SerializeField] protected float waitDuration;

    public override void OnEnter()
    {
        PlayerController.Instance.SetAnimation(animation);

        // Non-positive durations, including the default 0, continue immediately. Otherwise the
        // coroutine waits and then continues.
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
        // Unlike PlayAnimationPlayerBase, this summary leaves out the wait time.
        return ": " + animation;
    }
}
