using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;
using Xunit.Abstractions;

// The game's classes keep their state in statics (providers, caches, the engine's frame loop): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("InProcessGameLast", "Game.Tests")]

/// <summary>
/// A game run inside the test process leaves the game's once-a-process subscriptions behind (InfoManager,
/// DuelManager), so the tests that run one go after all others.
/// </summary>
public class InProcessGameLast : ITestCollectionOrderer
{
    public const string Name = "in-process game";

    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) =>
        collections.OrderBy(c => c.DisplayName == Name ? 1 : 0).ToList();
}

static class TestSetup
{
    // PlayerPrefs live in a fresh folder, read once on first use.
    [ModuleInitializer]
    internal static void Init()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
        System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
    }
}
