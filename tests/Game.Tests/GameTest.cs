using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh stand-in, a seeded Random and a save folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        StandIn.Reset();
        UnityEngine.Random.InitState(1);
        Application.persistentDataPath = saveFolder;
    }

    public virtual void Dispose()
    {
        StandIn.Reset();
        if (Directory.Exists(saveFolder))
            Directory.Delete(saveFolder, true);
    }
}
