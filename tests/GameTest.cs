using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty data folder with no scene loaded, and drives the game through the
/// host's scenes and commands, with frames run as fast as they can.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataFolder;

    protected GameTest()
    {
        Engine.Clear();
        dataFolder = Path.Combine(Path.GetTempPath(), "caps-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = dataFolder;
        Scenes.Install();
        Commands.realTime = false;
    }

    /// <summary>
    /// Runs host commands, one a line.
    /// </summary>
    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    /// <summary>
    /// Runs host commands and returns what they printed.
    /// </summary>
    protected static string Output(params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter captured = new StringWriter();
        Console.SetOut(captured);
        try
        {
            Run(lines);
        }
        finally
        {
            Console.SetOut(console);
        }
        return captured.ToString();
    }

    protected static void Until(Func<bool> done, float seconds, string what)
    {
        for (int i = 0; i < seconds / Commands.frameTime && !done(); i++)
        {
            Commands.Frames(1);
        }
        Assert.True(done(), "Waited in vain for " + what);
    }

    protected static T Get<T>(string name) where T : Component
    {
        return Commands.Find(name).GetComponent<T>();
    }

    public void Dispose()
    {
        Engine.Clear();
        Directory.Delete(dataFolder, true);
    }
}
