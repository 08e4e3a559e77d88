// Stand-in for the Unity engine's scene and player loop, with the engine's static services:
// scene load (Awake, OnEnable, then Start before the first Update), frames (fixed steps, Update,
// coroutines, LateUpdate, end of frame, destroys), messages found by name, Time, Input, Screen,
// Debug, Application, PlayerPrefs (a file under persistentDataPath) and JsonUtility.
// Engine is the host's side: the start program and the tests build a scene, Load it and run Frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator routine; public int frame; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static bool loaded;
        public static bool quit;
        static int frame;
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Drops the current scene, its time and its input, for a new one to be built.</summary>
        public static void Clear()
        {
            foreach (Object o in objects.SelectMany(o => o.components).Concat<Object>(objects)) o.destroyed = true;
            objects.Clear(); routines.Clear(); pendingDestroy.Clear();
            loaded = quit = false;
            Time.time = fixedTime = 0; Time.timeScale = 1;
            Input.Reset();
            AudioListener.volume = 1;
            UM_InAppPurchaseManager.Reset();
        }

        public static void Load()
        {
            loaded = true;
            foreach (GameObject o in objects.ToList()) if (o.transform.parent == null) Activate(o);
        }

        public static IEnumerable<T> All<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        static IEnumerable<MonoBehaviour> Live() => All<MonoBehaviour>().Where(m => m.enabled && !m.destroyed);

        /// <summary>Awake (once) and OnEnable for every script of the hierarchy that is now active.</summary>
        internal static void Activate(GameObject o)
        {
            if (!loaded || !o.activeInHierarchy) return;
            foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().ToList()) Wake(m);
            foreach (Transform c in o.transform.children.ToList()) Activate(c.gameObject);
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls the named message on the script, private ones too, when it has one.</summary>
        public static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), message);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, routine = routine, frame = frame };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) routines.Remove(r);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToList())
            {
                if (!routines.Contains(r) || r.frame == frame && !endOfFrame) continue;
                object y = r.routine.Current;
                if (y is WaitForEndOfFrame != endOfFrame || y is YieldInstruction w && w.keepWaiting) continue;
                Step(r);
            }
        }

        /// <summary>One frame of dt seconds (scaled by Time.timeScale).</summary>
        public static void Frame(float dt = 0.02f)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            for (fixedTime += Time.deltaTime; fixedTime >= Physics2D.fixedStep - 1e-5f; fixedTime -= Physics2D.fixedStep)
                Physics2D.Simulate(Physics2D.fixedStep);
            if (Input.GetMouseButtonDown(0)) Physics2D.PointerDown();
            foreach (MonoBehaviour m in Live().Where(m => !m.started).ToList()) { m.started = true; Send(m, "Start"); }
            foreach (MonoBehaviour m in Live()) Send(m, "Update");
            Resume(false);
            foreach (MonoBehaviour m in Live()) Send(m, "LateUpdate");
            Resume(true);
            foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += 0.02f) Frame();
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                g.transform.SetParent(null);
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>()) if (m.awoken) Send(m, "OnDestroy");
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
                routines.RemoveAll(r => r.owner.gameObject == g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
            o.destroyed = true;
        }

        public static IEnumerable<MonoBehaviour> Scripts(GameObject o) => o.components.OfType<MonoBehaviour>().ToList();

        /// <summary>The scene's objects with that name, active or not, in creation order.</summary>
        public static List<GameObject> Find(string name) => objects.Where(o => o.name == name).ToList();
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
    }

    /// <summary>
    /// Only three keys exist here, while Unity's KeyCode has many more, with the same numbers for
    /// these three.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, R = 114 }

    public static class Input
    {
        public static Vector3 mousePosition;
        static bool down, held, up;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        /// <summary>
        /// The button number is ignored here, so every button answers as the one pointer, where
        /// Unity tells buttons apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => down;
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonUp(int button) => up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        // The host's side: the pointer and keys for the next frame.
        public static void Press(Vector2 screen) { mousePosition = screen; down = held = true; }
        public static void Move(Vector2 screen) => mousePosition = screen;
        public static void Release() { held = false; up = true; }
        /// <summary>Down in the next frame, up in the one after.</summary>
        public static void Key(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            down = up = false;
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
        }

        internal static void Reset() { EndFrame(); EndFrame(); held = false; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here; in Unity these follow the actual screen or window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }

    /// <summary>Scaled time: a time scale of 0 holds it.</summary>
    public class WaitForSeconds : YieldInstruction
    {
        readonly float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
        internal override bool keepWaiting => Time.time < until - 1e-4f;
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public static class Application
    {
        // The player settings; the host sets them.
        public static string identifier = "";
        public static string version = "";
        public static string productName = "";

        /// <summary>From the environment variable PERSISTENT_DATA_PATH, so tests and tries use their own folder.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RoadDraw");

        /// <summary>
        /// Prints the address here, instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        /// <summary>
        /// Prints and sets Engine.quit, which ends the host's command loop; Unity closes the
        /// player.
        /// </summary>
        public static void Quit() { Console.WriteLine("Quit"); Engine.quit = true; }
    }

    /// <summary>Kept as JSON in prefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string File => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != File)
                {
                    loadedFrom = File;
                    values = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(values));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        /// <summary>
        /// A value stored with SetString that parses as a number is returned by GetInt here, since
        /// both share one string store; Unity keeps the types apart and returns the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft.Json writes public properties as well as fields and handles top-level
        /// dictionaries and lists; Unity's JsonUtility writes only the serializable fields of a
        /// plain object.
        /// </summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
