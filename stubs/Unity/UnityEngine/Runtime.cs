// Stand-in for the Unity engine's runtime services (Application, Debug, Time, Input, Screen,
// Resources, Random, Camera, audio, colliders, attributes): only the members the game calls.
// The player sets Application's paths and isEditor; EngineHost feeds Time and Input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum KeyCode { None, Escape, Delete, LeftControl }

    public enum SystemLanguage { English, French, German, Italian, Russian, Spanish, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        public static bool isEditor { get; set; }

        public static string dataPath { get; set; }

        public static string persistentDataPath { get; set; }

        public static string loadedLevelName { get; internal set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                return Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>Replaces the previous callback, as Unity's does.</summary>
        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        public static void Quit() { EngineHost.QuitRequested = true; }

        /// <summary>Loads the named scene at the frame's end.</summary>
        public static void LoadLevel(string name) { EngineHost.levelToLoad = name; }

        /// <summary>
        /// Only logs the line "Application.OpenURL" plus the URL through Debug.Log, so it reaches
        /// the output and any log callback; Unity opens the URL instead.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class Debug
    {
        /// <summary>
        /// Log, LogWarning and LogError hand the log callback an empty stack trace, unlike Unity,
        /// which passes the caller's trace.
        /// </summary>
        public static void Log(object message) { Write(message, "", LogType.Log); }

        public static void LogWarning(object message) { Write(message, "", LogType.Warning); }

        public static void LogError(object message) { Write(message, "", LogType.Error); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(object message, string stackTrace, LogType type)
        {
            var text = message == null ? "Null" : message.ToString();
            EngineHost.Output(type == LogType.Log ? text : type + ": " + text);
            if (Application.logCallback != null) Application.logCallback(text, stackTrace, type);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        private static bool[] buttons = new bool[3], lastButtons = new bool[3];
        private static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        internal static void Set(Vector3 mouse, bool left, bool right, KeyCode[] pressed)
        {
            lastButtons = buttons;
            lastKeys = keys;
            mousePosition = mouse;
            buttons = new[] { left, right, false };
            keys = new HashSet<KeyCode>(pressed);
        }

        public static bool GetMouseButton(int button) { return buttons[button]; }

        public static bool GetMouseButtonDown(int button) { return buttons[button] && !lastButtons[button]; }

        public static bool GetMouseButtonUp(int button) { return !buttons[button] && lastButtons[button]; }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load<Object>(path); }

        /// <summary>A TextAsset is read from Application.dataPath/Resources/path.json; anything else is a registered prefab.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                var file = Path.Combine(Application.dataPath, "Resources", path + ".json");
                return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = path } : null;
            }
            Object prefab;
            return EngineHost.prefabs.TryGetValue(path, out prefab) ? prefab as T : null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    /// <summary>Maps screen points to world points one to one.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes whatever Camera FindObjectOfType gives, with no check of the MainCamera tag that
        /// Unity's Camera.main requires.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake, mute;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        /// <summary>
        /// Plays nothing and leaves isPlaying as it is; Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class BoxCollider : Behaviour { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
