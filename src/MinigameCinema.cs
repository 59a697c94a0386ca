/*
 * Runs a timing game between two animated characters. Pressing interaction starts Atma's take
 * while Raya takes on its own timer, and if both are mid-take at once they touch, costing one
 * point of a flowchart HP variable. Atma reaching its eat state calls Success, while its touch
 * timer running out calls Failed, which lengthens Raya's later waits. Both controllers are ticked
 * from UpdateDefault, and Raya only while HP stays above zero.
 */
using Fungus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MinigameCinema : Minigame
{
    public enum State
    {
        Play,
        WaitingForFinished
    }

    public State state { get; private set; }

    public MinigameCinemaAtmaController atma;
    public MinigameCinemaRayaController raya;
    public float durationIncrease;
    public Flowchart flowchart;
    public string playerHPVarName;

    protected override void StartMinigameOverride()
    {
        gameObject.SetActive(true);


        state = State.Play;
        atma.Init(this);
        raya.Init(this);

        atma.ChangeState(MinigameCinemaAtmaController.State.normal);
        raya.ChangeState(MinigameCinemaRayaController.State.normal);
    }

    protected override void UpdateDefault(float deltaTime)
    {
        // HP is read once per frame, so after a touch writes HP minus one, the Raya check below
        // still uses the value read here.
        var playerHP = flowchart.GetIntegerVariable(playerHPVarName);
        if (state == State.Play)
        {
            if (InputManager.Instance.CheckIfInputInteractionWasPressed() && atma.state == MinigameCinemaAtmaController.State.normal)
            {
                atma.ChangeState(MinigameCinemaAtmaController.State.take);
            }

            if (atma.state == MinigameCinemaAtmaController.State.take || atma.state == MinigameCinemaAtmaController.State.takeIdle)
            {
                if (raya.state == MinigameCinemaRayaController.State.take || raya.state == MinigameCinemaRayaController.State.takeIdle)
                {
                    atma.ChangeState(MinigameCinemaAtmaController.State.touch);
                    raya.ChangeState(MinigameCinemaRayaController.State.touch);
                    flowchart.SetIntegerVariable(playerHPVarName, playerHP - 1);
                }
            }
        }

        atma.UpdateDefault(deltaTime);

        if (playerHP > 0)
        {
            raya.UpdateDefault(deltaTime);
        }
    }

    public void Failed()
    {
        // Each failure adds one second to every later wait in Raya's normal state, and the value
        // persists across restarts of this instance.
        durationIncrease += 1;

        flowchart.ExecuteBlock("MinigameCinemaFail");
        StopMinigame();
    }

    public void Success()
    {
        StartCoroutine(SuccessCoroutine());
    }

    IEnumerator SuccessCoroutine()
    {
        // Leaving Play keeps Raya from starting another take and ignores further presses.
        state = State.WaitingForFinished;
        flowchart.ExecuteBlock("MinigameCinemaSuccess");
        StopMinigame();

        yield return null;
    }
}
