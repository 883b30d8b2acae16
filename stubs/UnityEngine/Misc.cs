// Stand-in for the rest of the Unity engine that the scripts use (UnityEngine): time, saved prefs,
// logging, the application, input, screen, and components that only hold state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
    }

    /// <summary>Values last while the program runs; Save writes them to a file in the working folder, read back at the next run.</summary>
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(file))
                        foreach (string[] kv in File.ReadAllLines(file).Select(l => l.Split(new[] { '\t' }, 2)).Where(kv => kv.Length == 2))
                            values[kv[0]] = kv[1];
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return HasKey(key) && int.TryParse(Values[key], out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static string GetString(string key) { return HasKey(key) ? Values[key] : ""; }
        /// <summary>
        /// Line breaks in the stored string become spaces here, so a string read back differs from
        /// the one saved; Unity keeps the value as it was given.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value.Replace('\n', ' '); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { File.WriteAllLines(file, Values.Select(kv => kv.Key + "\t" + kv.Value)); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Report(text, type);
        }
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception exception) { Write(exception, LogType.Exception); }
        /// <summary>
        /// The empty body draws nothing, unlike Unity, which shows the line in the Scene view for
        /// the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Report(string text, LogType type) { if (logMessageReceived != null) logMessageReceived(text, "", type); }

        public static void LoadLevel(string name) { Engine.pendingScene = name; }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { Console.WriteLine("Application.Quit"); PlayerPrefs.Save(); Environment.Exit(0); }
    }

    public enum KeyCode { U = 117 }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Touches and keys that the example or a test gives for the next frame.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        internal static void EndFrame() { keysDown.Clear(); }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>
        /// This stub returns true for any name and plays nothing, while Unity's Animation.Play
        /// returns false when no clip of that name can be played.
        /// </summary>
        public bool Play(string name) { return true; }
        public AnimationState this[string name]
        {
            get
            {
                if (!states.ContainsKey(name)) states[name] = new AnimationState();
                return states[name];
            }
        }
    }

    public class Animator : Behaviour
    {
        public string playing { get; private set; }
        public void Play(string stateName) { playing = stateName; }
        /// <summary>
        /// The trigger is dropped here, unlike Unity, which sets the trigger parameter so the state
        /// machine can take a transition.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true from the first Play on, whereas in Unity it turns false again once
        /// the clip has finished.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Material : Object { }
    public class Sprite : Object { }

    public class SkinnedMeshRenderer : Component
    {
        public Material material;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
