// Stand-in for the engine's services (Unity's UnityEngine API, written from what the game calls):
// time, input the host sets, screen, stored settings, application, logging, camera, web requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        Space, Tab, LeftShift, LeftControl, LeftAlt
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>Input as the host sets it: a pressed key is down, and held, for one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<int> _mouseButtons = new HashSet<int>();
        public static List<Touch> Touches { get; } = new List<Touch>();
        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return Touches.Count; } }
        public static Touch GetTouch(int index) { return Touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKey(KeyCode key) { return _down.Contains(key); }
        public static bool GetMouseButton(int button) { return _mouseButtons.Contains(button); }

        /// <summary>Presses the key for the next frame.</summary>
        public static void Press(KeyCode key) { _down.Add(key); }
        public static void HoldMouseButton(int button, bool held) { if (held) _mouseButtons.Add(button); else _mouseButtons.Remove(button); }

        internal static void EndFrame() { _down.Clear(); }

        internal static void Clear()
        {
            _down.Clear();
            _mouseButtons.Clear();
            Touches.Clear();
            acceleration = Vector3.zero;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    /// <summary>
    /// Stored settings, kept in memory, and in a plain text file (a line a setting: key, type, value)
    /// once the host names one, as a device keeps them between launches.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private static string _file;
        public static int GetInt(string key, int defaultValue = 0) { return _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { _values[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") { return _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { _values[key] = value; Save(); }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }

        /// <summary>Reads the settings the file holds, and writes them there at each change.</summary>
        public static void KeepIn(string file)
        {
            Clear();
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file).Select(l => l.Split(new[] { '\t' }, 3)))
                    _values[line[0]] = line[1] == "int" ? (object)int.Parse(line[2]) : line[2];
            _file = file;
        }

        private static void Save()
        {
            if (_file != null)
                File.WriteAllLines(_file, _values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "string") + "\t" + p.Value));
        }

        /// <summary>Forgets every setting, and the file, for a fresh start.</summary>
        internal static void Clear()
        {
            _values.Clear();
            _file = null;
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor, LinuxPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        /// <summary>Screen pixels to world units around the camera, orthographic.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            var center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                center.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    /// <summary>No network here: every request is done at once, fails and brings no texture.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url) { }
        public bool isDone { get { return true; } }
        public string error { get { return "no network"; } }
        public Texture2D texture { get { return null; } }
        public void Dispose() { }
    }

    public class AsyncOperation
    {
        internal int SceneIndex;
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
