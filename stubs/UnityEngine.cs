// Stand-in for the Unity engine: the members that the game's scripts call, with one scene list in
// memory in place of the engine's scenes. Host is the program's side: it runs the frames.
using System;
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

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;
        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();

        // Clones with children and components; references into the original's hierarchy point at the clone's parts.
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
            {
                // Only public instance fields are carried over here. A List field is shared by the
                // original and the clone, because only arrays are copied. Unity also copies
                // private fields marked SerializeField, and it gives the clone its own copy of a
                // serialized list.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                }
            }
            if (clone.activeInHierarchy)
            {
                clone.Activated();
            }
            return map[original];
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object && map.ContainsKey((Object)value))
            {
                return map[(Object)value];
            }
            Array array = value as Array;
            if (array == null)
            {
                return value;
            }
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++)
            {
                copy.SetValue(Remap(array.GetValue(i), map), i);
            }
            return copy;
        }

        // The game destroys only whole objects.
        public static void Destroy(Object obj) => ((GameObject)obj).Remove();
        /// <summary>
        /// Destroy above removes at once, like this method. Unity's Destroy waits until the end of
        /// the frame. Passing a Component to either method throws InvalidCastException here, where
        /// Unity would remove only that component.
        /// </summary>
        public static void DestroyImmediate(Object obj) => Destroy(obj);

        public static void DontDestroyOnLoad(Object obj) =>
            (obj as GameObject ?? ((Component)obj).gameObject).survivesLoad = true;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool survivesLoad;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            all.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // By name among active objects, or by a path from a root.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            Transform at = all.FirstOrDefault(g => g.activeInHierarchy && g.name == path[0] && (path.Length == 1 || g.transform.parent == null))?.transform;
            for (int i = 1; i < path.Length && at != null; i++)
            {
                at = at.FindChild(path[i]);
            }
            return at != null && at.gameObject.activeInHierarchy ? at.gameObject : null;
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            Changed(wasActive);
        }

        internal void Changed(bool wasActive)
        {
            if (wasActive && !activeInHierarchy)
            {
                Deactivated();
            }
            else if (!wasActive && activeInHierarchy)
            {
                Activated();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach(typeof(T));
            if (activeInHierarchy)
            {
                (component as MonoBehaviour)?.Activate();
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => transform.GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// A method found on no component is ignored silently here. Unity, by default, logs an
        /// error when no receiver picks up the message.
        /// </summary>
        public void SendMessage(string methodName) =>
            components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(methodName));

        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(name) { active = active };
            map[this] = clone;
            map[transform] = clone.transform;
            foreach (Component component in components.Skip(1))
            {
                map[component] = clone.Attach(component.GetType());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(map).transform.parent = clone.transform;
            }
            return clone;
        }

        // Awake (once) and OnEnable, on this object and then its active children.
        internal void Activated()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (activeInHierarchy)
                {
                    behaviour.Activate();
                }
            }
            foreach (Transform child in transform.children.ToList().Where(c => c.gameObject.active && activeInHierarchy))
            {
                child.gameObject.Activated();
            }
        }

        internal void Deactivated()
        {
            components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Disable());
            transform.children.ToList().ForEach(c => c.gameObject.Deactivated());
        }

        internal void Remove()
        {
            if (activeInHierarchy)
            {
                Deactivated();
            }
            transform.children.ToList().ForEach(c => c.gameObject.Remove());
            destroyed = true;
            transform.parent = null;
            components.ForEach(c => c.destroyed = true);
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            includeInactive || gameObject.activeInHierarchy
                ? gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>(includeInactive))).ToArray()
                : new T[0];
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here only changes this field and calls neither OnEnable nor OnDisable.
        /// In Unity that change runs them at once.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;

        internal void Call(string methodName)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (gameObject.activeInHierarchy && !onEnableCalled && !destroyed)
            {
                onEnableCalled = true;
                Call("OnEnable");
            }
        }

        internal void Disable()
        {
            if (onEnableCalled)
            {
                onEnableCalled = false;
                Call("OnDisable");
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => parentTransform;
            // The local position is kept, so the world position moves with the new parent. In
            // Unity, assigning parent keeps the world position and changes the local one instead.
            set
            {
                bool wasActive = gameObject.activeInHierarchy;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                gameObject.Changed(wasActive);
            }
        }

        // No rotation or scale: the parent's position plus the local one.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);

        // Turns about y to face the point, in degrees.
        public void LookAt(Vector3 worldPosition) =>
            localEulerAngles = new Vector3(0, (float)(Math.Atan2(worldPosition.x - position.x, worldPosition.z - position.z) * 180 / Math.PI), 0);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    // Set by the host.
    public static class Screen
    {
        public static int width = 720, height = 1280;
    }

    public enum KeyCode { S }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.HeldKeys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static string persistentDataPath = ".";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string loadedLevelName { get; internal set; }

        // Destroys every object but those kept by DontDestroyOnLoad.
        public static void LoadLevel(string name)
        {
            // Objects are removed at once and no objects of the named scene are built. Unity does
            // not finish a load at once, and it builds the scene's objects.
            GameObject.all.Where(g => g.transform.parent == null && !g.survivesLoad).ToList().ForEach(g => g.Remove());
            loadedLevelName = name;
        }
    }

    public enum RuntimePlatform { Android, WindowsEditor }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        // The prefabs, put in by the host.
        public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();

        // Text comes from the Resources folder beside the program: a name without its extension, as in the engine.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return Prefabs.ContainsKey(path) ? Prefabs[path] as T : File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
        }
    }

    // key=value lines in PlayerPrefs.txt in Application.persistentDataPath, written on each change.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> values;
        static string loadedFrom;

        // Read once for each data folder.
        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = !File.Exists(FilePath) ? new Dictionary<string, string>() :
                        File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Split('=')[0], l => l.Substring(l.IndexOf('=') + 1));
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    // Java on a device; here only java.util.Locale.getDefault().getLanguage(), from the process's culture.
    public class AndroidJavaObject : IDisposable
    {
        public void Dispose() { }
        public T Call<T>(string methodName) => (T)(object)CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T CallStatic<T>(string methodName) => (T)(object)new AndroidJavaObject();
    }

    public class Texture : Object { }
    public class ParticleSystem : Component { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Here the first camera found on an active object counts, whatever its tag. Unity takes an
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying, which then stays true. In Unity, isPlaying turns false again
        /// when the clip ends, and Play with no clip does not start playback.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        private readonly HashSet<string> on = new HashSet<string>();
        public void SetBool(string name, bool value) { if (value) on.Add(name); else on.Remove(name); }
        public bool GetBool(string name) => on.Contains(name);
    }

    // The platform's achievements: what is reported is recorded.
    public static class Social
    {
        public static readonly List<string> Reported = new List<string>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reported.Add(achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            callback(true);
        }
    }

    // The engine's side that the program plays: frames, held keys, and a clean slate.
    public static class Host
    {
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();

        // Start once for each behaviour that has not started, then Update.
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> running = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in running.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            // No LateUpdate runs here. Unity's frame calls LateUpdate after every Update.
            running.Where(b => b && b.gameObject.activeInHierarchy).ToList().ForEach(b => b.Call("Update"));
        }

        // Destroys every object, those kept across loads too.
        public static void Clear()
        {
            GameObject.all.Where(g => g.transform.parent == null).ToList().ForEach(g => g.Remove());
            HeldKeys.Clear();
            Social.Reported.Clear();
            Application.loadedLevelName = null;
            Application.platform = RuntimePlatform.Android;
        }
    }
}
