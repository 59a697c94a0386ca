using Fungus;
using UnityEngine;
using Xunit;

// Game speed is the main multiplier times the secondary one a flowchart sets.
public class GameSpeedTests : GameTest
{
    [Fact]
    public void TimeScaleIsTheProductOfTheMainAndTheSecondaryMultiplier()
    {
        Flowchart flowchart = null;
        Scene("Room", () =>
        {
            flowchart = new GameObject("Flowchart").AddComponent<Flowchart>();
            Block(flowchart, "SlowMotion", Command<SetSecondaryTimeScaleMultiplier>(flowchart, "{\"timeScaleMultiplier\":0.5}"));
            Block(flowchart, "Freeze", Command<SetSecondaryTimeScaleMultiplier>(flowchart, "{\"timeScaleMultiplier\":0}"));
        });

        flowchart.ExecuteBlock("SlowMotion");
        Assert.Equal(0.5f, Time.timeScale);
        TimeManager.Instance.SetMainTimeScaleMultiplier(0.5f);
        Assert.Equal(0.25f, Time.timeScale);
        float before = Time.time;
        Frames(60);
        Assert.Equal(0.25f, Time.time - before, 3);

        // A zero secondary multiplier freezes the game whatever the main one; setting the main one back does not undo it.
        flowchart.ExecuteBlock("Freeze");
        TimeManager.Instance.SetMainTimeScaleMultiplier(1f);
        Assert.Equal(0f, Time.timeScale);
        TimeManager.Instance.Reset();
        Assert.Equal(1f, Time.timeScale);
    }
}
