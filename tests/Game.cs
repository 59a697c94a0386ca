// Shared set-up for the job tests: a fresh engine, a temporary persistentDataPath, and a scene built by the test.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
    }

    /// <summary>Loads a scene holding what the builder creates; placeholders fill what it leaves empty.</summary>
    protected static void Scene(string name, Action builder)
    {
        Engine.RegisterScene(name, builder);
        Engine.LoadSceneNow(name);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(1f / 60f);
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        Directory.Delete(DataPath, true);
    }
}
