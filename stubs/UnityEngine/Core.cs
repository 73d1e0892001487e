// Stand-in for the Unity engine's object model and frame loop (headless, no rendering): the
// GameObject/Component hierarchy, the MonoBehaviour lifecycle and coroutines, stepped by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>
        /// The delay argument is ignored here, unlike Unity, which destroys the object after that
        /// many seconds. A component is removed at once, with OnDestroy called right away, while
        /// Unity waits until the end of the frame for components as well.
        /// </summary>
        public static void Destroy(Object obj, float delay = 0f)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go != null) { Engine.DestroyAtFrameEnd(go); return; }
            var c = obj as Component;
            if (c != null) { c.gameObject.RemoveComponent(c); return; }
            obj.destroyed = true;
        }
        /// <summary>
        /// In this stub a GameObject passed here still waits for the end of the frame, because
        /// Destroy defers it. Unity destroys the object at once.
        /// </summary>
        public static void DestroyImmediate(Object obj) { Destroy(obj); }
        /// <summary>
        /// Does nothing in this stub. Unity marks the object so that it survives a scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>()
                .Concat(Engine.All().Where(g => g.activeInHierarchy).OfType<T>()).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
        /// <summary>
        /// worldPositionStays is ignored in this stub, and the copy keeps its local values as if
        /// false were passed.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, parent); }
        /// <summary>
        /// The position and rotation are ignored in this stub. The copy keeps the original's
        /// transform values and has no parent, whereas Unity places the copy at the given pose.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null); }
        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, unlike Unity, where only UI objects have
            // one and others have a plain Transform.
            var t = new RectTransform();
            t.gameObject = this;
            Components.Add(t);
            Engine.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform { get { return (Transform)Components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// The tag starts as null in this stub, unlike Unity, where a new object is tagged
        /// "Untagged".
        /// </summary>
        public string tag { get; set; }
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        internal void SetActiveSilently(bool value) { active = value; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Engine.ActiveBehaviours(this).ToList();
            active = value;
            if (value) Engine.Activate(this);
            else foreach (var b in before) Engine.Disable(b);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Components.Add(c);
            if (activeInHierarchy) Engine.Activate(this);
            return c;
        }
        internal void RemoveComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null) Engine.Disable(b);
            Engine.Call(c, "OnDestroy");
            c.destroyed = true;
            Components.Remove(c);
        }
        internal void DestroyNow()
        {
            foreach (Transform child in transform.Children.ToList()) child.gameObject.DestroyNow();
            foreach (var c in Components.ToList()) if (!(c is Transform)) RemoveComponent(c);
            if (transform.parent != null) transform.parent.Children.Remove(transform);
            destroyed = true;
            Engine.Unregister(this);
        }

        public T GetComponent<T>() { return Components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return Components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return Components.OfType<T>().ToArray(); }
        // Activity counts below this object only, so a hidden screen or dialog still finds its own
        // parts (the menu finds a hidden screen's animator, a dialog its new button's label).
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return transform.Descendants().Where(t => includeInactive || ActiveBelow(t))
                .SelectMany(t => t.gameObject.Components.OfType<T>()).FirstOrDefault();
        }
        private bool ActiveBelow(Transform t) { return t == transform || (t.gameObject.activeSelf && ActiveBelow(t.parent)); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Descendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.Components.OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        /// <summary>
        /// Only an exact name matches here. Unity also accepts a '/'-separated path of names.
        /// </summary>
        public static GameObject Find(string name) { return Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.All().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
    }

    public class Component : Object
    {
        private GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public new string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) Engine.Activate(gameObject); else Engine.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;
        internal readonly List<Coroutine> Routines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float>> Invokes = new List<KeyValuePair<string, float>>();
        internal readonly Dictionary<string, float> Repeats = new Dictionary<string, float>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine, this);
            Routines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = value == null ? Engine.Find(GetType(), methodName) : GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var c = StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
            c.Name = methodName;
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.Done = true; Routines.Remove(routine); } }
        // As in Unity, a name stops only the coroutines started by that name.
        public void StopCoroutine(string methodName) { foreach (var c in Routines.Where(c => c.Name == methodName).ToList()) StopCoroutine(c); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Routines.Where(c => c.Root == routine).ToList()) StopCoroutine(c); }
        public void StopAllCoroutines() { foreach (var c in Routines.ToList()) StopCoroutine(c); }

        public void Invoke(string methodName, float time) { Invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invoke(methodName, time); Repeats[methodName] = repeatRate; }
        public void CancelInvoke() { Invokes.Clear(); Repeats.Clear(); }
        public void CancelInvoke(string methodName) { Invokes.RemoveAll(i => i.Key == methodName); Repeats.Remove(methodName); }
        public bool IsInvoking(string methodName) { return Invokes.Any(i => i.Key == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of nested enumerators stepped once a frame.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator Root;
        internal string Name;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour owner;
        private object waitingFor;
        internal bool Done;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            Root = routine;
            this.owner = owner;
            stack.Push(routine);
        }

        private bool Waiting()
        {
            var w = waitingFor;
            if (w == null) return false;
            if (w is WaitForSeconds) return Time.time < ((WaitForSeconds)w).Until;
            if (w is Coroutine) return !((Coroutine)w).Done;
            if (w is CustomYieldInstruction) return ((CustomYieldInstruction)w).keepWaiting;
            if (w is WWW) return !((WWW)w).isDone;
            if (w is AsyncOperation) return !((AsyncOperation)w).isDone;
            return false;
        }

        internal void Step()
        {
            if (Done || Waiting()) return;
            waitingFor = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) ((WaitForSeconds)y).Until = Time.time + ((WaitForSeconds)y).Seconds;
                waitingFor = y;
                if (Waiting()) return;
                // WaitForEndOfFrame and WaitForFixedUpdate resume only on the next frame's
                // coroutine pass in this stub. Unity resumes WaitForEndOfFrame at the end of the
                // same frame and WaitForFixedUpdate after the next physics step.
                if (y == null || y is WaitForEndOfFrame || y is WaitForFixedUpdate) return;
                waitingFor = null;
            }
            Done = true;
            owner.Routines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    /// <summary>
    /// The host's frame loop: what the Unity player does between frames. A host creates the scene's
    /// GameObjects and calls Step (or Run) to advance frames.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        public static int FrameCount { get; private set; }

        internal static IEnumerable<GameObject> All() { return objects.ToList(); }
        internal static void Register(GameObject go) { objects.Add(go); }
        // Like Unity, Destroy of a GameObject takes effect at the end of the frame.
        private static readonly List<GameObject> doomed = new List<GameObject>();
        internal static void DestroyAtFrameEnd(GameObject go) { if (!doomed.Contains(go)) doomed.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); }
        // Answers from outside the scene (a store's purchase dialog) that arrive on the next frame.
        private static readonly List<Action> nextFrame = new List<Action>();
        internal static void OnNextFrame(Action action) { nextFrame.Add(action); }

        internal static IEnumerable<MonoBehaviour> ActiveBehaviours(GameObject root)
        {
            return root.transform.Descendants().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.Components.OfType<MonoBehaviour>()).Where(b => b.enabled);
        }

        internal static MethodInfo Find(Type type, string method)
        {
            string key = type.FullName + "." + method;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            return m;
        }

        internal static void Call(Component c, string method)
        {
            var m = Find(c.GetType(), method);
            if (m == null) return;
            try
            {
                var r = m.Invoke(c, null);
                if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Awake, then OnEnable, for every behaviour under go that has become active.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var b in ActiveBehaviours(go).ToList())
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (!b.onEnabled && b.enabled && b.gameObject.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
            }
        }

        internal static void Disable(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.onEnabled) return;
            mb.onEnabled = false;
            // Coroutines stop here even when only enabled is set to false. Unity keeps a disabled
            // behaviour's coroutines running and stops them only when its GameObject is
            // deactivated or the behaviour is destroyed.
            mb.StopAllCoroutines();
            Call(mb, "OnDisable");
        }

        /// <summary>One frame: Start for new behaviours, Update, Invoke, coroutines, LateUpdate.</summary>
        public static void Step()
        {
            FrameCount++;
            Time.Advance();
            var answers = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var answer in answers) answer();
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && b.onEnabled).ToList();
            foreach (var b in live.Where(b => !b.started && !b.destroyed)) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per Step here. Unity runs it on a fixed timestep, so a
            // frame may see zero, one or several calls.
            foreach (var b in live.Where(Alive)) Call(b, "FixedUpdate");
            foreach (var b in live.Where(Alive)) Call(b, "Update");
            foreach (var b in live.Where(Alive))
            {
                foreach (var i in b.Invokes.Where(i => i.Value <= Time.time).ToList())
                {
                    b.Invokes.Remove(i);
                    float rate;
                    if (b.Repeats.TryGetValue(i.Key, out rate)) b.Invokes.Add(new KeyValuePair<string, float>(i.Key, i.Value + rate));
                    Call(b, i.Key);
                }
                foreach (var c in b.Routines.ToList()) if (Alive(b)) c.Step();
            }
            foreach (var b in live.Where(Alive)) Call(b, "LateUpdate");
            foreach (var go in doomed.ToList()) go.DestroyNow();
            doomed.Clear();
        }

        private static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        /// <summary>Steps frames until the condition holds or the frame limit is reached.</summary>
        public static bool Run(Func<bool> until, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (until()) return true;
                Step();
                // While a request is out, a frame takes real time, as it would on a device.
                if (WWW.Pending > 0) System.Threading.Thread.Sleep(10);
            }
            return until();
        }

        /// <summary>Destroys every GameObject, so a host or test can build a new scene.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) if (go.transform.parent == null) go.DestroyNow();
            objects.Clear();
            doomed.Clear();
            nextFrame.Clear();
        }

        internal static Object Clone(Object original, Transform parent)
        {
            var go = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var copy = CloneTree(go, map);
            foreach (var pair in map.ToList()) if (pair.Value is Component && !(pair.Value is Transform)) Remap((Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            Activate(copy);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject go, Dictionary<object, object> map)
        {
            var copy = new GameObject(go.name + "(Clone)");
            copy.tag = go.tag;
            copy.SetActiveSilently(go.activeSelf);
            map[go] = copy;
            map[go.transform] = copy.transform;
            ((RectTransform)copy.transform).CopyFrom(go.transform);
            foreach (var c in go.Components.Skip(1))
            {
                var cc = (Component)CloneComponent(c);
                cc.gameObject = copy;
                copy.Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in go.transform.Children) CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static object CloneComponent(Component c)
        {
            // MemberwiseClone copies every field shallowly, private and non-serialized ones
            // included. Unity's Instantiate copies only serialized fields and leaves the others at
            // their defaults.
            var cc = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
            var mb = cc as MonoBehaviour;
            if (mb != null)
            {
                mb.awoken = mb.started = mb.onEnabled = false;
                typeof(MonoBehaviour).GetField("Routines", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mb, new List<Coroutine>());
                typeof(MonoBehaviour).GetField("Invokes", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mb, new List<KeyValuePair<string, float>>());
                typeof(MonoBehaviour).GetField("Repeats", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mb, new Dictionary<string, float>());
            }
            return cc;
        }

        private static void Remap(Component c, Dictionary<object, object> map)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    object mapped;
                    if (v != null && map.TryGetValue(v, out mapped)) f.SetValue(c, mapped);
                    else if (v is Events.UnityEventBase) f.SetValue(c, Activator.CreateInstance(v.GetType()));
                }
            }
        }
    }
}
