// Stand-in for the Unity engine: the frame that the host runs, messages by name, physics between
// box colliders, Time, Input and Debug.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's part: runs frames over the objects of the scene, and clears the world.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Marks an object as a prefab: an asset that frames don't run, for Instantiate to copy.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isAsset = true;
            return go;
        }

        /// <summary>The live objects of the scene, prefabs left out.</summary>
        public static IEnumerable<GameObject> SceneObjects() => objects.Where(InScene).ToList();

        static bool InScene(GameObject go) => !go.transform.root.gameObject.isAsset;

        static bool Runs(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && InScene(b.gameObject);

        static IEnumerable<T> Live<T>() where T : Component =>
            components.OfType<T>().ToList().Where(c => !c.destroyed && c.gameObject.activeInHierarchy && InScene(c.gameObject));

        /// <summary>Removes every object, DontDestroyOnLoad ones too, and starts time again.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                Kill(go);
            coroutines.Clear();
            destroys.Clear();
            touching.Clear();
            Time.frameCount = 0;
            Time.time = 0;
            Input.ReleaseAll();
            Input.EndFrame();
        }

        /// <summary>
        /// One frame: Start, FixedUpdate, physics, Update, coroutines that are due, rendering, then
        /// the Destroys that are due. Time advances by one fixed step.
        /// </summary>
        public static void RunFrame()
        {
            Time.time = (float)(Time.frameCount * (double)Time.deltaTime);
            foreach (var b in Live<MonoBehaviour>())
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            Broadcast("FixedUpdate");
            Physics();
            Broadcast("Update");
            foreach (var c in coroutines.ToArray())
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(c);
                else if (coroutines.Contains(c) && Time.frameCount >= c.wakeFrame && Time.time >= c.wakeTime - 1e-4f)
                    c.Step();
            foreach (var camera in Live<Camera>().Where(Runs))
            {
                Camera.current = camera;
                foreach (var renderer in Live<Renderer>())
                    renderer.gameObject.SendMessage("OnWillRenderObject", null);
                foreach (var b in Live<MonoBehaviour>().Where(Runs))
                    Call(b, "OnRenderObject");
                Camera.current = null;
            }
            foreach (var due in destroys.Where(d => d.time <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(due);
                Kill(due.target);
            }
            Input.EndFrame();
            Time.frameCount++;
        }

        static void Broadcast(string message)
        {
            foreach (var b in Live<MonoBehaviour>())
                if (Runs(b) && b.started)
                    Call(b, message);
        }

        /// <summary>
        /// Rigidbodies move by their velocity; overlapping boxes send OnTriggerEnter, OnTriggerStay
        /// and OnTriggerExit where either is a trigger, and OnCollisionEnter where neither is.
        /// </summary>
        static void Physics()
        {
            foreach (var rb in Live<Rigidbody>())
                rb.transform.position += rb.velocity * Time.deltaTime;
            var colliders = Live<Collider>().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    bool entered = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (entered)
                            Both(a, b, "OnTriggerEnter", x => x);
                        Both(a, b, "OnTriggerStay", x => x);
                    }
                    else if (entered)
                        Both(a, b, "OnCollisionEnter", x => new Collision(x));
                }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && a && b
                    && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                    Both(a, b, "OnTriggerExit", x => x);
            touching = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 p = a.transform.position - b.transform.position, s = (a.size + b.size) * 0.5f;
            return Math.Abs(p.x) < s.x && Math.Abs(p.y) < s.y && Math.Abs(p.z) < s.z;
        }

        static void Both(Collider a, Collider b, string message, Func<Collider, object> about)
        {
            a.gameObject.SendMessage(message, about(b));
            b.gameObject.SendMessage(message, about(a));
        }

        /// <summary>Calls the script's method of that name, private or public, if it has one.</summary>
        internal static void Call(MonoBehaviour target, string method, object value = null)
        {
            int arity = value == null ? 0 : 1;
            var key = (target.GetType(), method, arity);
            if (!methods.TryGetValue(key, out var found))
            {
                for (var type = target.GetType(); found == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == arity);
                methods[key] = found;
            }
            found?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new[] { value }, null);
        }

        internal static void SendDisable(GameObject go)
        {
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>())
                if (b.enabled)
                    Call(b, "OnDisable");
        }

        /// <summary>Destroys an object now: a game object with its children, or one component.</summary>
        internal static void Kill(Object target)
        {
            if (!target)
                return;
            if (target is Component c)
            {
                if (c is MonoBehaviour b && b.enabled && c.gameObject.activeInHierarchy)
                    Call(b, "OnDisable");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
                return;
            }
            var go = (GameObject)target;
            if (go.activeInHierarchy)
                SendDisable(go);
            go.transform.SetParent(null, false);
            Forget(go);
        }

        static void Forget(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                components.Remove(c);
            }
            for (int i = 0; i < go.transform.childCount; i++)
                Forget(go.transform.GetChild(i).gameObject);
        }
    }

    public static class Time
    {
        /// <summary>Seconds since the first frame; a frame lasts one fixed step.</summary>
        public static float time { get; internal set; }
        public static float deltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>Buttons and axes by name, held as the host sets them.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> held = new Dictionary<string, float>();
        static Dictionary<string, float> before = new Dictionary<string, float>();

        public static void Hold(string name, float value = 1f) => held[name] = value;
        public static void ReleaseAll() => held.Clear();
        internal static void EndFrame() => before = new Dictionary<string, float>(held);

        public static float GetAxis(string axisName) => held.TryGetValue(axisName, out var value) ? value : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0f;

        /// <summary>True only in the frame the button went down.</summary>
        public static bool GetButtonDown(string buttonName) =>
            GetButton(buttonName) && !(before.TryGetValue(buttonName, out var value) && value != 0f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
