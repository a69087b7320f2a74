// Test helper: each test starts a new game through the example's own scene builders and frame
// loop, in a fresh persistent-data folder, and runs until the main scene's first frames are done.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest() { StartGame(); }

    /// <summary>Starts (or restarts) the game on this test's folder and waits for the main scene.</summary>
    protected void StartGame()
    {
        Host.Start(Folder);
        Assert.True(Host.RunUntil(() => CCanvas.instance != null, 20f), "main scene did not load");
        Host.Run(0.5f);
    }

    protected static CPlayerData Data { get { return CPlayerController.instance.PlayerData; } }

    public void Dispose()
    {
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
