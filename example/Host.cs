// Starts the game the way Unity starts it (the loading scene, then "scene1"), runs the stand-in's
// frame loop and gives each start a fresh process state, so tests start the game the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Host
{
    public const float FrameTime = 1f / 30f;

    /// <summary>A fresh start: no objects, the game's static state cleared, saves under dataPath.</summary>
    public static void Start(string dataPath)
    {
        Engine.Reset();
        ResetStatics();
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Application.dataPath = Path.Combine(dataPath, "Assets");
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources", "Thumbnails")); // the project's folder CRoomCapture writes to
        Engine.SceneBuilders["loading"] = Scenes.BuildLoading;
        Engine.SceneBuilders["scene1"] = Scenes.BuildMain;
        Engine.LoadScene("loading");
        Engine.Frame(FrameTime);
        Engine.ApplicationFocus(true);
    }

    /// <summary>Runs frames for the given seconds of game time, in real time or as fast as possible.</summary>
    public static void Run(float seconds, bool realTime = false)
    {
        var clock = Stopwatch.StartNew();
        for (int i = 0, n = (int)(seconds / FrameTime); i < n && !Engine.QuitRequested; i++)
        {
            Engine.Frame(FrameTime);
            if (realTime)
            {
                int wait = (int)((i + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds);
                if (wait > 0) Thread.Sleep(wait);
            }
        }
    }

    /// <summary>Runs frames until the condition holds or the game time runs out; tells whether it held.</summary>
    public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
    {
        for (int i = 0, n = (int)(maxSeconds / FrameTime); i < n; i++)
        {
            if (condition()) return true;
            Engine.Frame(FrameTime);
        }
        return condition();
    }

    static readonly Dictionary<FieldInfo, object> firstValues = new Dictionary<FieldInfo, object>();

    /// <summary>The game's singletons and static lists belong to one run of the app: clear them (values: back to the first run's).</summary>
    static void ResetStatics()
    {
        foreach (Type t in typeof(SystemController).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || t.IsGenericTypeDefinition) continue;
                object v = f.GetValue(null);
                if (v is UnityEngine.Object) f.SetValue(null, null);
                else if (v is IList list && !(v is Array)) list.Clear();
                else if (f.FieldType.IsValueType && !f.IsInitOnly && !firstValues.TryAdd(f, v)) f.SetValue(null, firstValues[f]);
            }
    }
}
