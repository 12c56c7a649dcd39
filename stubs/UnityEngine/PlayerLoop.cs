// Plain stand-in for the Unity engine: the frame loop, time, input, levels and settings. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InControl;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// What the host calls: Step runs one frame, Reset unloads everything for a fresh scene.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static string pendingLevel;
        internal static int pendingIndex;

        /// <summary>
        /// The levels of the build, by index.
        /// </summary>
        public static string[] levels = new string[0];

        public static void Step(float deltaTime = 1f / 60)
        {
            Time.Advance(deltaTime);
            List<MonoBehaviour> live = Object.all.OfType<MonoBehaviour>().Where(Runs).ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                Run(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per Step, unlike Unity, which runs it at its fixed
            // timestep and so zero or several times in a frame.
            foreach (string message in new[] { "FixedUpdate", "Update", "LateUpdate" })
            {
                Send(live, message);
            }
            Event.current = new Event(EventType.Layout);
            Send(live, "OnGUI");
            if (Input.released)
            {
                Event.current = new Event(EventType.MouseUp);
                Send(live, "OnGUI");
            }
            GUI.drawn.Clear();
            Event.current = new Event(EventType.Repaint);
            Send(live, "OnGUI");
            EndFrame();
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour != null && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void Send(List<MonoBehaviour> live, string message)
        {
            foreach (MonoBehaviour behaviour in live)
            {
                if (Runs(behaviour))
                {
                    // The engine begins each OnGUI call with the GUI colour white.
                    if (message == "OnGUI")
                    {
                        GUI.color = Color.white;
                    }
                    Run(behaviour, message);
                }
            }
        }

        /// <summary>
        /// As in the engine, an exception is logged and the frame goes on.
        /// </summary>
        static void Run(MonoBehaviour behaviour, string message)
        {
            try
            {
                behaviour.Call(message);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        static void EndFrame()
        {
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            if (pendingLevel != null)
            {
                Unload(false);
                Application.loadedLevelName = pendingLevel;
                Application.loadedLevel = pendingIndex;
                Time.timeSinceLevelLoad = 0;
                pendingLevel = null;
            }
            Input.EndFrame();
        }

        static void Unload(bool all)
        {
            foreach (GameObject go in Object.all.OfType<GameObject>().Where(g => g.transform.parent == null && (all || !g.keepOnLoad)).ToList())
            {
                DestroyNow(go);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component component in go.components.ToList())
                {
                    DestroyNow(component);
                }
                go.transform.SetParent(null);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    behaviour.Call("OnDestroy");
                }
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
            Object.all.Remove(obj);
        }

        public static void Reset()
        {
            Unload(true);
            Object.all.Clear();
            toDestroy.Clear();
            pendingLevel = null;
            levels = new string[0];
            Time.Reset();
            Input.Reset();
            GUI.drawn.Clear();
            GUI.color = Color.white;
            Screen.width = 1024;
            Screen.height = 768;
            Application.loadedLevel = 0;
            Application.loadedLevelName = "";
            Application.targetFrameRate = -1;
            QualitySettings.vSyncCount = 1;
            Cursor.visible = true;
            PlayerPrefs.values.Clear();
            Random.InitState(0);
            EventSystem.current = null;
            InputManager.ActiveDevice = new InputDevice();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static int captureFramerate;

        internal static void Advance(float realDelta)
        {
            frameCount++;
            deltaTime = captureFramerate > 0 ? 1f / captureFramerate : realDelta;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += realDelta;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0;
            frameCount = 0;
            captureFramerate = 0;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";

        public static void LoadLevel(string name)
        {
            // A name not in levels gives index -1 here and is still loaded at the end of the
            // frame, unlike Unity, which logs an error and loads nothing.
            PlayerLoop.pendingLevel = name;
            PlayerLoop.pendingIndex = Array.IndexOf(PlayerLoop.levels, name);
        }

        public static void LoadLevel(int index)
        {
            // An index past the end of levels loads a level named by the empty string here, unlike
            // Unity, which logs an error and loads nothing.
            PlayerLoop.pendingLevel = index < PlayerLoop.levels.Length ? PlayerLoop.levels[index] : "";
            PlayerLoop.pendingIndex = index;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen stays 1024 by 768 until the host sets it, unlike Unity, which reports the
        /// real window size.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only two keys exist, and they take the enum values 0 and 1, unlike Unity's KeyCode,
        /// where Space is 32 and Escape is 27.
        /// </summary>
        Space,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>
    /// Input state that the host sets; it stays until the host changes it.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool mouseDown;
        static bool mouseDownLastFrame;

        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        internal static bool released { get { return mouseDownLastFrame && !mouseDown; } }

        public static bool anyKey { get { return keys.Count > 0 || mouseDown; } }
        public static int touchCount { get { return touches.Length; } }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        public static void SetMouseButton(bool down)
        {
            mouseDown = down;
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is tracked, so buttons 1 and 2 always read as up here, unlike Unity.
            return button == 0 && mouseDown;
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        internal static void EndFrame()
        {
            mouseDownLastFrame = mouseDown;
        }

        internal static void Reset()
        {
            keys.Clear();
            mouseDown = mouseDownLastFrame = false;
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are kept, in memory, and Reset clears them, unlike Unity, which also stores
        /// floats and strings and keeps them between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads a text file from the Resources folder beside the program.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only .txt files are read, always as a TextAsset, so asking for any other T throws on
            // the cast, unlike Unity, which returns null when the asset's type does not match.
            return File.Exists(file) ? (T)(Object)new TextAsset { text = File.ReadAllText(file) } : null;
        }
    }
}
