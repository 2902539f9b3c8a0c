using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// Tests that run the stand-in server share its fixed ports, so they run one after another.
/// </summary>
[CollectionDefinition("server", DisableParallelization = true)]
public class ServerCollection { }

/// <summary>
/// Runs the stand-in server and the game as their own processes, as README's commands do, with a
/// command script on the game's standard input.
/// </summary>
public static class GameRun
{
    private static Process _server;
    private static readonly StringBuilder _serverLog = new StringBuilder();

    static GameRun()
    {
        AppDomain.CurrentDomain.ProcessExit += (s, e) => StopServer();
    }

    public static string ServerLog
    {
        get { lock (_serverLog) return _serverLog.ToString(); }
    }

    /// <summary>
    /// (Re)starts the server with a fresh state and waits until it listens.
    /// </summary>
    public static void StartServer(params string[] args)
    {
        StopServer();
        lock (_serverLog) _serverLog.Clear();
        ManualResetEventSlim ready = new ManualResetEventSlim();
        _server = Start("GameServer.dll", string.Join(" ", args), null, line =>
        {
            lock (_serverLog) _serverLog.AppendLine(line);
            if (line.Contains("ready")) ready.Set();
        });
        Assert.True(ready.Wait(TimeSpan.FromSeconds(30)), "the stand-in server did not start");
    }

    public static void StopServer()
    {
        if (_server != null && !_server.HasExited)
        {
            _server.Kill(true);
            _server.WaitForExit();
        }
        _server = null;
    }

    public static string NewDataPath()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// Runs the game with the script's commands (one a line; `quit` is added) and returns what it
    /// printed.
    /// </summary>
    public static string Play(string dataPath, string script, string scene = null)
    {
        StringBuilder output = new StringBuilder();
        Process game = Start("Game.dll", scene ?? "", dataPath, line => { lock (output) output.AppendLine(line); });
        game.StandardInput.Write(script.Replace("; ", "\n") + "\nquit\n");
        game.StandardInput.Close();
        if (!game.WaitForExit(180000))
        {
            game.Kill(true);
        }
        game.WaitForExit();
        lock (output)
        {
            // Kept beside the saved data, for reading a failed run.
            File.AppendAllText(Path.Combine(dataPath, "output.txt"), output.ToString());
            return output.ToString();
        }
    }

    /// <summary>
    /// A first start that skips the tutorial to its end: the player is registered, and the game
    /// starts again and logs in. Returns the data folder holding the new account.
    /// </summary>
    public static string Registered()
    {
        return Registered("", out _);
    }

    /// <summary>
    /// The same, going on with the script's commands in that run, after the game's restart in its
    /// process (as every new player arrives); output is what it printed.
    /// </summary>
    public static string Registered(string script, out string output)
    {
        string dataPath = NewDataPath();
        output = Play(dataPath, "wait 5; call TutorialManager.OnRegister; wait 5" + (script == "" ? "" : "; " + script));
        Assert.Contains("Gamestate changed to: LOGIN", output);
        return dataPath;
    }

    private static Process Start(string dll, string args, string dataPath, Action<string> onLine)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        if (dataPath != null)
        {
            info.Environment["GAME_DATA_PATH"] = dataPath;
        }
        Process process = new Process { StartInfo = info };
        process.OutputDataReceived += (s, e) => { if (e.Data != null) onLine(e.Data); };
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) onLine(e.Data); };
        process.Start();
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        return process;
    }
}
