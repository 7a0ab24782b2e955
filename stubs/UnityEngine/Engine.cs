// Stand-in for the Unity engine's player loop: the world's objects, the life cycle (Awake,
// OnEnable/OnDisable, Start, the per-frame messages, OnDestroy), serialized fields, Instantiate,
// coroutines, Invoke, Destroy and scene loads. Internal; the host drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // A pending Invoke, or an animation event when the owner is an Animator.
    internal sealed class Timed
    {
        internal Object owner;
        internal string method;
        internal double due;
        internal int frame;
    }

    internal static class Engine
    {
        internal const float Dt = 1f / 60f;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timed> timed = new List<Timed>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> prefabObjs = new Dictionary<string, GameObject>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame, defer, assetMode;
        static string sceneToLoad;
        static AsyncOperation loadOp;

        /// <summary>
        /// Game time here is exactly frame / 60 seconds, so frame 90 reads 1.5 whatever the real
        /// frame length; in Unity, time follows the measured duration of each frame.
        /// </summary>
        internal static double Now { get { return frame / 60.0; } }

        // ---- objects and components

        internal static void Register(GameObject go)
        {
            if (assetMode > 0) go.isAsset = true;
            else objects.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go_ = go;
            go.components.Add(c);
            if (go.isAsset) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody rb) bodies.Add(rb);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && go.GetComponent(req.m_Type0) is null) AddComponent(go, req.m_Type0);
            }
            if (type == typeof(RectTransform) || typeof(UI.Graphic).IsAssignableFrom(type)) MakeRect(go);
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            InitFields(c);
            if (c is MonoBehaviour mb) Refresh(mb);
            return c;
        }

        // UI objects carry a RectTransform in place of the plain Transform.
        internal static void MakeRect(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform) return;
            var r = new RectTransform { go_ = go, pos_ = old.pos_, euler_ = old.euler_, scale_ = old.scale_, parent_ = old.parent_ };
            if (old.parent_ is not null) old.parent_.children[old.parent_.children.IndexOf(old)] = r;
            foreach (Transform ch in old.children)
            {
                ch.parent_ = r;
                r.children.Add(ch);
            }
            go.components[go.components.IndexOf(old)] = r;
            go.transform = r;
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].transform.children.Select(t => t.gameObject));
            }
            return list;
        }

        // ---- serialized fields: public or [SerializeField], not [NonSerialized], static or
        // readonly, of a type the engine serializes (no dictionaries or delegates).

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (!fields.TryGetValue(type, out FieldInfo[] result))
            {
                var list = new List<FieldInfo>();
                for (Type k = type; k != typeof(Object); k = k.BaseType)
                {
                    list.AddRange(k.GetFields(Members).Where(f => !f.IsNotSerialized && !f.IsInitOnly
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)));
                }
                fields[type] = result = list.ToArray();
            }
            return result;
        }

        // As the engine gives them: null strings "", null arrays and lists empty.
        internal static void InitFields(Object o)
        {
            foreach (FieldInfo f in SerializedFields(o.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) != null) continue;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType) f.SetValue(o, Activator.CreateInstance(t));
            }
        }

        // ---- Instantiate: clones the hierarchy (constructors run), copies the serialized fields
        // with references into the source hierarchy pointed at the clones, then wakes the clones.

        internal static Object Instantiate(Object original, Transform parent)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null || src.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root;
            defer++;
            try
            {
                root = CloneTree(src, parent, map, pairs);
                root.name = src.name + "(Clone)";
                foreach (var (a, b) in pairs)
                {
                    foreach (FieldInfo f in SerializedFields(a.GetType()))
                    {
                        f.SetValue(b, Remap(f.GetValue(a), map));
                    }
                }
                if (parent is null) root.transform.position = src.transform.position;
                foreach (var (a, b) in pairs)
                {
                    if (b is MonoBehaviour mb) Refresh(mb);
                }
            }
            finally
            {
                defer--;
            }
            Flush();
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, active_ = src.active_ };
            if (src.transform is RectTransform) MakeRect(go);
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (Component c in src.components.Where(c => c is not Transform))
            {
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, d);
                map[c] = d;
                pairs.Add((c, d));
            }
            if (parent is not null)
            {
                go.transform.parent_ = parent;
                parent.children.Add(go.transform);
            }
            foreach (Transform ch in src.transform.children.ToArray())
            {
                CloneTree(ch.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object clone) ? clone : o;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(Remap(a.GetValue(i), map), i);
                }
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l)
                {
                    nl.Add(Remap(e, map));
                }
                return nl;
            }
            return v;
        }

        // ---- life cycle

        // Brings a behaviour in line with its object's state: Awake once when first active, then
        // OnEnable/OnDisable as it turns on and off; an inactive object's coroutines stop. While
        // a scene or a clone is being built the call waits for Flush.
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed || b.go_.isAsset) return;
            if (defer > 0)
            {
                if (!b.queued) pending.Add(b);
                b.queued = true;
                return;
            }
            bool on = b.go_.activeInHierarchy;
            if (on && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                on = b.go_.activeInHierarchy && !b.destroyed;
            }
            bool want = on && b.awoken && b.enabled;
            if (want != b.onEnabled)
            {
                b.onEnabled = want;
                Call(b, want ? "OnEnable" : "OnDisable");
            }
            if (!on) StopCoroutines(b, c => true);
        }

        static void Flush()
        {
            while (defer == 0 && pending.Count > 0)
            {
                MonoBehaviour[] list = pending.ToArray();
                pending.Clear();
                foreach (MonoBehaviour b in list)
                {
                    b.queued = false;
                    Refresh(b);
                }
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (MonoBehaviour b in Subtree(go).SelectMany(g => g.GetComponents<MonoBehaviour>()))
            {
                Refresh(b);
            }
        }

        // ---- messages: methods public or not, anywhere in the class hierarchy, 0 or 1 parameter

        internal static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type k = type; m == null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                {
                    m = k.GetMethods(Members).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        // Calls the method if the object has it; an exception is logged, as the engine does.
        internal static object Call(Object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            try
            {
                return m?.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
        }

        internal static bool Broadcast(GameObject go, string name, object arg)
        {
            bool found = false;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (b.destroyed || Find(b.GetType(), name) == null) continue;
                found = true;
                Call(b, name, arg);
            }
            return found;
        }

        // To every awoken behaviour of an active object (OnApplicationPause, OnApplicationQuit).
        internal static void BroadcastAll(string name, object arg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.awoken && b.go_.activeInHierarchy) Call(b, name, arg);
            }
        }

        // Start (once, before the first update) for name null, else that per-frame message, to
        // enabled behaviours of active objects.
        static void Each(string name)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.onEnabled || b.started != (name != null)) continue;
                if (name != null)
                {
                    Call(b, name);
                    continue;
                }
                b.started = true;
                if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e, "Start");
            }
        }

        // ---- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e, string name)
        {
            if (e == null)
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            if (b.destroyed || !b.go_.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, name = name, root = e };
            c.stack.Push(e);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs the coroutine up to its next yield; a nested IEnumerator runs at once in its place.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    c.done = true;
                    break;
                }
                if (c.done) break;
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.frame = frame + 1;
                c.until = top.Current is WaitForSeconds w ? Now + w.seconds - 1e-6 : 0;
                c.waitFor = top.Current as Coroutine;
                c.waitOp = top.Current as AsyncOperation;
                break;
            }
        }

        internal static void StopCoroutines(MonoBehaviour b, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, b) && match(c)) c.done = true;
            }
        }

        internal static void Schedule(Object owner, string method, float delay)
        {
            timed.Add(new Timed { owner = owner, method = method, due = Now + delay - 1e-6, frame = frame });
        }

        static void RunCoroutinesAndTimed()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || frame < c.frame || Now < c.until || (c.waitFor?.done == false) || (c.waitOp?.isDone == false)) continue;
                if (c.owner.destroyed || !c.owner.go_.activeInHierarchy) c.done = true;
                else Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Timed t in timed.ToArray())
            {
                if (frame <= t.frame || Now < t.due) continue;
                timed.Remove(t);
                if (t.owner.destroyed) continue;
                if (t.owner is Animator anim)
                {
                    // An animation event reaches the object only while it is active.
                    if (anim.go_.activeInHierarchy) anim.go_.SendMessage(t.method);
                }
                else if (Find(t.owner.GetType(), t.method) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                }
                else
                {
                    Call(t.owner, t.method);
                }
            }
        }

        // ---- destroy

        internal static void Destroy(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            // Destroying a Transform or an asset is silently ignored here, while Unity logs an
            // error for each.
            if (go is null || o.destroyed || go.isAsset || o is Transform || toDestroy.Contains(o)) return;
            toDestroy.Add(o);
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) behaviours.Remove(mb);
            if (c is Collider col) colliders.Remove(col);
            if (c is Rigidbody rb) bodies.Remove(rb);
        }

        // OnDisable then OnDestroy (for what was awoken) on the whole subtree; callbacks is false for
        // Host.Reset, which drops the old world without running anything of it.
        static void DestroyNow(Object o, bool callbacks = true)
        {
            if (o.destroyed) return;
            List<GameObject> tree = o is GameObject g ? Subtree(g) : new List<GameObject>();
            var comps = o is Component one ? new List<Component> { one } : tree.SelectMany(x => x.components).ToList();
            var mbs = callbacks ? comps.OfType<MonoBehaviour>().ToList() : new List<MonoBehaviour>();
            foreach (MonoBehaviour b in mbs.Where(b => b.onEnabled))
            {
                b.onEnabled = false;
                Call(b, "OnDisable");
            }
            foreach (MonoBehaviour b in mbs.Where(b => b.awoken))
            {
                Call(b, "OnDestroy");
            }
            if (o is Component c)
            {
                c.go_.components.Remove(c);
                Kill(c);
                return;
            }
            Transform t = ((GameObject)o).transform;
            t.parent_?.children.Remove(t);
            t.parent_ = null;
            foreach (GameObject x in tree)
            {
                x.destroyed = true;
                objects.Remove(x);
                x.components.ForEach(Kill);
            }
        }

        // ---- frames and scenes

        internal static AsyncOperation RequestLoad(string name)
        {
            sceneToLoad = name;
            return loadOp = new AsyncOperation();
        }

        internal static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
                return;
            }
            foreach (GameObject go in objects.Where(x => x.transform.parent_ is null && !x.keep).ToArray())
            {
                DestroyNow(go);
            }
            defer++;
            try
            {
                build();
            }
            finally
            {
                defer--;
            }
            Flush();
        }

        internal static GameObject Prefab(string path)
        {
            if (!prefabObjs.TryGetValue(path, out GameObject go))
            {
                assetMode++;
                try
                {
                    prefabObjs[path] = go = prefabs[path]();
                }
                finally
                {
                    assetMode--;
                }
            }
            return go;
        }

        internal static void Step()
        {
            frame++;
            Each(null);
            // FixedUpdate and the physics step run exactly once per frame here, unlike Unity,
            // which runs them zero or more times per frame to keep a fixed timestep.
            Each("FixedUpdate");
            PhysicsStep.Run();
            Each(null);
            Each("Update");
            RunCoroutinesAndTimed();
            Each("LateUpdate");
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                AsyncOperation op = loadOp;
                sceneToLoad = null;
                LoadNow(name);
                op.isDone = true;
            }
            Input.EndFrame();
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyNow(go, false);
            }
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            coroutines.Clear();
            timed.Clear();
            toDestroy.Clear();
            pending.Clear();
            PhysicsStep.contacts.Clear();
            frame = defer = 0;
            sceneToLoad = null;
            Input.EndFrame();
            Input.mouse = Vector3.zero;
        }
    }
}
