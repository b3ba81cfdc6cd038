using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LitJson;
using RENTAREL;

/// <summary>Runs the example program as a user does: typed commands on its standard input, a fresh
/// PERSISTENT_DATA_PATH, and the printed log and screens read back.</summary>
public sealed class GameRun
{
    public static void Near(UnityEngine.Vector3 expected, UnityEngine.Vector3 actual) =>
        Xunit.Assert.True(UnityEngine.Vector3.Distance(expected, actual) < 1e-3f, $"({expected.x}, {expected.y}, {expected.z}) != ({actual.x}, {actual.y}, {actual.z})");

    public string Persistent { get; }
    public string Output { get; private set; }
    /// <summary>The folder the example program is run from (its StreamingAssets and Resources beside it).</summary>
    public string Program { get; set; } = AppContext.BaseDirectory;

    public GameRun()
    {
        Persistent = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Persistent);
    }

    /// <summary>Writes GameData.json before the run (coins, level...), as a saved game.</summary>
    public GameRun WithGameData(string json)
    {
        File.WriteAllText(Path.Combine(Persistent, "GameData.json"), json);
        return this;
    }

    public string GameData => File.ReadAllText(Path.Combine(Persistent, "GameData.json"));

    public string Run(string commands, string scene = "MainScene", params (string name, string value)[] env)
    {
        var psi = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = Program,
        };
        psi.ArgumentList.Add(Path.Combine(Program, "Example.dll"));
        if (scene != null) psi.ArgumentList.Add(scene);
        psi.Environment["PERSISTENT_DATA_PATH"] = Persistent;
        foreach (var (name, value) in env) psi.Environment[name] = value;
        using (var p = Process.Start(psi))
        {
            var stderr = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
            p.StandardInput.Close();
            Output = p.StandardOutput.ReadToEnd();
            if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(Output); }
            Output += stderr.Result;
        }
        return Output;
    }

    /// <summary>Every screen printed by `show`, in order.</summary>
    public string[] Screens => Output.Split("--- screen ---").Skip(1).Select(s => s.Split("--- end ---")[0]).ToArray();

    /// <summary>The text shown at the path ending in `path`, or null when nothing active shows it.</summary>
    public static string At(string screen, string path) =>
        screen.Split('\n').Select(l => l.TrimEnd('\r').Split(" = ", 2))
            .Where(p => p.Length == 2 && ("/" + p[0]).EndsWith("/" + path)).Select(p => p[1]).FirstOrDefault();

    public GameData Saved => JsonMapper.ToObject<GameData>(GameData);

    /// <summary>The last screen printed by `show`.</summary>
    public string LastScreen
    {
        get
        {
            int start = Output.LastIndexOf("--- screen ---", StringComparison.Ordinal);
            return start < 0 ? "" : Output.Substring(start);
        }
    }
}
