// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour,
// Transform) and its frame loop. Unity is not on these machines: this plain stand-in only lets the
// game's scripts run; the host (the example, the tests) plays the engine's part through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// This stub destroys the object at once, children and OnDestroy included; Unity waits
        /// until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void Destroy(Object obj, float delay) => Engine.destroyTimers.Add((obj, delay));

        /// <summary>Copies a GameObject with its children and components; the copy has no parent.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<object, object>();
            // Only a GameObject can be copied in this stub; Unity also copies a component and
            // returns the copy's matching component.
            var copy = Engine.Clone((GameObject)(Object)original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
                            field.SetValue(component, mapped);
            return (T)(Object)copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object gets a RectTransform in this stub; in Unity only UI objects have one,
            // and others a plain Transform.
            transform = new RectTransform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable runs in this stub, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Awake waits for the next Frame in this stub; Unity calls it during AddComponent when the
        /// object is active.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.type) == null)
                    AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.go = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        /// <summary>Calls the method by name on every component of this object, private ones included.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var component in components.ToList())
            {
                var method = Engine.FindMethod(component.GetType(), methodName);
                if (method == null)
                    continue;
                var parameters = method.GetParameters();
                var args = parameters.Length == 0 ? null : new[] { Convert.ChangeType(value, parameters[0].ParameterType) };
                received = true;
                try { method.Invoke(component, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();

        [Obsolete("Property collider has been deprecated. Use GetComponent<Collider>() instead.")]
        public Collider collider => GetComponent<Collider>();

        internal Component ShallowCopy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float wait;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<(string method, float time)> invokes = new List<(string, float)>();
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public void Invoke(string methodName, float time) => invokes.Add((methodName, time));
        public void CancelInvoke() => invokes.Clear();
        public bool IsInvoking() => invokes.Count > 0;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            Engine.Step(this, coroutine);
            return coroutine;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting it re-parents and keeps the world position, as Unity does.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string childName) => children.FirstOrDefault(c => c.name == childName);

        /// <summary>
        /// Throws for a root object in this stub; Unity reorders it among the scene's roots.
        /// </summary>
        public void SetAsFirstSibling()
        {
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        /// <summary>
        /// Only the parents' offsets add up in this stub; Unity also applies the parents' rotation
        /// and scale.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 localEulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward => rotation * Vector3.forward;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    /// <summary>
    /// The host's handle on the engine: runs frames (Awake, Start, Update, Invoke timers, coroutines,
    /// delayed Destroy, tweens), holds the keys that are down, and clears the world between runs.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float delay)> destroyTimers = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        /// <summary>What the scripts threw during frames, as the engine's console shows it.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Any live object of that name, active or not.</summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

        /// <summary>Empties the world as a restart does: the next PlayerPrefs read loads its file again.</summary>
        public static void Clear()
        {
            PlayerPrefs.Forget();
            foreach (var o in objects.ToList())
                o.destroyed = true;
            objects.Clear();
            destroyTimers.Clear();
            KeysDown.Clear();
            Exceptions.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Time.timeScale = 1;
        }

        public static void Run(float seconds, float frameTime = 1f / 60f)
        {
            for (int i = 0; i < Math.Round(seconds / frameTime); i++)
                Frame(frameTime);
        }

        public static void Frame(float frameTime = 1f / 60f)
        {
            Time.deltaTime = frameTime * Time.timeScale;
            Time.unscaledTime += frameTime;
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (var b in Live())
                    if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                foreach (var b in Live())
                    if (!b.started && b.enabled) { b.started = progress = true; Call(b, "Start"); }
            }
            foreach (var b in Live())
                if (b.started && b.enabled) Call(b, "Update");
            foreach (var b in Live())
            {
                var pending = b.invokes;
                b.invokes = new List<(string, float)>();
                foreach (var (method, time) in pending)
                    if (time - Time.deltaTime > 0) b.invokes.Add((method, time - Time.deltaTime));
                foreach (var (method, time) in pending)
                    if (time - Time.deltaTime <= 0) Call(b, method);
                foreach (var c in b.coroutines.ToList())
                    if ((c.wait -= Time.deltaTime) <= 0) Step(b, c);
            }
            for (int i = destroyTimers.Count - 1; i >= 0; i--)
            {
                var (obj, delay) = destroyTimers[i];
                destroyTimers[i] = (obj, delay - Time.deltaTime);
                if (delay - Time.deltaTime <= 0) { destroyTimers.RemoveAt(i); Destroy(obj); }
            }
            DG.Tweening.DOTween.Update(frameTime);
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        internal static void Step(MonoBehaviour owner, Coroutine c)
        {
            if (!c.routine.MoveNext())
                owner.coroutines.Remove(c);
            else
                c.wait = c.routine.Current is WaitForSeconds w ? w.seconds : 0;
        }

        static void Call(MonoBehaviour b, string name)
        {
            if (b.destroyed) return;
            try { FindMethod(b.GetType(), name)?.Invoke(b, null); }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is GameObject go) || go.destroyed) return;
            for (int i = go.transform.childCount - 1; i >= 0; i--)
                Destroy(go.transform.GetChild(i).gameObject);
            foreach (var b in go.components.OfType<MonoBehaviour>())
                if (b.awoken) Call(b, "OnDestroy");
            foreach (var component in go.components)
                component.destroyed = true;
            go.destroyed = true;
            go.transform.parent = null;
            objects.Remove(go);
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            var (from, to) = ((RectTransform)source.transform, (RectTransform)copy.transform);
            (to.localPosition, to.rotation, to.localScale, to.anchoredPosition, to.sizeDelta) =
                (from.localPosition, from.rotation, from.localScale, from.anchoredPosition, from.sizeDelta);
            to.parent = parent;
            map[source] = copy;
            map[from] = to;
            foreach (var component in source.components.Skip(1))
            {
                var c = component.ShallowCopy();
                c.go = copy;
                if (c is MonoBehaviour b)
                {
                    b.awoken = b.started = false;
                    b.invokes = new List<(string, float)>();
                    b.coroutines = new List<Coroutine>();
                }
                copy.components.Add(c);
                map[component] = c;
            }
            for (int i = 0; i < source.transform.childCount; i++)
                Clone(source.transform.GetChild(i).gameObject, to, map);
            return copy;
        }
    }
}
