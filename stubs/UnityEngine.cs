// Stand-in for the Unity engine: objects, components, the script life cycle, coroutines and scene
// loads, driven by a host that calls Engine.Frame and builds each scene in Engine.SceneBuilder.
// It draws nothing and plays no sound: AudioSource writes the clip's name to the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).transform.root.gameObject.kept = true;
        }

        /// <summary>Destroys the object at once (Unity waits for the end of the frame).</summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) Engine.Wake(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            activeSelf = value;
            foreach (MonoBehaviour b in transform.GetComponentsInChildren<MonoBehaviour>())
            {
                if (b.gameObject.activeInHierarchy) Engine.Wake(b);
                else if (b.onEnabled) Engine.Disable(b);
            }
        }

        /// <summary>
        /// Matches on the exact name alone; Unity's GameObject.Find also takes a path through the
        /// hierarchy, split at slashes, which this stub does not do.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Walks the whole tree under this transform, inactive objects included, whereas Unity's
        /// GetComponentsInChildren&lt;T&gt;() with no argument skips components on inactive
        /// objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
        public Transform root => parent == null ? this : parent.root;
        public Transform GetChild(int index) => children[index];
        internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.SelectMany(c => c.Tree()));
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it calls neither OnEnable nor OnDisable here, where Unity's
        /// enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        /// <summary>
        /// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public void StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.Find(GetType(), methodName, -1);
            StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// What the host calls: SceneBuilder builds a scene by name, Frame runs one frame of the given
    /// length, Send taps a method by name, Reset clears every object, coroutine and the network.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static string pendingLevel;
        internal static double now;
        static int frame;
        public static Action<string> SceneBuilder;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double due;
            public int frame;
        }

        public static void Frame(float seconds)
        {
            frame++;
            now += seconds;
            Time.deltaTime = seconds;
            PhotonNetwork.Dispatch();
            foreach (MonoBehaviour b in Running())
                if (!b.started && Runs(b)) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in Running())
                if (b.started && Runs(b)) Send(b, "Update");
            routines.RemoveAll(r => !Alive(r));
            foreach (Routine r in routines.ToArray())
                if (Alive(r) && r.frame < frame && r.due <= now + 1e-6) Step(r);
            if (pendingLevel != null) LoadLevel();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Destroy(go);
            routines.Clear();
            pendingLevel = null;
            now = 0;
            Application.loadedLevelName = "";
            PhotonNetwork.Reset();
        }

        static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>A coroutine stops with its object, destroyed or deactivated.</summary>
        static bool Alive(Routine r) => r.owner && r.owner.gameObject.activeInHierarchy;

        internal static List<MonoBehaviour> Running() =>
            objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(Runs).ToList();

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.onEnabled) { b.onEnabled = true; Send(b, "OnEnable"); }
        }

        internal static void Disable(MonoBehaviour b)
        {
            b.onEnabled = false;
            Send(b, "OnDisable");
        }

        static void LoadLevel()
        {
            string level = pendingLevel;
            pendingLevel = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.transform.root.gameObject.kept) Destroy(go);
            Application.loadedLevelName = level;
            SceneBuilder?.Invoke(level);
        }

        internal static void Destroy(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
                if (b.onEnabled) Disable(b);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { routines.Remove(r); return; }
            r.frame = frame;
            r.due = r.body.Current is WaitForSeconds wait ? now + wait.seconds : now;
        }

        /// <summary>A method of that name and number of parameters at any visibility, or null; -1 takes any number.</summary>
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && (parameters < 0 || m.GetParameters().Length == parameters));
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>
        /// Calls the named method on target, turning string arguments into the parameters' types;
        /// an exception is logged and ends only this call. False when target has no such method.
        /// </summary>
        public static bool Send(object target, string method, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), method, args.Length);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                object[] values = args.Select((a, i) => a is string s && ps[i].ParameterType != typeof(string) ? Parse(s, ps[i].ParameterType) : a).ToArray();
                m.Invoke(target, values);
            }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
            return true;
        }

        /// <summary>A typed argument: a number, a flag, an enum value, or a blank asset of that name.</summary>
        static object Parse(string s, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, s);
            if (!typeof(Object).IsAssignableFrom(type)) return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = s;
            return asset;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Application.Report(message + "", "", LogType.Log);
        public static void LogError(object message) => Application.Report(message + "", "", LogType.Error);
        public static void LogException(Exception e) => Application.Report(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        internal static void Report(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        /// <summary>
        /// NextDouble never gives 1, so max itself is never returned, whereas Unity's float Range
        /// can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.now;
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) ? (string)v : defaultValue;
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        /// <summary>A TextAsset read from Resources/PATH.txt beside the program, else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return systemTypeInstance == typeof(TextAsset) && File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public class TextAsset : Object { public string text; }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("(sound: " + clip.name + ")");
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1f, 0f, 0f);
        public static Color white => new Color(1f, 1f, 1f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Quaternion { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}
