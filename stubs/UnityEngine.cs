// A plain stand-in for the Unity engine, which is not on these machines: only the members that the
// game's scripts call, and a frame loop (Engine) that does the engine's part. It draws nothing and has
// no physics: the host that builds the scene brings those.
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<int> LoadScene;   // the host's scene builder, given the scene's index
        public static float time;
        internal static readonly List<Transform> roots = new();
        internal static readonly List<(MonoBehaviour behaviour, string method, float due)> invokes = new();
        internal static readonly List<(GameObject gameObject, float due)> removals = new();
        internal static int pendingLevel = -1;

        // Every object active in the hierarchy, each one's children before itself.
        public static List<GameObject> Objects => roots.ToList().SelectMany(root => Tree(root.gameObject)).ToList();

        static IEnumerable<GameObject> Tree(GameObject g) =>
            g.activeSelf ? g.transform.children.SelectMany(child => Tree(child.gameObject)).Append(g) : [];

        // One frame: pending Awake, pending Start, Update, due Invokes, due removals, a pending level load.
        public static void Step(float seconds)
        {
            time += seconds;
            // Awake waits for the next Step after an object is made or activated, unlike Unity,
            // which calls it within Instantiate, AddComponent or SetActive.
            Each(b => !b.awoken, b => { b.awoken = true; b.Call("Awake"); });
            Each(b => b.awoken && !b.started && b.enabled, b => { b.started = true; b.Call("Start"); });
            Each(b => b.started && b.enabled, b => b.Call("Update"));
            foreach (var invoke in invokes.Where(i => i.due <= time).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(invoke);
                if (!invoke.behaviour.destroyed) invoke.behaviour.Call(invoke.method);
            }
            foreach (var removal in removals.Where(r => r.due <= time).ToList())
            {
                removals.Remove(removal);
                Remove(removal.gameObject);
            }
            if (pendingLevel < 0) return;
            foreach (var root in roots.Where(r => !r.gameObject.kept).ToList()) Remove(root.gameObject);
            Application.loadedLevel = pendingLevel;
            pendingLevel = -1;
            LoadScene(Application.loadedLevel);
        }

        static void Each(Func<MonoBehaviour, bool> due, Action<MonoBehaviour> call)
        {
            foreach (var b in Objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                if (b.gameObject.activeInHierarchy && due(b)) call(b);
        }

        static void Remove(GameObject g)
        {
            g.transform.parent = null;
            roots.Remove(g.transform);
            Mark(g);
        }

        static void Mark(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var child in g.transform.children) Mark(child.gameObject);
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        internal Object Copy() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = original.Clone(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj, float t = 0) => Engine.removals.Add((obj, Engine.time + t));

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal bool kept;
        internal readonly List<Component> components = new();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.roots.Add(transform);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, object value = null)
        {
            if (!components.OfType<MonoBehaviour>().ToList().Aggregate(false, (received, b) => b.Call(methodName, value) | received))
                Console.WriteLine($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(g => g.tag == tag).ToArray();

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.local = transform.local;
            copy.transform.rotation = transform.rotation;
            foreach (var component in components)
            {
                // This is a shallow copy: a field that points at an object inside the original
                // still points there. Unity's Instantiate instead points it at the matching object
                // in the copy.
                var copied = (Component)component.Copy();
                copied.gameObject = copy;
                if (copied is MonoBehaviour b) b.awoken = b.started = false;
                copy.components.Add(copied);
            }
            foreach (var child in transform.children.ToList()) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal Vector3 local;
        Transform parentTransform;
        internal readonly List<Transform> children = new();
        public Quaternion rotation;

        public Vector3 position
        {
            // Positions are plain offsets: no parent rotation or scale acts on them, unlike Unity,
            // where both change the world position.
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        public Transform parent
        {
            get => parentTransform;
            // The local offset is kept, so the world position shifts with the new parent, unlike
            // Unity's parent setter, which keeps the world position.
            set
            {
                (parentTransform == null ? Engine.roots : parentTransform.children).Remove(this);
                parentTransform = value;
                (value == null ? Engine.roots : value.children).Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void Translate(float x, float y, float z) => local += new Vector3(x, y, z);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        // Calls the named method, private or not, with value where it takes a parameter; false where there is none.
        internal bool Call(string method, object value = null)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : [value], null);
            return m != null;
        }
    }

    // Orthographic: the view is 2 x orthographicSize high and as wide as the screen's shape makes it.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            float height = 2 * orthographicSize, width = height * Screen.width / Screen.height;
            return transform.position + new Vector3((point.x - 0.5f) * width, (point.y - 0.5f) * height, point.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point) =>
            ViewportToWorldPoint(new Vector3(point.x / Screen.width, point.y / Screen.height, point.z));
    }

    public class SpriteRenderer : Component
    {
        public Color color = new(1, 1, 1, 1);
    }

    public class TrailRenderer : Component
    {
        public Color startColor, endColor;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object { }

    // Plays nothing: says on the console which clip it would play, unless the sound is off.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            if (AudioListener.volume > 0) Console.WriteLine("Sound: " + clip?.name);
        }

        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    // Kept while the program runs.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new();
        public static int GetInt(string key, int defaultValue) => values.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Application
    {
        public static event Action quitting;
        public static int loadedLevel { get; internal set; }

        // Takes effect at the end of the frame.
        public static void LoadLevel(int index) => Engine.pendingLevel = index;
        public static void OpenURL(string url) => Console.WriteLine("Opened URL: " + url);
        public static void Quit() => quitting?.Invoke();
    }

    public static class Screen
    {
        public static int width = 480, height = 800;
    }

    // Whatever the host last set: whether a touch is held, and where.
    public static class Input
    {
        public static bool touching;
        public static Vector3 mousePosition;
        public static bool GetMouseButton(int button) => touching;
    }

    public static class Random
    {
        static readonly System.Random source = new();
        public static int Range(int min, int max) => source.Next(min, max);
    }

    public struct Quaternion { }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color clear => default;
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
