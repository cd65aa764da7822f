using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as a new phone would: fresh prefs folder, a new server, a
/// seeded Random, the game's static state cleared; it then drives the example's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        UnityEngine.Random.InitState(7);
        Engine.Servers.Clear();
        Relaunch();
    }

    /// <summary>Starts the game again on the same phone: its prefs stay, all else is new.</summary>
    protected static void Relaunch()
    {
        Engine.Reset();
        foreach (var f in new[] { "PlayerManager.inst_", "AvatarManager.inst_", "NeverDestroyPlug.launched_", "Waiting.show_" })
        {
            var parts = f.Split('.');
            var field = typeof(Stage).Assembly.GetType(parts[0]).GetField(parts[1], BindingFlags.Static | BindingFlags.NonPublic);
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
        var table = typeof(Stage).Assembly.GetType("MessengerInternal").GetField("eventTable_", BindingFlags.Static | BindingFlags.NonPublic);
        ((System.Collections.IDictionary)table.GetValue(null)).Clear();
        Host.Start();
        Run("wait 1");
    }

    /// <summary>Runs example commands; returns what the last one printed.</summary>
    protected static List<string> Run(params string[] lines)
    {
        List<string> output = null;
        foreach (var line in lines) output = Host.Run(line);
        return output;
    }

    /// <summary>What show prints for the object at path, or null when it is not on screen.</summary>
    protected static string Screen(string path)
    {
        return Host.Show().Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2)).FirstOrDefault();
    }

    /// <summary>The lines Debug.Log and the speaker write while action runs.</summary>
    protected static string Log(Action action)
    {
        var before = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(before); }
        return writer.ToString();
    }

    public void Dispose()
    {
        var errors = Engine.Errors.ToList();
        Engine.Reset();
        Directory.Delete(Application.persistentDataPath, true);
        Assert.Empty(errors);
    }
}

/// <summary>Rounds after the tutorial was seen, unless a test wants the first run.</summary>
public abstract class RoundTest : GameTest
{
    protected static Actor Player { get { return ActorController.Inst().GetActor(OID.MainPlayer); } }

    protected static void StartRound(string button)
    {
        PlayerPrefs.SetInt("stage_guide", 1);
        Run("tap " + button, "wait 0.2");
    }

    protected static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
