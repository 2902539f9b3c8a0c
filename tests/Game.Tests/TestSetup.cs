using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game's classes keep their state in statics (providers, caches, the engine's frame loop): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
