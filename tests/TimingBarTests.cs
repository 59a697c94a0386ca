/*
 * Builds a timing bar whose set-up block, made from an "areas;speed;reduction" string, fills the
 * safe areas and sets their drift and shrink speeds, then starts the minigame. Areas and Cursor
 * read the private safe areas and the cursor as fractions of the bar, and Confirm presses Z once
 * the cursor is inside an area or well clear of all of them. These helpers are static and take the
 * bar as an argument, so they don't depend on this class's fields.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameScenes;

// The timing bar — Confirm while the cursor is in a safe area removes it; all hit runs the success block, a miss
// or an area shrunk to nothing the fail block. The set-up commands give the areas, their drift and their shrinking.
public class TimingBarTests : GameTest
{
    MinigameTimingBar bar;
    FlowBlock setUp, success, fail;

    /// <summary>
    /// "0.2, 0.25;0.05;0" gives two areas 0.2 and 0.25 wide, moving at 0.05, with no shrinking.
    /// </summary>
    void Build(string areasSpeedReduction)
    {
        Boot();
        Frames(2);
        Scene("Ch2", () =>
        {
            bar = PlaceBar<MinigameTimingBar>();
            bar.blockSuccess = "Success";
            bar.blockFail = "Fail";
            setUp = new FlowBlock("SetUp");
            var values = areasSpeedReduction.Split(';');
            setUp.Add<MinigameTimingBarSetSafeAreas>("{\"safeAreaPercentages\":[" + values[0] + "]}").minigame = bar;
            setUp.Add<MinigameTimingBarSetBarMovingSpeed>("{\"speed\":" + values[1] + "}").minigame = bar;
            setUp.Add<MinigameTimingBarSetBarReductionSpeed>("{\"speed\":" + values[2] + "}").minigame = bar;
            // The Success and Fail blocks sit on the set-up flowchart, where the bar looks them up
            // by name.
            bar.flowchart = setUp.Flowchart;
            success = new FlowBlock("Success", setUp.Flowchart.gameObject);
            fail = new FlowBlock("Fail", setUp.Flowchart.gameObject);
        });
        setUp.Run();
        bar.StartMinigame();
        Frames(1);
    }

    /// <summary>A timing bar 200 units wide between its ends, swept linearly.</summary>
    internal static T PlaceBar<T>() where T : MinigameTimingBarBase
    {
        var bar = Place<T>("TimingBar");
        bar.mainBar = Place<Image>("MainBar", bar.transform, true);
        bar.mainBar.rectTransform.sizeDelta = new Vector2(204, 10);
        bar.speedCurve = AnimationCurve.Linear(0, 0, 1, 1);
        return bar;
    }

    /// <summary>The safe areas left, as (start, width) fractions of the bar.</summary>
    static (float start, float width)[] Areas(MinigameTimingBarBase bar) => Field<IList>(bar, "safeAreas").Cast<object>()
        .Select(a => ((float)a.GetType().GetField("start").GetValue(a), (float)a.GetType().GetField("percentage").GetValue(a))).ToArray();
    (float start, float width)[] Areas() => Areas(bar);

    /// <summary>
    /// Dividing by 200 puts the cursor on the same 0–1 scale as the areas.
    /// </summary>
    static float Cursor(MinigameTimingBarBase bar) => bar.cursor.rectTransform.anchoredPosition.x / 200f;

    static bool CursorInArea(MinigameTimingBarBase bar) => Areas(bar).Any(a => Cursor(bar) >= a.start && Cursor(bar) <= a.start + a.width);
    bool CursorInArea() => CursorInArea(bar);

    /// <summary>Presses Confirm when the cursor is inside a safe area, or well clear of all of them.</summary>
    internal static void Confirm(MinigameTimingBarBase bar, bool hit)
    {
        // A miss waits until the cursor is more than 0.05 from every area, with a limit of 3.
        Until(() => hit ? CursorInArea(bar) : Areas(bar).All(a => Cursor(bar) < a.start - 0.05f || Cursor(bar) > a.start + a.width + 0.05f), 3);
        Press(KeyCode.Z);
    }

    [Fact]
    public void ConfirmInEachSafeAreaRemovesItAndTheLastHitRunsTheSuccessBlock()
    {
        Build("0.2, 0.25;0.05;0");
        var first = Areas();
        Assert.Equal(2, first.Length);
        // Widths are sorted first, so no area order is assumed.
        Assert.Equal(new[] { 0.2f, 0.25f }, first.Select(a => a.width).OrderBy(w => w).ToArray(), new FloatEq());
        Frames(6);
        // At speed 0.05, every start has moved 0.005 after six frames, that is 0.1 s of drift.
        Assert.All(Areas().Zip(first), p => Assert.Equal(0.005f, System.Math.Abs(p.First.start - p.Second.start), 4));

        for (int left = 2; left > 0; left--)
        {
            Confirm(bar, true);
            Assert.Equal(left - 1, Areas().Length);
            Seconds(1);
        }
        Assert.Equal(1, success.Block.GetExecutionCount());
        Assert.Equal(0, fail.Block.GetExecutionCount());
        // The bar hides itself after success.
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void AMissOrAnAreaShrinkingToNothingRunsTheFailBlock()
    {
        Build("0.2;0;0");
        // A miss removes nothing, yet it runs the fail block.
        Confirm(bar, false);
        Assert.Single(Areas());
        Seconds(1);
        Assert.Equal(new[] { 0, 1 }, new[] { success.Block.GetExecutionCount(), fail.Block.GetExecutionCount() });

        // The engine and scenes are reset so the second Build starts from nothing.
        Engine.Reset();
        GameScenes.Register();
        // Shrinking at 0.5, the 0.2-wide area still exists at 0.3 s but is gone by 1.3 s, which
        // runs the fail block.
        Build("0.2;0;0.5");
        Seconds(0.3f);
        Assert.Equal(0, fail.Block.GetExecutionCount());
        Seconds(1);
        Assert.Equal(new[] { 0, 1 }, new[] { success.Block.GetExecutionCount(), fail.Block.GetExecutionCount() });
        Assert.False(bar.gameObject.activeSelf);
    }

    class FloatEq : System.Collections.Generic.IEqualityComparer<float>
    {
        /// <summary>
        /// Two floats count as equal within 1e-4. The constant hash keeps such near-equal values
        /// comparable.
        /// </summary>
        public bool Equals(float a, float b) => Mathf.Abs(a - b) < 1e-4f;
        public int GetHashCode(float f) => 0;
    }
}
