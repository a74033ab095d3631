// Stand-in for Unity's object model (Object, GameObject, components, scripts): not the real Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        internal virtual bool IsDead => destroyed;

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static Object FindObjectOfType(Type type)
        {
            foreach (var c in Engine.components)
            {
                if (!c.IsDead && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDead;
            bool bNull = b is null || b.IsDead;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// This is plain reference equality, so a destroyed object is not Equals(null) here, unlike
        /// the == operator above. Unity's Equals, like its ==, treats a destroyed object as equal
        /// to null.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool selfActive = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            foreach (var go in Subtree()) Engine.Sync(go);
        }

        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!Engine.building && activeInHierarchy) Engine.Enable(c);
            return c;
        }

        // Adding a RectTransform replaces the plain Transform, as in Unity.
        Transform ReplaceTransform(Type type)
        {
            var old = transform;
            if (type == old.GetType() || !type.IsSubclassOf(old.GetType())) return old;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.go = this;
            t.TakeOver(old);
            components[components.IndexOf(old)] = t;
            Engine.components[Engine.components.IndexOf(old)] = t;
            old.destroyed = true;
            transform = t;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        // Self first, then children depth first; only active objects unless asked otherwise.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in Subtree())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                {
                    if (c is T t) list.Add(t);
                }
            }
            return list.ToArray();
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            Collect(transform, list);
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var child in t.children) Collect(child, list);
        }

        /// <summary>
        /// Any tag string is accepted here, and one that matches nothing gives null. Unity throws
        /// when the tag is not defined in the project's tag list; FindGameObjectsWithTag below
        /// likewise gives an empty array instead.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.objects)
            {
                if (go.activeInHierarchy && go.tag == tag) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.objects)
            {
                if (go.activeInHierarchy && go.tag == tag) list.Add(go);
            }
            return list.ToArray();
        }

        /// <summary>
        /// No error is raised here when no script has the method. Unity's SendMessage defaults to
        /// SendMessageOptions.RequireReceiver and logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName) => Send(methodName, null, false);

        public void SendMessage(string methodName, object value) => Send(methodName, value, true);

        // Every script on the object that has the method gets it; nobody having it is no error.
        void Send(string methodName, object value, bool hasArg)
        {
            if (destroyed || !activeInHierarchy) return;
            foreach (var c in components.ToArray())
            {
                if (!c.IsDead) Engine.Message(c, methodName, value, hasArg);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public override string name
        {
            get => go is null ? base.name : go.name;
            set
            {
                if (go is null) base.name = value;
                else go.name = value;
            }
        }

        internal override bool IsDead => destroyed || go is null || go.destroyed;

        public bool CompareTag(string value) => go.tag == value;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool live;

        // Turning a script off calls OnDisable and stops its coroutines and invokes; turning it
        // back on calls OnEnable.
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (Engine.building || !awoken || IsDead) return;
                if (value && gameObject.activeInHierarchy) Engine.Enable(this);
                else if (!value) Engine.Disable(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Step();
            if (co.done) Engine.coroutines.Remove(co);
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.timers.Add(new InvokeTimer { owner = this, method = methodName, due = Time.timeD + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // The repeat rate is queued as given here, with no check. Unity's InvokeRepeating
            // throws when repeatRate is zero or too small.
            Engine.timers.Add(new InvokeTimer { owner = this, method = methodName, due = Time.timeD + time, rate = repeatRate, repeat = true });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.timers.Exists(t => ReferenceEquals(t.owner, this) && t.method == methodName);
        }

    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A running coroutine: a stack of IEnumerators (nested ones on top) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int readyFrame;
        internal double resumeTime;
        internal bool endOfFrame;
        internal bool done;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready => !done && !endOfFrame && Time.frameCount >= readyFrame && Time.timeD + 1e-6 >= resumeTime && (waitFor is null || waitFor.done);

        internal void Step()
        {
            endOfFrame = false;
            waitFor = null;
            resumeTime = 0;
            while (stack.Count > 0 && !done)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                readyFrame = Time.frameCount + 1;
                if (yielded is WaitForSeconds w) resumeTime = Time.timeD + w.seconds;
                else if (yielded is WaitForEndOfFrame) endOfFrame = true;
                else if (yielded is Coroutine c) waitFor = c;
                return;
            }
            done = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public readonly float height;

        public SpaceAttribute() : this(8f)
        {
        }

        public SpaceAttribute(float height)
        {
            this.height = height;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public readonly int minLines, maxLines;

        public TextAreaAttribute() : this(3, 3)
        {
        }

        public TextAreaAttribute(int minLines, int maxLines)
        {
            this.minLines = minLines;
            this.maxLines = maxLines;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
