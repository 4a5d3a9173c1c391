using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Starts the game as its start command does, in its own process with its own config folder, and
/// feeds it console commands; gives back what it printed.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string ConfigHome = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public string SavesFolder => Path.Combine(ConfigHome, "GameStudio", "CityBuilder", "Saves");

    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", "exec " + Path.Combine(AppContext.BaseDirectory, "Game.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["XDG_CONFIG_HOME"] = ConfigHome;
        using var process = Process.Start(start);
        var error = process.StandardError.ReadToEndAsync();
        foreach (var command in commands) process.StandardInput.WriteLine(command);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        if (!process.WaitForExit(120000)) { process.Kill(); throw new TimeoutException(string.Join("\n", commands)); }
        Log = error.Result;
        return output;
    }

    /// <summary>What the last run logged (Debug.Log goes to standard error).</summary>
    public string Log { get; private set; }

    public void Dispose()
    {
        if (Directory.Exists(ConfigHome)) Directory.Delete(ConfigHome, true);
    }
}
