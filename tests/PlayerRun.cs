using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the Player, as a user starts the game, in a child process with its own save folder: feeds
/// it typed lines and gives back what it printed. Runs on the same folder continue the same save.
/// </summary>
public sealed class PlayerRun
{
    public string SaveFolder { get; } = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));

    public string Play(params string[] lines)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = SaveFolder;
        start.Environment["LANG"] = "en_US.UTF-8";
        using Process player = Process.Start(start);
        var error = player.StandardError.ReadToEndAsync();
        var output = player.StandardOutput.ReadToEndAsync();
        foreach (string line in lines)
        {
            player.StandardInput.WriteLine(line);
        }
        player.StandardInput.Close();
        if (!player.WaitForExit(120000))
        {
            player.Kill();
            throw new TimeoutException("the Player did not end:\n" + output.Result);
        }
        return output.Result + error.Result;
    }
}
