using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine and empty PlayerPrefs (kept in a folder of its own), and
/// fails if the engine logged an exception while it ran.
/// </summary>
public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
    }

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public virtual void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Starts the game as the example does and runs until the main menu is up.
    /// </summary>
    protected static void StartGame()
    {
        Scenes.Start();
        Engine.Run(2f);
    }

    /// <summary>
    /// The n-th (from 0) active object carrying T, as the example's commands count them.
    /// </summary>
    protected static T Find<T>(int n = 0) where T : Component
    {
        return Commands.Find(typeof(T).Name, n).GetComponent<T>();
    }

    /// <summary>
    /// What Debug.Log printed while the action ran.
    /// </summary>
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Runs typed commands of the example, one a line, and returns what they printed.
    /// </summary>
    protected static string Type(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
            Commands.Run(line, output);
        return output.ToString();
    }
}
