// Stand-in for the Unity engine: objects, game objects and components, as the scripts of src/
// use them. A plain stand-in that lets those scripts run; it draws nothing and plays nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastID;
        internal readonly int id = ++lastID;
        internal bool destroyed;
        public string name;

        // A destroyed object reads as null, as in Unity.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => id;
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.localPosition, original.transform.localRotation);

        /// <summary>
        /// Copies the object with its children and components. Public and [SerializeField] fields are
        /// copied, references into the copied hierarchy pointing at the copies; other fields keep the
        /// values a new script starts with.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Copy(original, null, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            // Unity's copy skips [NonSerialized] and unserializable fields and deep-copies
            // [Serializable] plain classes; this loop copies each public or [SerializeField] field
            // of any type, rebuilding only arrays and lists, so other reference-type values are
            // shared between original and copy.
            foreach (var pair in copies)
                if (pair.Key is Component c && !(c is Transform))
                    for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                        foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                                f.SetValue(pair.Value, Remap(f.GetValue(c), copies));
            foreach (var made in copies.Values)
                if (made is MonoBehaviour b)
                    Engine.Call(b, "Awake");
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var rect = original.transform as RectTransform;
            var copy = new GameObject(original.name, rect == null ? Type.EmptyTypes : new[] { typeof(RectTransform) }) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            var t = copy.transform;
            t.SetParent(parent, false);
            t.localPosition = original.transform.localPosition;
            t.localRotation = original.transform.localRotation;
            t.localScale = original.transform.localScale;
            if (rect != null)
                ((RectTransform)t).anchoredPosition = rect.anchoredPosition;
            foreach (var c in original.components)
                if (!(c is Transform))
                    copies[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            for (int i = 0; i < original.transform.childCount; i++)
                Copy(original.transform.GetChild(i).gameObject, t, copies);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case Object o:
                    return copies.TryGetValue(o, out var copy) ? copy : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(Remap(array.GetValue(i), copies), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                        newList.Add(Remap(item, copies));
                    return newList;
                default:
                    return value;
            }
        }

        /// <summary>Removes the object at the end of the frame, or t seconds later.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((obj, Time.time + t));

        /// <summary>
        /// Unity keeps only root objects and warns for a child; this stub marks the root of
        /// whatever it is given, so a child's whole hierarchy survives a scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).transform.root.gameObject.keptOnLoad = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad, isAsset;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (var type in components)
                if (type != typeof(RectTransform))
                    AddComponent(type);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only deactivation sends anything here; Unity also calls OnEnable when an object
            // becomes active in the hierarchy.
            if (!value && activeInHierarchy)
                Engine.SendDisable(this);
            active = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = Attach((Component)Activator.CreateInstance(type));
            if (component is MonoBehaviour b)
                Engine.Call(b, "Awake");
            return component;
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T found)
                    return found;
            return default;
        }

        /// <summary>This object's components first, then its active children's, depth first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            foreach (var c in go.components)
                if (c is T t)
                    found.Add(t);
            for (int i = 0; i < go.transform.childCount; i++)
                if (go.transform.GetChild(i).gameObject.activeSelf)
                    Collect(go.transform.GetChild(i).gameObject, found);
        }

        /// <summary>Calls the named method, private or public, on every script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour b)
                    Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so setting it calls nothing, where Unity's enabled property calls
        /// OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield now, and on from there as its waits end.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        /// <summary>Stops the coroutine that StartCoroutine returned.</summary>
        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int wakeFrame;
        internal float wakeTime;

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
                return;
            }
            wakeFrame = Time.frameCount + 1;
            wakeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Resumes the coroutine at the end of the next frame.</summary>
    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) => this.header = header;
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) => this.tooltip = tooltip;
    }
}
