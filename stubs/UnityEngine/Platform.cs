// Stands in for Unity's Time, Screen, Input (touches, mouse and keys the host sets for one frame),
// Application, Debug (to the console) and SystemLanguage/RuntimePlatform.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Moved only by the host's Advance calls, so it always equals unscaledTime; Unity's is
        /// wall-clock time since launch.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public static class Input
    {
        static Touch[] frameTouches = new Touch[0];
        static bool mouseDown, mouseHeld, mouseUp;

        public static Touch[] touches => (Touch[])frameTouches.Clone();
        public static int touchCount => frameTouches.Length;
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 is reported; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        /// <summary>
        /// Every key but Mouse0 reads false, as no keyboard is read; Unity reports any pressed key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 && mouseDown;

        /// <summary>Host: the touches of the next frame only.</summary>
        public static void SetTouches(params Touch[] t) => frameTouches = t ?? new Touch[0];
        /// <summary>Host: the mouse of the next frame only (the position stays).</summary>
        public static void SetMouse(Vector3 position, bool down, bool held, bool up)
        {
            mousePosition = position; mouseDown = down; mouseHeld = held; mouseUp = up;
        }

        internal static void Clear()
        {
            frameTouches = new Touch[0];
            mouseDown = mouseHeld = mouseUp = false;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        static string dataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        /// <summary>This machine's language (the UI culture, as LANG sets it), English where it is none of these.</summary>
        public static SystemLanguage systemLanguage { get; set; } =
            Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.English;
        /// <summary>Settable by the host and tests; PlayerPrefs are read again from the new folder.</summary>
        public static string persistentDataPath
        {
            get => dataPath;
            set { dataPath = value; PlayerPrefs.Reload(); }
        }
        public static string identifier { get; set; } = "com.example.game";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always false; in Unity it is true inside the editor.
        /// </summary>
        public static bool isEditor => false;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Every Debug message, as in Unity (tests can watch for errors).</summary>
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);

        /// <summary>
        /// Only prints the URL; Unity opens it in the browser or the app that handles it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            EngineLoop.Quit();
            EngineLoop.HasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log, Console.Out);
        /// <summary>
        /// The context is ignored; in Unity it links the message to that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(message, LogType.Warning, Console.Out);
        public static void LogError(object message) => Write(message, LogType.Error, Console.Error);
        public static void LogException(Exception e) => Write(e, LogType.Exception, Console.Error);

        static void Write(object message, LogType type, TextWriter to)
        {
            string text = message?.ToString() ?? "Null";
            to.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(message is Exception e ? e.GetType().Name + ": " + e.Message : text,
                message is Exception ex ? ex.StackTrace ?? "" : "", type);
        }
    }
}
