using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene on the engine stand-in with fresh prefs, runs frames and keeps the log.</summary>
static class Play
{
    public static readonly List<string> log = new List<string>();

    static Play()
    {
        Example.Scenes.Register();
        Application.logMessageReceived += (text, stack, type) => log.Add(type + ": " + text);
    }

    public static void Scene(Action build)
    {
        Engine.Register("test", build);
        Load("test");
    }

    /// <summary>Loads a scene on fresh prefs, with those that the test saves first, and runs its first frame.</summary>
    public static void Load(string scene, Action prefs = null)
    {
        PlayerPrefs.DeleteAll();
        if (prefs != null) prefs();
        Time.timeScale = 1;
        Engine.Load(scene);
        log.Clear();
        Run();
    }

    /// <summary>Runs frames for that long; a script's exception fails the test.</summary>
    public static void Run(float seconds = Engine.frameTime)
    {
        Engine.Run(seconds);
        Assert.Null(log.FirstOrDefault(l => l.StartsWith("Exception")));
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public static T Add<T>(string name, bool active = true) where T : Component
    {
        GameObject g = new GameObject(name);
        g.SetActive(active);
        return g.AddComponent<T>();
    }
}
