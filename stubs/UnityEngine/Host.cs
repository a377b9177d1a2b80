// Plain stand-in for the Unity engine's runtime (not Unity's code): the frame loop a host drives, time, input,
// screen, application, logging, resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // The host's side of the engine (stand-in API, not Unity's): it steps frames and clears the scene.
    public static class Host
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Runs after Update and the coroutines of each frame (tweens step here).
        public static event Action Updated;
        // Runs when the scene is cleared.
        public static event Action Cleared;

        // One frame of dt seconds of unscaled time: FixedUpdate steps, Start, Update, coroutines, tweens, destroys.
        public static void Frame(float dt = 1f / 60)
        {
            // destroys asked for between frames (a host's message) belong to the frame before
            DestroyDue();
            Time.Advance(dt);
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                StartPending();
                Each("FixedUpdate");
            }
            StartPending();
            Each("Update");
            foreach (var co in Coroutines.ToArray())
            {
                if (co.owner.IsDestroyed || !co.owner.gameObject.activeInHierarchy)
                    co.done = true;
                else if (!co.done && co.Ready)
                    co.Step();
            }
            Coroutines.RemoveAll(co => co.done);
            Updated?.Invoke();
            Input.EndFrame();
            DestroyDue();
        }

        static void DestroyDue()
        {
            foreach (var pending in pendingDestroys.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    pendingDestroys.Remove(pending);
                    Object.DestroyImmediate(pending.Key);
                }
            }
            Behaviours.RemoveAll(b => b.IsDestroyed);
        }

        // Frames until that many seconds of unscaled time have passed.
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += 1f / 60)
                Frame();
        }

        // Destroys every object in the scene and starts time, input and the destroy queue afresh.
        public static void Clear()
        {
            foreach (var b in Behaviours.ToArray())
            {
                var root = b.transform;
                while (root.parent != null)
                    root = root.parent;
                Object.DestroyImmediate(root.gameObject);
            }
            Behaviours.Clear();
            Coroutines.Clear();
            pendingDestroys.Clear();
            Time.Reset();
            Input.Release();
            Cleared?.Invoke();
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        static void StartPending()
        {
            foreach (var b in Behaviours.ToArray())
            {
                if (!b.started && !b.IsDestroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (Call(b, "Start") is System.Collections.IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            }
        }

        static void Each(string message)
        {
            foreach (var b in Behaviours.ToArray())
            {
                if (b.started && !b.IsDestroyed && b.isActiveAndEnabled)
                    Call(b, message);
            }
        }

        // Calls a message method found by name, public or not, the most derived class first.
        internal static object Call(Object target, string name, object arg = null)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                methods[(type, name)] = method;
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        static bool mouseHeld;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        // Host API: the screen is pressed at a point (in pixels, origin bottom left) and held.
        public static void Touch(Vector3 position)
        {
            mouseHeld = true;
            mousePosition = position;
        }

        // Host API: the press is lifted.
        public static void Release()
        {
            mouseHeld = false;
        }

        // Host API: the key reads as pressed down during the next frame.
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");

        public static int targetFrameRate;

        // The host may point it elsewhere before first use; the folder is created when missing.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool building;

        // Host API: builds a prefab (an asset: it never wakes or updates) and registers it under that path.
        public static void Register(string path, Action<GameObject> build)
        {
            building = true;
            try
            {
                var prefab = new GameObject(path);
                build(prefab);
                prefabs[path] = prefab;
            }
            finally
            {
                building = false;
            }
        }

        // A registered prefab, or for other assets (Sprite, AudioClip) a blank placeholder named after the path.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return prefabs.TryGetValue(path, out var prefab) ? (T)(Object)prefab : null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return asset;
        }
    }

    // Kept in a file in persistentDataPath, one "key=value" line each, so values last between runs.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedFrom))
                    {
                        foreach (var line in File.ReadAllLines(loadedFrom))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0)
                                values[line.Substring(0, i)] = line.Substring(i + 1);
                        }
                    }
                }
                return values;
            }
        }

        static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
                lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var s) && int.TryParse(s, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var s) ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
