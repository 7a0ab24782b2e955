// Stand-in for the Unity engine's object model: Object (with the engine's null semantics: a
// destroyed object == null and converts to false), GameObject, Component, Behaviour,
// MonoBehaviour (coroutines, Invoke), ScriptableObject and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId_;
        internal readonly int id = ++nextId_;
        internal bool destroyed;
        string name_ = "";

        public virtual string name { get { return name_; } set { name_ = value; } }

        static bool Dead(Object o) { return o is null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            return da || db ? da && db : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        /// <summary>
        /// Equals compares references only, so a destroyed object does not Equals null here even
        /// though == reports it as null; in Unity, Equals gives the same answer as ==.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        // Without a parent the clone is a root at the original's world position; with one it keeps
        // the original's local values under that parent.
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent); }

        // Done at the end of the frame.
        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            Transform t = go?.transform;
            while (t?.parent_ is not null) t = t.parent_;
            if (t is not null) t.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, keep;
        internal bool active_ = true;
        /// <summary>
        /// A plain field, so any string can be set, unlike Unity, whose tag setter throws for a tag
        /// that is not defined.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            transform = new Transform();
            Engine.Attach(this, transform);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active_; } }

        public bool activeInHierarchy
        {
            get { return active_ && (transform.parent_ is null || transform.parent_.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool before = activeInHierarchy;
            active_ = value;
            if (before != activeInHierarchy) Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }
        public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        // Calls the method (public or not, 0 or 1 parameter) on every MonoBehaviour of an active
        // object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (activeInHierarchy && !Engine.Broadcast(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
    }

    public class Component : Object
    {
        internal GameObject go_;

        public GameObject gameObject { get { return go_; } }
        public Transform transform { get { return go_.transform; } }
        public override string name { get { return go_.name; } set { go_.name = value; } }
        public string tag { get { return go_.tag; } set { go_.tag = value; } }

        public T GetComponent<T>() { return go_.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go_.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool enabled_ = true;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                enabled_ = value;
                if (this is MonoBehaviour mb) Engine.Refresh(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started, queued;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return Engine.StartCoroutine(this, Engine.Call(this, methodName, value) as IEnumerator, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.name == methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        // Calls the method (public or not) after that many seconds of game time, even if the
        // object was deactivated meanwhile; not once it is destroyed.
        public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time); }
    }

    public class ScriptableObject : Object
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int frame;
        internal double until;
        internal Coroutine waitFor;
        internal AsyncOperation waitOp;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
