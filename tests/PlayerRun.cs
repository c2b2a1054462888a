using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// Runs the Player, as a user starts the game, in a child process with its own save folder: feeds
/// it typed lines and gives back what it printed. Runs on the same folder continue the same save.
/// A line "#away SECONDS" is the test's own: once the lines before it have run, that much real time
/// passes before the next (the time an app spends in the background). A line "#drag FROM TO" drags,
/// once the lines before it have run, between two points of the last show: "Name[n]" is where the
/// n-th scene object so named stands, "away:Name[n]" a point 300 pixels across from it towards the
/// middle of the screen, "X,Y" a point in screen pixels (what a user sees and drags).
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
        start.Environment["LC_ALL"] = "en_US.UTF-8";
        using Process player = Process.Start(start);
        var error = player.StandardError.ReadToEndAsync();
        var output = new StringBuilder();
        player.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        player.BeginOutputReadLine();
        int sent = 0;
        foreach (string line in lines)
        {
            if (line.StartsWith("#"))
            {
                // The Player echoes each line it takes as "> line"; the echo of an empty wait
                // comes after all that the lines before it printed.
                player.StandardInput.WriteLine("wait 0");
                sent++;
                while (Echoed(output) < sent && !player.HasExited)
                {
                    Thread.Sleep(10);
                }
            }
            if (line.StartsWith("#drag "))
            {
                string show;
                lock (output) show = output.ToString().Split("> show")[^1];
                player.StandardInput.WriteLine("drag " + string.Join(" ", line.Split(' ').Skip(1).Select(end => Point(show, end))));
                sent++;
                continue;
            }
            if (line.StartsWith("#away "))
            {
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(line.Substring(6), System.Globalization.CultureInfo.InvariantCulture)));
                continue;
            }
            player.StandardInput.WriteLine(line);
            sent += line.Split('\n').Count(it => it.Trim().Length > 0);
        }
        player.StandardInput.Close();
        if (!player.WaitForExit(120000))
        {
            player.Kill();
            throw new TimeoutException("the Player did not end:\n" + output);
        }
        player.WaitForExit();
        return output + error.Result;
    }

    static string Point(string show, string end)
    {
        Match named = Regex.Match(end, @"^(away:)?(.+)\[(\d+)\]$");
        if (!named.Success) return end.Replace(',', ' ');
        var places = Regex.Matches(show, "scene " + Regex.Escape(named.Groups[2].Value) + " at (\\d+),(\\d+)");
        Match place = places[int.Parse(named.Groups[3].Value) - 1];
        int x = int.Parse(place.Groups[1].Value);
        if (named.Groups[1].Success) x += x < 540 ? 300 : -300;
        return x + " " + place.Groups[2].Value;
    }

    static int Echoed(StringBuilder output)
    {
        lock (output)
        {
            return output.ToString().Split('\n').Count(it => it.StartsWith("> "));
        }
    }
}
