// Stand-in for the Unity engine, which can't run here: only what src/ calls, plus the host's part
// (Host: scenes built from code, one Frame call a frame, held keys, axis-aligned box physics).
// No rendering, sound, animation, gravity or rigid-body motion.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode { W, A, S, D, Space, LeftShift, E, Q, L, Escape }
    public enum ForceMode { VelocityChange }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            float s = MathF.Sin(degrees * MathF.PI / 360);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(degrees * MathF.PI / 360));
        }
        // Turns about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
        // Faces along forward with world up; a zero vector gives identity.
        public static Quaternion LookRotation(Vector3 forward)
        {
            float length = forward.magnitude;
            if (length == 0) return identity;
            return Euler(-MathF.Asin(forward.y / length) * 180 / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0);
        }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1, u = 1 - t;
            var q = new Quaternion(u * a.x + sign * t * b.x, u * a.y + sign * t * b.y, u * a.z + sign * t * b.z, u * a.w + sign * t * b.w);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction * (1 / direction.magnitude); }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        // Clones original's object (without children) into the scene as "<name>(Clone)"; for a
        // component, returns the clone's component in the same place.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
            clone.transform.localScale = source.transform.localScale;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var c in source.components.Skip(1))
            {
                // Unity copies serialized fields and remaps references inside the cloned object to
                // the clone; this shallow copy keeps every reference pointing at the original's
                // objects.
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            return original is GameObject ? clone as T : clone.components[source.components.IndexOf(original as Component)] as T;
        }

        // The object leaves the scene at the end of the frame.
        public static void Destroy(Object obj) => Host.destroying.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        public Transform transform => (Transform)components[0];

        // A prefab stays out of the scene; Instantiate puts its clones in.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            if (!prefab) Host.objects.Add(this);
        }
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine that could later be stopped.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Resume(routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal Vector3 half => new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, size.z * transform.localScale.z) * 0.5f;
    }

    public class Collision { }

    public class Animator : Component
    {
        // The last state played or trigger set, for the host to show.
        public string last;
        public void Play(string stateName) => last = stateName;
        public void SetTrigger(string name) => last = name;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        float end;
        public bool isPlaying => Time.time < end;
        public void Play() => end = Time.time + clip.length;
    }

    public static class Time
    {
        /// <summary>
        /// A settable field fixed at 0.02 unless code changes it, where Unity's is read-only and
        /// measured each frame.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = held;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }

    public static class Physics
    {
        // True when the ray enters a box within maxDistance; a box holding the ray's start is left out.
        public static bool Raycast(Ray ray, float maxDistance)
        {
            foreach (var box in Host.Boxes())
            {
                Vector3 center = box.transform.position, half = box.half;
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i] - center[i], d = ray.direction[i], h = half[i];
                    inside &= Math.Abs(o) < h;
                    if (d == 0) { if (Math.Abs(o) > h) far = -1; continue; }
                    float t1 = (-h - o) / d, t2 = (h - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far) return true;
            }
            return false;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + random.Next(0x1000001) / (float)0x1000000 * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    // The host's part: what Unity's player does around the scripts.
    public static class Host
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string scene;
        internal static string loading;
        internal static readonly List<Object> destroying = new List<Object>();
        static readonly List<(IEnumerator routine, float at)> routines = new List<(IEnumerator, float)>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        // Ends the scene's objects and runs the builder of the scene named.
        public static void Load(string name)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            routines.Clear();
            touching.Clear();
            scene = name;
            scenes[name]();
        }

        // One frame of Time.deltaTime with these keys held, and the object named click clicked.
        public static void Frame(IEnumerable<KeyCode> keys, string click = null)
        {
            Time.time += Time.deltaTime;
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            foreach (var b in Behaviours(false).Where(started.Add)) Call(b, "Start");
            // FixedUpdate runs exactly once per frame here, before contacts and Update. Unity may
            // run it zero or several times per frame.
            foreach (var b in Behaviours(true)) Call(b, "FixedUpdate");
            Contacts();
            if (click != null && GameObject.Find(click) is GameObject clicked) Send(clicked, "OnMouseDown");
            foreach (var b in Behaviours(true)) Call(b, "Update");
            foreach (var r in routines.ToList().Where(r => Time.time + 0.001f >= r.at))
            {
                routines.Remove(r);
                Resume(r.routine);
            }
            foreach (var o in destroying)
            {
                o.destroyed = true;
                objects.Remove(o as GameObject);
            }
            destroying.Clear();
            if (loading != null) Load(loading);
            loading = null;
        }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        static List<MonoBehaviour> Behaviours(bool startedOnly) =>
            objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => !startedOnly || started.Contains(b)).ToList();

        internal static List<BoxCollider> Boxes() => objects.SelectMany(o => o.components.OfType<BoxCollider>()).ToList();

        static void Call(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

        static void Send(GameObject o, string message, params object[] args)
        {
            foreach (var b in o.components.OfType<MonoBehaviour>().ToList()) Call(b, message, args);
        }

        // Trigger and collision messages for boxes that begin or go on overlapping.
        static void Contacts()
        {
            var boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    Vector3 d = a.transform.position - b.transform.position, reach = a.half + b.half;
                    if (Enumerable.Range(0, 3).Any(k => Math.Abs(d[k]) >= reach[k])) continue;
                    now.Add((a, b));
                    bool was = touching.Contains((a, b));
                    // Any overlapping pair counts here, with no Rigidbody required as Unity
                    // requires. OnTriggerExit, OnCollisionStay and OnCollisionExit are never sent,
                    // and the Collision passed carries no data.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, was ? "OnTriggerStay" : "OnTriggerEnter", b);
                        Send(b.gameObject, was ? "OnTriggerStay" : "OnTriggerEnter", a);
                    }
                    else if (!was)
                    {
                        Send(a.gameObject, "OnCollisionEnter", new Collision());
                        Send(b.gameObject, "OnCollisionEnter", new Collision());
                    }
                }
            touching = now;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName) => Host.loading = sceneName;
    }
}
