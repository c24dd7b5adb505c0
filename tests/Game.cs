using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a scene of the example in a fresh data folder, and reads what it printed.</summary>
public class Game : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "beltelio-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Game()
    {
        Application.persistentDataPath = DataPath;
        Console.SetOut(output);
    }

    /// <summary>All that the run printed so far.</summary>
    public string Output => output.ToString();

    public Game Start(string scene)
    {
        Program.Start(scene);
        return this;
    }

    /// <summary>Runs the script's lines; returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var line in lines) Program.Run(line);
        return output.GetStringBuilder().ToString(from, output.GetStringBuilder().Length - from);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
