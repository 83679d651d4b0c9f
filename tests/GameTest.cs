// Shared set-up: each test gets an empty save file and a fresh scene built by the start's own code.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly StringWriter _out = new StringWriter();
    readonly StringWriter _log = new StringWriter();
    readonly TextWriter _stdout = Console.Out;
    readonly TextWriter _stderr = Console.Error;

    protected GameTest()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid()}.json");
        Application.platform = RuntimePlatform.Android;
        Input.SetTouch(null);
        UnityEngine.Random.InitState(3);
        Console.SetOut(_out);
        Console.SetError(_log);
    }

    /// <summary>What the phone printed (sounds, haptics, analytics) and the log, since the last call.</summary>
    protected string Printed()
    {
        var s = _out.ToString() + _log;
        _out.GetStringBuilder().Clear();
        _log.GetStringBuilder().Clear();
        return s;
    }

    protected static string Start(string scene = "Game")
    {
        GameScene.Build(scene);
        return Program.Execute("wait 0.1");
    }

    protected static string Run(params string[] commands) => commands.Select(Program.Execute).ToList().Last();

    protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();

    public void Dispose()
    {
        Console.SetOut(_stdout);
        Console.SetError(_stderr);
        PlayerPrefs.DeleteAll();
    }
}
