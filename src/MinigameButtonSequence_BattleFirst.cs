/*
 * A battle variant where each round start, and each finished enemy attack animation, pauses input
 * and starts the defense timing bar.
 */
using UnityEngine;

public class MinigameButtonSequence_BattleFirst : MinigameButtonSequence_Battle
{
    public override void StartRound()
    {
        base.StartRound();
        ChangeGameState(State.pauseInput);
        minigameTimingBar.StartMinigame();
    }

    public override void EnemyAttackAnimationDone()
    {
        ChangeGameState(State.pauseInput);
        minigameTimingBar.StartMinigame();
    }
}
