using System.Linq;
using Fungus;
using UnityEngine;
using Xunit;

// After its wait the scene's random event manager runs one of its flowchart's blocks, each once before any repeats.
public class RandomEventTests : GameTest
{
    [Fact]
    public void AfterTheWaitARandomUnusedBlockRunsAndEachEventReArmsTheNext()
    {
        Flowchart story = null;
        Block[] events = null;
        Scene("Park", () =>
        {
            var eventsChart = new GameObject("RandomEvents").AddComponent<Flowchart>();
            var rearm = new[] { "Bird", "Wind", "Dog" }.Select(n => Command<SetReadyToCallNextRandomEvent>(eventsChart)).ToArray();
            // Each event re-arms the manager with the manager's own wait, 2 to 2 s.
            events = rearm.Select((c, i) => Block(eventsChart, new[] { "Bird", "Wind", "Dog" }[i], c)).ToArray();
            var manager = eventsChart.gameObject.AddComponent<SceneRandomEventManager>();
            foreach (var c in rearm) c.randomEventManager = manager;
            manager.Set("minWaitTimer", 2f).Set("maxWaitTimer", 2f);
            story = new GameObject("Story").AddComponent<Flowchart>();
            var arm = Command<SetReadyToCallNextRandomEvent>(story, "{\"overrideWaitTimer\":true,\"minWaitTimer\":1,\"maxWaitTimer\":1}");
            arm.randomEventManager = manager;
            Block(story, "Arm", arm);
        });
        int Runs() => events.Sum(e => e.GetExecutionCount());

        Seconds(3);
        Assert.Equal(0, Runs()); // not armed yet: idle
        story.ExecuteBlock("Arm");
        Seconds(0.95f);
        Assert.Equal(0, Runs());
        Seconds(0.1f);
        Assert.Equal(1, Runs());
        Seconds(1.8f);
        Assert.Equal(1, Runs());
        Seconds(0.4f);
        Assert.Equal(2, Runs());
        Seconds(2f);
        Assert.All(events, e => Assert.Equal(1, e.GetExecutionCount()));
        Seconds(2f);
        Assert.Equal(4, Runs());
    }
}
