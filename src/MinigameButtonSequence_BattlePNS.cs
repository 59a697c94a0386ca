/*
 * A battle variant with fixed per-round sequences, its own player animator for hit-stop, and a
 * super bar that grows one step per advanced round. The HP bars on its UI are refreshed after
 * every base damage call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MinigameButtonSequence_BattlePNS : MinigameButtonSequence_Battle
{
    [SerializeField]
    protected Animator player;

    protected float superCounterMax = 3;

    protected MinigameButtonSequenceUI_BattlePNS battleUI;

    protected float superCounter;

    protected override void StartMinigameOverride()
    {
        base.StartMinigameOverride();

        // ui must be a MinigameButtonSequenceUI_BattlePNS, because the as cast yields null
        // otherwise and every later bar update uses battleUI.
        battleUI = ui as MinigameButtonSequenceUI_BattlePNS;

        superCounter = 0;

        battleUI.UpdateSuperBar(superCounter / superCounterMax);

        battleUI.UpdateVisibilitySuperText(superCounter >= superCounterMax);

        battleUI.UpdatePlayerHP(playerHP / playerHPMax);
        battleUI.UpdateEnemyHP(enemyHP / enemyHPMax);
    }


    public override void GenerateNextSequences()
    {
        List<MinigameButtonSequenceInputData> seq = null;
        // Rounds 0 to 3 have hard-coded sequences; any other round leaves seq null when it is
        // passed to the base overload.
        switch (round)
        {
            case 0:
                seq = new List<MinigameButtonSequenceInputData>() { inputDown, inputRight, inputConfirm };
                break;
            case 1:
                seq = new List<MinigameButtonSequenceInputData>() { inputDown, inputLeft, inputConfirm };
                break;
            case 2:
                seq = new List<MinigameButtonSequenceInputData>() { inputRight, inputDown, inputRight, inputConfirm };
                break;
            case 3:
                seq = new List<MinigameButtonSequenceInputData>() { inputConfirm, inputConfirm, inputRight, inputConfirm, inputConfirm }; 
                break;
        }

        GenerateNextSequences(seq);
    }

    public override void StartRound()
    {
        base.StartRound();

        battleUI.UpdateSuperBar(superCounter / superCounterMax);
        battleUI.UpdateVisibilitySuperText(superCounter >= superCounterMax);
    }

    public override void AdvanceRound()
    {
        // The counter rises before the base call so the StartRound inside it shows the new value;
        // after the third advance, 3/3 fills the bar and shows the super text.
        superCounter++;
        base.AdvanceRound();
    }

    public override void DamageEnemy(float damage)
    {
        base.DamageEnemy(damage);
        battleUI.UpdateEnemyHP(enemyHP / enemyHPMax);
    }
    public override void DamagePlayer(float damage)
    {
        base.DamagePlayer(damage);
        battleUI.UpdatePlayerHP(playerHP / playerHPMax);
    }

    /// <summary>
    /// Freezes the serialized player animator rather than the player controller's.
    /// </summary>
    protected override IEnumerator HitStopCoroutine(float duration)
    {
        player.speed = 0f;
        enemy.speed = 0f;
        yield return new WaitForSeconds(duration);
        player.speed = 1f;
        enemy.speed = 1f;
    }
}
