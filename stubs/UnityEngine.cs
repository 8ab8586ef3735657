// Stand-in for the Unity engine (UnityEngine), so that the scripts in src/ build and run on .NET:
// only the members that src/, player/ and tests/ call. It renders nothing; Scene runs the frames.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => obj is not null && !obj.IsDestroyed;
        internal virtual bool IsDestroyed => destroyed;

        public static T FindFirstObjectByType<T>() where T : Object =>
            Scene.objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unlike Unity, the clone is not made a child of parent, which is ignored. Its components
        /// are shallow copies, so a list field is shared with the original rather than duplicated.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            foreach (Component c in original.components) copy.components.Add(c.CopyTo(copy));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Takes effect at the end of the frame, as in Unity.
        public static void Destroy(Object obj)
        {
            // Destroying a component only flags that component, while IsDestroyed and the scene
            // read its GameObject, so the component stays in place. In Unity, destroying a
            // component removes just that component.
            if (obj is not null) Scene.doomed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; } = new Transform();

        // A prefab is kept out of the scene: it is never found and its scripts never run.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            if (!prefab) Scene.objects.Add(this);
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is called here, unlike Unity, which calls Awake during
            // AddComponent. Scripts first run in Start, on the next Scene.Frame.
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name => gameObject.name;
        internal override bool IsDestroyed => gameObject.destroyed;

        internal Component CopyTo(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class MonoBehaviour : Component { }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }

    public enum KeyCode { C, X, Z, Space, LeftShift, LeftArrow, RightArrow, DownArrow }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        /// <summary>
        /// NextSingle returns values in [0, 1), while Unity's Random.value can also return 1. A
        /// given seed does not give Unity's sequence.
        /// </summary>
        public static float value => random.NextSingle();
        public static void InitState(int seed) => random = new System.Random(seed);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogWarning(object message) => System.Console.WriteLine(message);
    }

    /// <summary>The engine's frame loop over the GameObjects of the one scene.</summary>
    public static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        public static IEnumerable<GameObject> Objects => objects;

        public static void Clear()
        {
            objects.Clear();
            doomed.Clear();
            started.Clear();
            Input.held.Clear();
            Input.before.Clear();
        }

        /// <summary>One frame of the given length with these keys held: Start where not yet
        /// called, then Update, then the destroys of the frame. What it makes starts next frame.</summary>
        public static void Frame(float deltaTime, IEnumerable<KeyCode> keys)
        {
            Time.deltaTime = deltaTime;
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            List<MonoBehaviour> scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour s in scripts)
            {
                if (started.Add(s)) Call(s, "Start");
            }
            foreach (MonoBehaviour s in scripts) Call(s, "Update");
            foreach (Object o in doomed)
            {
                o.destroyed = true;
                objects.Remove(o as GameObject);
            }
            doomed.Clear();
        }

        static void Call(MonoBehaviour script, string method)
        {
            MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                System.Console.WriteLine(e.InnerException);
            }
        }
    }

    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z);

    public record struct Vector2Int(int x, int y);

    public record struct Vector3Int(int x, int y)
    {
        public static implicit operator Vector3(Vector3Int v) => new Vector3(v.x, v.y, 0);
    }

    public record struct Color(float r, float g, float b, float a);

    public record struct Color32(byte r, byte g, byte b, byte a)
    {
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Degrees, turned about z, then x, then y, as Unity does.
        public static Quaternion Euler(float x, float y, float z)
        {
            float r = System.MathF.PI / 360;
            float cx = System.MathF.Cos(x * r), sx = System.MathF.Sin(x * r);
            float cy = System.MathF.Cos(y * r), sy = System.MathF.Sin(y * r);
            float cz = System.MathF.Cos(z * r), sz = System.MathF.Sin(z * r);
            return new Quaternion(cz * cy * sx + cx * sy * sz, cz * cx * sy - cy * sx * sz,
                cx * cy * sz - cz * sy * sx, cx * cy * cz + sx * sy * sz);
        }
    }
}
