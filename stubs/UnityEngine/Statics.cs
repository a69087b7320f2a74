// Stand-in for Unity's static services: Time (follows the stand-in's loop), Input (keys the host
// presses for one frame), Screen, Application (persistentDataPath is a folder of this machine that
// the host can set; OpenURL is logged and kept; Quit stops the loop), Resources (TextAssets read
// from the build output's Resources folder; art that is not there is null), Debug (the console),
// SystemInfo, and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get { return time; } }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; }
        internal static void Reset() { time = 0; deltaTime = 0; fixedTime = 0; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        /// <summary>The host releases a key: GetKeyUp answers true for it during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysUp.Add(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        internal static void EndFrame() { keysUp.Clear(); }
        internal static void Reset() { keysUp.Clear(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string productName { get; set; } = "Game";
        public static string identifier { get; set; } = "com.example.game";
        public static string version { get; set; } = "1.0";
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.txt of the build output as a TextAsset; anything else (art, sound) is not here and comes back null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (typeof(T) == typeof(TextAsset) && File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllText(file));
            return null;
        }
    }

    public static class Debug
    {
        /// <summary>Every line written, for the host and tests to read back.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        static void Write(string level, object message)
        {
            string line = level + message;
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }
    }

    /// <summary>Text editing helper; Copy puts the selected text on the stand-in's clipboard (GUIUtility.systemCopyBuffer).</summary>
    public class TextEditor
    {
        int start, end;
        public string text = "";
        public void SelectAll() { start = 0; end = text.Length; }
        public void Copy() { GUIUtility.systemCopyBuffer = text.Substring(start, end - start); }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public readonly Type type; public RequireComponent(Type t) { type = t; } }
}
