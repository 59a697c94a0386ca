/*
 * Checks every half second and waits until the look-behind patroller's CheckIfStillSearching
 * returns true, then switches it to walking, and only then continues the block.
 */
using Fungus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CommandInfo("Minigame", "Patroller Walk", "Set stealth patroller state to walk")]
public class StealthPatrollerWalk : Command
{
    [SerializeField] private MinigameStealthPatroller_LookBehind script = null;
    public override void OnEnter()
    {
        // Continue is not called here, so the block waits for the coroutine.
        StartCoroutine(CheckStateBeforeChangingToWalk());
    }

    public IEnumerator CheckStateBeforeChangingToWalk()
    {
        while (!script.CheckIfStillSearching())
        {
            yield return new WaitForSeconds(0.5f);
        }

        script.ChangeStateToWalk();

        Continue();
    }
}
