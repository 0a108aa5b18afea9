using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game the way a user does: the host program with typed lines, in a data folder of its own.
public class Play : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Play() { Directory.CreateDirectory(Data); }
    public void Dispose() { Directory.Delete(Data, true); }

    public string Run(params string[] lines)
    {
        var start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
        };
        start.Environment["GAME_DATA_DIR"] = Data;
        using (Process p = Process.Start(start))
        {
            var output = p.StandardOutput.ReadToEndAsync();
            foreach (string line in lines) p.StandardInput.WriteLine(line);
            p.StandardInput.Close();
            Assert.True(p.WaitForExit(120000), "the game did not stop");
            return output.Result;
        }
    }

    // What the n-th "show" printed.
    public static string Show(string output, int n) { return output.Split("> show")[n + 1].Split("\n> ")[0]; }

    // The same lines in this process, where a step may be the test's own call (what another peer sends, what no button calls).
    public string RunHere(params object[] steps)
    {
        Application.persistentDataPath = Data;
        foreach (GameObject left in Engine.Live().ToList()) UnityEngine.Object.DestroyImmediate(left);
        TextWriter was = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Engine.Start();
            foreach (object step in steps)
                if (step is Action call) call(); else Program.Line((string)step);
        }
        finally { Console.SetOut(was); Engine.quitRequested = false; }
        return log.ToString();
    }
}
