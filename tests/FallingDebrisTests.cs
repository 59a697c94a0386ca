/*
 * Builds a falling-debris minigame in a scene and steps time, counting how often each flowchart
 * block runs. Build creates Atma's trigger collider, inactive debris and thorn prefabs, and
 * pattern, hit and win blocks on one flowchart. It stores them in fields the tests share, and runs
 * each test's setUp callback last so the test can add pattern commands or override values. The
 * random variant also gets six spawn spots at x 0 to 5 and an 8-wide Atma collider. The tests then
 * assert on block execution counts and on how many debris controllers are live.
 */
using System.Linq;
using com.alvaren.asftu;
using UnityEngine;
using Xunit;
using static GameScenes;

// Falling debris — a flowchart pattern spawns falling objects, thorns and the giant hand; what hits Atma (or
// Marin) runs the fail block, and the limited-debris variant runs its win block once its pieces have all fallen.
public class FallingDebrisTests : GameTest
{
    /// <summary>
    /// Only copies spawned from these take part, because Build deactivates both prefabs.
    /// </summary>
    GameObject debris, thorn;
    /// <summary>
    /// The fail and win blocks are looked up by name, so these must keep the names Build gives
    /// them.
    /// </summary>
    FlowBlock pattern, atmaHit, marinHit, win;

    /// <summary>A minigame over the ground at y 0, Atma's collider following the player, prefabs kept inactive in the scene.</summary>
    T Build<T>(System.Action<T> setUp = null) where T : MinigameFallingDebris
    {
        Boot();
        Frames(2);
        // The player starts at x 20, away from every spawn spot at x 0 to 5, so nothing hits Atma
        // until a test moves the player.
        PlayerController.Instance.transform.position = new Vector3(20, 0, 0);
        T game = null;
        // The builder runs while the scene loads, so game and the shared fields are only set once
        // Scene returns.
        Scene("Ch4", () =>
        {
            game = Place<T>("FallingDebris");
            game.Set("ground", new GameObject("Ground").transform);
            game.atmaCollider = Place<BoxCollider2D>("AtmaCollider", game.transform);
            game.atmaCollider.isTrigger = true;
            debris = new GameObject("Debris", typeof(Rigidbody2D), typeof(BoxCollider2D));
            // The controller's animator is the Animator on the same debris object.
            debris.AddComponent<MinigameFallingDebris_DebrisController>().animator = debris.AddComponent<Animator>();
            thorn = new GameObject("Thorn", typeof(Rigidbody2D), typeof(Animator));
            var thornController = thorn.AddComponent<MinigameFallingDebris_ObstacleThornController>();
            thornController.collider = thorn.AddComponent<BoxCollider2D>();
            // These timings drive the thorn test: 0.5 s of anticipation and then 0.5 s out, so
            // there is no hit at 0.4 s but one by 0.7 s.
            thornController.anticipationDuration = 0.5f;
            thornController.stayDuration = 0.5f;
            debris.SetActive(false);
            thorn.SetActive(false);
            pattern = new FlowBlock("Pattern");
            var flow = pattern.Flowchart.gameObject;
            // Both hit blocks share the pattern's flowchart object, the same flowchart that is
            // assigned to game.flowchart.
            atmaHit = new FlowBlock("AtmaHit", flow);
            marinHit = new FlowBlock("MarinHit", flow);
            (win = new FlowBlock("Win", flow)).Add<StopMinigame>().Set("minigame", game);
            game.flowchart = pattern.Flowchart;
            // Only the name is stored, so it must match the AtmaHit block exactly.
            game.minigameFailAtmaBlock = "AtmaHit";
            if (game is MinigameFallingDebrisRandom random)
            {
                random.debrisPrefabs = new[] { debris.GetComponent<MinigameFallingDebris_DebrisController>() };
                random.debrisSpawnPositions = Enumerable.Range(0, 6).Select(i => Place<MinigameFallingDebris_DebrisSpawnPosition>("Spawn" + i)).ToArray();
                // Each spot's x is the digit at index 5 of its name, so Spawn0 to Spawn5 sit at x
                // 0 to 5, all at y 5.
                foreach (var position in random.debrisSpawnPositions) position.transform.position = new Vector3(position.name[5] - '0', 5, 0);
                random.debrisContainer = new GameObject("Debris").transform;
                random.endPosY = 0;
                random.speedDebris = 10;
                ((BoxCollider2D)game.atmaCollider).size = new Vector2(8, 1);
            }
            // This runs last, so a callback can replace any value set above.
            setUp?.Invoke(game);
        });
        return game;
    }

    static Transform At(float x, float y) => new GameObject("Spot").transform.With(t => t.position = new Vector3(x, y, 0));

    static int Runs(FlowBlock block) => block.Block.GetExecutionCount();

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so the deactivated prefab is not counted.
    /// </summary>
    static int Falling() => Object.FindObjectsOfType<MinigameFallingDebris_DebrisController>().Length;

    [Fact]
    public void APatternsFallingObjectHittingAtmaRunsTheFailBlockWhileOneBesideHerBreaks()
    {
        var game = Build<MinigameFallingDebris>(g =>
        {
            pattern.Add<StartMinigameFallingDebrisWithPatternFromThisBlock>().minigame = g;
            pattern.Add<SpawnFallingObject>("{\"speed\":10}").With(c => { c.fallingObjectPrefabs = new[] { debris }; c.startPosition = At(0, 5); });
            pattern.Add<SpawnFallingObject>("{\"speed\":10}").With(c => { c.fallingObjectPrefabs = new[] { debris }; c.startPosition = At(5, 5); });
        });
        // The player moves to the origin, and the default 1-by-1 collider follows it. It then lies
        // under the piece at x 0 but not under the one at x 5.
        PlayerController.Instance.transform.position = Vector3.zero;
        pattern.Run();
        Assert.True(game.enabled);
        Assert.Contains(pattern.Block, game.patternBlocks);
        Assert.Equal(2, Falling());
        // Each shadow starts small at the landing spot and grows as its debris falls.
        Assert.Equal(new[] { 0.5f, 0.5f }, Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.name == "DebrisShadow").Select(s => System.MathF.Round(s.transform.localScale.x, 2)));

        // After a second both pieces have landed: only the one over Atma runs the fail block, and
        // every piece and shadow is gone.
        Seconds(1);
        Assert.Equal(1, Runs(atmaHit));
        Assert.Equal(0, Falling());
        Assert.Empty(Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.name == "DebrisShadow"));
    }

    [Fact]
    public void AThornHurtsOnlyOnceItIsOutAndTheGiantHandRisesFromItsCrack()
    {
        MinigameGiantAtmaAvoider_Hand hand = null;
        var game = Build<MinigameFallingDebris>(g =>
        {
            pattern.Add<StartMinigameFallingDebrisWithPatternFromThisBlock>().minigame = g;
            pattern.Add<SpawnThorn>().With(c => { c.thornPrefab = thorn; c.startPosition = At(0, 3); });
            hand = Place<MinigameGiantAtmaAvoider_Hand>("GiantHand");
            pattern.Add<SpawnGiantAtmaHand>().hand = hand;
        });
        pattern.Run();
        var spawned = Object.FindObjectsOfType<MinigameFallingDebris_ObstacleThornController>().Single();
        // The thorn appears on the ground at y 0, not at its start height of 3.
        Assert.Equal(Vector3.zero, spawned.transform.position);
        Assert.True(hand.crack.activeSelf);
        Assert.False(hand.hand.activeSelf);

        PlayerController.Instance.transform.position = Vector3.zero;
        Seconds(0.4f);
        Assert.Equal(0, Runs(atmaHit));
        Assert.True(hand.hand.activeSelf);
        Seconds(0.3f);
        Assert.Equal(1, Runs(atmaHit));
        // Two seconds later the crack and hand are hidden again, and the hit has not stopped the
        // minigame.
        Seconds(2);
        Assert.False(hand.crack.activeSelf);
        Assert.False(hand.hand.activeSelf);
        Assert.True(game.enabled);
    }

    [Fact]
    public void RandomDebrisFallsFromFreeSpotsUntilAPieceHitsAtma()
    {
        var game = Build<MinigameFallingDebrisRandom>();
        game.StartMinigame();
        Seconds(3);
        Assert.Equal(0, Runs(atmaHit));
        // The total must be exactly six, with each spot either free or under a piece that is still
        // falling.
        Assert.InRange(Field<System.Collections.IList>(game, "availableSpawnPositions").Count + Falling(), 6, 6);

        // At x 2.5 the 8-wide collider spans x -1.5 to 6.5, covering every spawn spot.
        PlayerController.Instance.transform.position = new Vector3(2.5f, 0, 0);
        Seconds(1.5f);
        // More than one piece may land on Atma, so the test only checks for at least one hit.
        Assert.True(Runs(atmaHit) >= 1);
    }

    [Fact]
    public void TheLimitedDebrisRunsItsWinBlockOnceItsPiecesHaveFallenAndAHitRunsTheFailBlock()
    {
        var game = Build<MinigameFallingDebris_LimitedDebris>(g =>
            g.Set("maxDebrisCounter", 3).Set("timerMin", 0.3f).Set("timerMax", 0.4f).Set("WinBlockName", "Win"));
        game.StartMinigame();
        // With three pieces spawned 0.3 to 0.4 s apart, the win block has not run at 0.8 s but has
        // run by 2.3 s.
        Seconds(0.8f);
        Assert.Equal(0, Runs(win));
        Seconds(1.5f);
        Assert.Equal(1, Runs(win));
        Assert.False(game.atmaCollider.enabled);
        Assert.False(game.gameObject.activeSelf);

        // A second round reuses the same game; the win count stays at 1 while a piece hits Atma.
        game.StartMinigame();
        PlayerController.Instance.transform.position = new Vector3(2.5f, 0, 0);
        Seconds(1);
        Assert.True(Runs(atmaHit) >= 1);
        Assert.Equal(1, Runs(win));
    }

    [Fact]
    public void InTheAtmaMarinVariantAPieceHittingMarinRunsHerFailBlock()
    {
        var game = Build<MinigameFallingDebris_AtmaMarin>(g =>
        {
            g.minigameFailMarinBlock = "MarinHit";
            g.marinColllider = Place<BoxCollider2D>("MarinCollider", g.transform);
            ((BoxCollider2D)g.marinColllider).size = new Vector2(8, 1);
            g.marinColllider.isTrigger = true;
            // Marin's collider at x 2.5 covers every spot, while Atma's follows the player at x
            // 20. Only Marin's fail block should run.
            g.marinColllider.transform.position = new Vector3(2.5f, 0, 0);
        });
        game.StartMinigame();
        Seconds(1.5f);
        Assert.True(Runs(marinHit) >= 1);
        Assert.Equal(0, Runs(atmaHit));
    }
}

static class FallingDebrisTestExtensions
{
    /// <summary>
    /// Applies the change and returns the same value, so set-up can be chained inside an
    /// expression.
    /// </summary>
    public static T With<T>(this T value, System.Action<T> change) { change(value); return value; }
}
