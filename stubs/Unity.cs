// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement).
// No renderer, no editor: objects, components and their messages, coroutines, frames and the services the
// scripts call. A host (example/) builds the scene, calls Engine.Step once a frame and prints what is shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Destroyed objects convert to false, but == here compares references only, unlike Unity,
        /// where a destroyed object also equals null.
        /// </summary>
        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        internal virtual Object Clone() { return (Object)MemberwiseClone(); }

        // Copies the whole hierarchy; fields that point inside it point at the copies. The copy is at the scene root.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.Copy(source, map);
            foreach (Object o in map.Values)
                for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(o) is Object v && map.TryGetValue(v, out Object c))
                            f.SetValue(o, c);
            copy.name = source.name + "(Clone)";
            copy.transform.parentTransform = null;
            copy.Changed(false);
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once and sends no OnDisable or OnDestroy, unlike Unity, which
            // destroys after the current frame's update and sends both.
            obj.destroyed = true;
            if (!(obj is GameObject go)) return;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            GameObject.all.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
        }

        // Components on active objects only.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a new GameObject a plain
            // Transform.
            AddComponent<RectTransform>();
            all.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.Switch(true);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Changed(was);
        }

        // Sends Awake/OnEnable/OnDisable down the hierarchy where activeInHierarchy changed.
        internal void Changed(bool was)
        {
            bool now = activeInHierarchy;
            if (was == now) return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Switch(now);
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.active) child.gameObject.Changed(was);
        }

        internal static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = (GameObject)source.Clone();
            map[source] = go;
            all.Add(go);
            go.components = source.components.Select(c => (Component)(map[c] = c.Clone())).ToList();
            go.transform.children = source.transform.children.Select(t => Copy(t.gameObject, map).transform).ToList();
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform p)
        {
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            gameObject.Changed(was);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, starting;

        internal override Object Clone()
        {
            var copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.starting = false;
            return copy;
        }

        internal void Switch(bool on)
        {
            if (!on)
            {
                Send("OnDisable");
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            Send("OnEnable");
            if (!starting)
            {
                starting = true;
                Engine.starts.Add(this);
            }
        }

        // Unity's messages reach private methods too.
        internal void Send(string message)
        {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            // DoNotWrapExceptions lets an exception in a message reach the caller, unlike Unity,
            // which logs it and carries on.
            if (m != null) m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(c);
            c.Resume();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.routines.Where(c => c.owner == this && c.routine == routine).ToArray()) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.routines.Where(c => c.owner == this).ToArray()) c.Stop();
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool stopped;

        internal void Resume()
        {
            if (!routine.MoveNext())
            {
                Stop();
                return;
            }
            // Only WaitForSeconds delays here; any other yielded value resumes on the next frame,
            // unlike Unity, which also waits for a yielded Coroutine to finish.
            var wait = routine.Current as WaitForSeconds;
            resumeAt = Time.time + (wait != null ? wait.seconds : 0);
        }

        internal void Stop()
        {
            stopped = true;
            Engine.routines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The host's player loop (not in Unity): one call a frame.
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();

        /// <summary>
        /// No Update or LateUpdate messages are sent here, unlike Unity, which calls them every
        /// frame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            float scaled = deltaTime * Time.timeScale;
            Time.time += scaled;
            foreach (MonoBehaviour b in starts.ToArray())
                if (b.destroyed || b.gameObject.activeInHierarchy)
                {
                    starts.Remove(b);
                    if (!b.destroyed) b.Send("Start");
                }
            foreach (Coroutine c in routines.ToArray())
                if (c.owner.destroyed) c.Stop();
                else if (!c.stopped && Time.time >= c.resumeAt - 0.0001f) c.Resume();
            DG.Tweening.Tween.UpdateAll(scaled);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Round(float f) { return (float)Math.Round(f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }
    }

    public class Sprite : Object { }

    public class Animator : Component
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        internal override Object Clone()
        {
            var copy = (Animator)base.Clone();
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }

        public override string ToString() { return text; }
    }

    // Reads Resources/<path>.* beside the program, whatever the extension.
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(TextAsset)); }

        /// <summary>
        /// The type argument is ignored and any matching file becomes a TextAsset, unlike Unity,
        /// which returns an asset of the asked type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    // Kept in the file that PLAYERPREFS_PATH names, else in the user's config folder.
    public static class PlayerPrefs
    {
        static string loadedPath;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "wordgame", "playerprefs.txt");
                if (path != loadedPath)
                {
                    loadedPath = path;
                    values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            var lines = Values.Select(kv => kv.Key + "\t" + kv.Value).ToArray();
            Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
            File.WriteAllLines(loadedPath, lines);
        }
    }

    public enum SystemLanguage { Unknown, Belarusian, Russian, Ukrainian }

    public static class Application
    {
        public static string identifier { get; set; }

        // From the OS language: LANG=ru_RU.UTF-8 gives Russian.
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch ((Environment.GetEnvironmentVariable("LANG") ?? "").Split('_', '.')[0])
                {
                    case "be": return SystemLanguage.Belarusian;
                    case "ru": return SystemLanguage.Russian;
                    case "uk": return SystemLanguage.Ukrainian;
                    // Every other language gives Unknown here, where Unity names many more, such
                    // as English.
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        // There is no store here: the URL is printed.
        public static void OpenURL(string url) { Console.WriteLine("[open " + url + "]"); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Slider : MonoBehaviour
    {
        public float minValue, maxValue = 1;
        public bool wholeNumbers;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        float current;

        // Clamped, rounded when wholeNumbers; a change calls the listeners.
        public float value
        {
            get { return current; }
            set
            {
                float v = Math.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Action<int> builder; // set by the host: builds the scene of a build index (not in Unity)

        // Destroys every object of the loaded scene and builds the scene again.
        public static void LoadScene(int sceneBuildIndex)
        {
            // The old scene is destroyed and the new one built at once, unlike Unity, where
            // LoadScene completes in the next frame.
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.transform.parent == null) Object.Destroy(go);
            builder(sceneBuildIndex);
        }
    }
}
