/*
 * Builds battles by hand in the Arcade scene: flowchart blocks named for each battle stage, round
 * and player-HP variables, a grayscale overlay, a timing bar, an enemy animator and a player
 * relay. Build then starts the minigame. Each test drives rounds through the timing bar or the
 * button prompts and calls the enemy and player attack hooks. It reads each block's execution
 * count to see which stage the battle chose. Damage calls are checked against the HP bars and the
 * HP variable. Later tests cover the first-defence and PNS variants, the arcade difficulty caps
 * and the random enemy picker.
 */
using System.Collections.Generic;
using Fungus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScenes;

// The battles — attack sequences and timing-bar defence run the configured attack and defence blocks, the
// damage they lead to changes both HP bars; the first-defence and PNS variants; PickRandomEnemyCommand.
public class BattleTests : SequenceTest
{
    /// <summary>
    /// Stage names; each becomes a flowchart block and is given to the battle as the block name for
    /// that stage.
    /// </summary>
    static readonly string[] blocks = { "EnemyAttack", "PlayerAttack", "PlayerAttackDoDamage", "PlayerDefense", "EnemyAttackDoDamage", "EnemyDefense" };
    readonly Dictionary<string, FlowBlock> block = new Dictionary<string, FlowBlock>();
    MinigameTimingBarBattle bar;
    Animator enemy;
    MinigameButtonSequence_Battle_Player playerRelay;
    IntegerVariable round;
    FloatVariable playerHP;

    /// <summary>
    /// How many times a stage's block has run, the tests' way of seeing which stage the battle went
    /// to.
    /// </summary>
    int Runs(string name) => block[name].Block.GetExecutionCount();

    /// <summary>
    /// Boots the game, so every test calls it first; arcade sets arcadeMode, and ui, when given, is
    /// the sequence UI type placed with the battle.
    /// </summary>
    T Build<T>(bool arcade = false, System.Type ui = null) where T : MinigameButtonSequence_Battle
    {
        Boot();
        Frames(2);
        T battle = null;
        Scene("Arcade", () =>
        {
            battle = PlaceSequence<T>("Battle", ui);
            GameObject flow = null;
            // Each FlowBlock after the first goes on the previous one's game object, so all six
            // blocks and the two variables share one flowchart.
            foreach (var name in blocks) flow = (block[name] = new FlowBlock(name, flow)).Flowchart.gameObject;
            (round = flow.AddComponent<IntegerVariable>()).Key = "round";
            (playerHP = flow.AddComponent<FloatVariable>()).Key = "playerHP";
            battle.flowchart = block["EnemyAttack"].Flowchart;
            foreach (var name in blocks) battle.Set("flowchart" + name + "Block", name);
            battle.Set("flowchartRoundVariable", "round").Set("flowchartPlayerHPVariable", "playerHP").Set("arcadeMode", arcade);
            var overlay = Place<Image>("Grayscale", Place<Canvas>("Overlay").transform, true);
            overlay.material = new Material((Shader)null);
            battle.grayscaleOverlay = overlay.gameObject.AddComponent<GrayscaleTransparentController>();
            bar = TimingBarTests.PlaceBar<MinigameTimingBarBattle>();
            // One safe area of 0.3, the value the difficulty test later narrows.
            bar.safeAreaPercentages = new[] { 0.3f };
            bar.minigameBattle = battle;
            battle.Set("minigameTimingBar", bar);
            enemy = Place<Animator>("Enemy");
            enemy.gameObject.AddComponent<MinigameButtonSequence_Battle_Enemy>();
            battle.Set("enemy", enemy);
            playerRelay = Place<MinigameButtonSequence_Battle_Player>("AtmaBattle");
        });
        battle.StartMinigame();
        Frames(1);
        return battle;
    }

    [Fact]
    public void ADefendedRoundAndAFullAttackRunTheDefenceAndDamageBlocksAndEmptyTheEnemyBar()
    {
        var battle = Build<MinigameButtonSequence_Battle>(arcade: true);
        // Player HP starts at 100.
        Assert.Equal(100f, playerHP.Value);
        battle.AdvanceRound();
        Frames(1);
        Assert.Equal(1, round.Value);
        Assert.True(bar.gameObject.activeSelf);

        // A timing-bar hit: after a second the enemy attack block has run, and the enemy's attack
        // then leads to the player's defence block rather than to damage.
        TimingBarTests.Confirm(bar, true);
        Seconds(1);
        Assert.Equal(1, Runs("EnemyAttack"));
        enemy.GetComponent<MinigameButtonSequence_Battle_Enemy>().DoAttack();
        Assert.Equal(new[] { 1, 0 }, new[] { Runs("PlayerDefense"), Runs("EnemyAttackDoDamage") });

        battle.EnemyAttackAnimationDone();
        // Entering every prompt completes the sequence, so the player's attack leads to the
        // attack-damage block rather than the enemy's defence.
        foreach (var prompt in Prompts(battle)) Enter(prompt);
        Assert.Equal(1, Runs("PlayerAttack"));
        playerRelay.DoAttack();
        Assert.Equal(new[] { 1, 0 }, new[] { Runs("PlayerAttackDoDamage"), Runs("EnemyDefense") });
        // 100 damage empties the enemy bar and sets the enemy's isCritical flag.
        battle.DamageEnemy(100);
        Assert.Equal(0f, Field<Image>(battle, "enemyHpBar").fillAmount);
        Assert.True(enemy.GetBool("isCritical"));
    }

    [Fact]
    public void AMissedDefenceAndASlowAttackHurtThePlayerWhoseHpStaysAcrossArcadeFights()
    {
        var battle = Build<MinigameButtonSequence_Battle>(arcade: true);
        battle.AdvanceRound();
        Frames(1);
        // A timing-bar miss makes the enemy's attack lead to damage instead of defence.
        TimingBarTests.Confirm(bar, false);
        Seconds(1);
        Assert.Equal(1, Runs("EnemyAttack"));
        enemy.GetComponent<MinigameButtonSequence_Battle_Enemy>().DoAttack();
        Assert.Equal(new[] { 0, 1 }, new[] { Runs("PlayerDefense"), Runs("EnemyAttackDoDamage") });
        // 100 damage takes HP to 0, empties the bar, sets the damage border's alpha to 0.7 and
        // sets the player's isCritical flag.
        battle.DamagePlayer(100);
        Assert.Equal(0f, playerHP.Value);
        Assert.Equal(0f, Field<Image>(battle, "playerHPBar").fillAmount);
        Assert.Equal(0.7f, battle.damageBorder.canvasAlpha, 3);
        Assert.True(com.alvaren.asftu.PlayerController.Instance.Anim.GetBool("isCritical"));

        battle.EnemyAttackAnimationDone();
        // With no prompt entered for 4.1 s the player attack still runs, but its hit goes to the
        // enemy defence block.
        Seconds(4.1f);
        Assert.Equal(1, Runs("PlayerAttack"));
        playerRelay.DoAttack();
        Assert.Equal(new[] { 0, 1 }, new[] { Runs("PlayerAttackDoDamage"), Runs("EnemyDefense") });

        // While the arcade run counts as started, a new fight keeps HP at 0; once that flag is
        // cleared, the next start refills HP to 100.
        battle.StartMinigame();
        Assert.Equal(0f, playerHP.Value);
        battle.SetArcadeStarted(false);
        battle.StartMinigame();
        Assert.Equal(100f, playerHP.Value);
    }

    [Fact]
    public void TheFirstDefenceVariantOpensEachRoundAndEachEnemyAttackWithTheTimingBar()
    {
        var battle = Build<MinigameButtonSequence_BattleFirst>();
        // One Up input in the sequence; pressing Up while the timing bar is shown must not advance
        // it.
        battle.Set("inputCollections", new[] { new MinigameButtonSequenceInputData(InputKeyType.Up) });
        battle.StartRound();
        Frames(1);
        Assert.True(bar.gameObject.activeSelf);
        Press(KeyCode.UpArrow);
        Assert.Equal(0, Field<int>(battle, "currentSequenceIndex"));

        TimingBarTests.Confirm(bar, true);
        Seconds(1);
        Assert.False(bar.gameObject.activeSelf);
        // After the enemy's attack the bar opens again, as it did at the start of the round.
        battle.EnemyAttackAnimationDone();
        Frames(1);
        Assert.True(bar.gameObject.activeSelf);
    }

    [Fact]
    public void ThePnsBattleAsksForItsScriptedSequencesFillsTheSuperMeterAndShowsBothHpBars()
    {
        var battle = Build<MinigameButtonSequence_BattlePNS>(ui: typeof(MinigameButtonSequenceUI_BattlePNS));
        var ui = (MinigameButtonSequenceUI_BattlePNS)battle.ui;
        battle.StartRound();
        Frames(1);
        // The PNS battle's first round asks for Down, Right, Interact, and its second round for
        // Down, Left, Interact.
        Assert.Equal(new[] { "Down", "Right", "Interact" }, Prompts(battle).ConvertAll(p => p.Data.keyList[0].ToString()));
        foreach (var prompt in Prompts(battle)) Enter(prompt);
        Assert.Equal(1, Runs("PlayerAttack"));
        playerRelay.DoAttack();
        Assert.Equal(1, Runs("PlayerAttackDoDamage"));
        battle.DamageEnemy(50);
        battle.DamagePlayer(25);

        battle.AdvanceRound();
        Seconds(0.5f);
        Assert.Equal(new[] { "Down", "Left", "Interact" }, Prompts(battle).ConvertAll(p => p.Data.keyList[0].ToString()));
        // One completed sequence fills a third of the super meter; 50 and 25 damage leave the
        // enemy bar at 0.5 and the player's at 0.75.
        Assert.Equal(1f / 3, ui.superBar.fillAmount, 3);
        Assert.Equal(0.5f, ui.enemyHpBar.fillAmount, 3);
        Assert.Equal(0.75f, ui.playerHpBar.fillAmount, 3);
    }

    [Fact]
    public void ArcadeDifficultyLengthensTheSequenceShortensTheTimerAndNarrowsTheDefenceUpToTheirLimits()
    {
        var battle = Build<MinigameButtonSequence_Battle>(arcade: true);
        // Twenty raises go past every limit, so the checks see the caps: 8 prompts, a 2 s input
        // timer and a 0.062 safe area.
        for (int i = 0; i < 20; i++)
        {
            battle.AddSequenceDifficulty();
            battle.DecreaseMaxTimer();
            bar.AddDifficulty();
        }
        battle.StartRound();
        Frames(1);
        Assert.Equal(8, Prompts(battle).Count);
        Assert.Equal(2f, Field<float>(battle, "timerInputMax"));
        Assert.Equal(0.062f, bar.safeAreaPercentages[0]);
    }

    /// <summary>
    /// Places an enemy animator carrying the given id, for the picker to choose from.
    /// </summary>
    static EnemyID Enemy(string name, int id) => Place<Animator>(name).gameObject.AddComponent<EnemyID>().Set("id", id);

    [Fact]
    public void PickRandomEnemyChoosesAnActiveEnemyAndFightsIt()
    {
        var battle = Build<MinigameButtonSequence_Battle>();
        FlowBlock pick = null;
        EnemyID[] enemies = null;
        IntegerVariable chosen = null;
        Scene("Arcade2", () =>
        {
            enemies = new[] { Enemy("Knight", 1), Enemy("Witch", 2) };
            pick = new FlowBlock("Pick");
            (chosen = pick.Flowchart.gameObject.AddComponent<IntegerVariable>()).Key = "enemy";
            // The picker writes the chosen enemy's id to the enemy variable and hands that enemy's
            // animator to the battle.
            pick.Add<PickRandomEnemyCommand>().Set("battleScript", battle).Set("enemies", new List<EnemyID>(enemies))
                .Set("selectedEnemyID", new IntegerData { integerRef = chosen });
        });
        // With the knight inactive the witch is the only candidate, so the pick must be id 2.
        enemies[0].gameObject.SetActive(false);
        pick.Run();
        Assert.Equal(2, chosen.Value);
        Assert.Same(enemies[1].GetComponent<Animator>(), Field<Animator>(battle, "enemy"));

        enemies[1].gameObject.SetActive(false);
        pick.Run(); // no enemy is left to pick: the block goes on
        // Finding no active enemy raises no exception in the engine.
        Assert.Empty(Engine.Exceptions);
    }
}
