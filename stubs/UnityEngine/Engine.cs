// Stand-in for the Unity engine's player loop: the part of Unity that the host drives (scenes, frames, messages,
// coroutines, Invoke, Instantiate/Destroy). Namespace UnityEngine.Host is for the host and tests, not for game scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal bool done;
        internal bool Contains(IEnumerator e) { return stack.Contains(e); }
    }
}

namespace UnityEngine.Host
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int loading, suspend;
        static string pendingScene;

        class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }

        /// <summary>Raised once a frame after Update, coroutines and LateUpdate (tweens advance here).</summary>
        public static event Action LateTick;
        /// <summary>The host's physics, once a frame before FixedUpdate.</summary>
        public static event Action PhysicsStep;
        /// <summary>Objects created while true are assets (prefabs): never in a scene, never sent messages.</summary>
        public static bool BuildingAsset;
        public static string ActiveScene { get; private set; } = "";
        public static bool InFrame { get; private set; }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>An empty world: every object, scene, coroutine and timer gone, time at zero (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); pendingDestroy.Clear(); timedDestroy.Clear(); invokes.Clear();
            scenes.Clear(); LateTick = null; PhysicsStep = null; loading = suspend = 0; pendingScene = null; ActiveScene = ""; BuildingAsset = false;
            Time.Reset(); Input.Reset(); Random.InitState(0); Unibiller.Reset(); Heyzap.HZAds.ResetAll();
        }

        internal static void Register(GameObject g) { objects.Add(g); }
        public static IEnumerable<GameObject> Objects() { return objects.Where(g => g.InScene).ToList(); }
        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (GameObject g in Objects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal static void Send(Component c, string name, object arg = null)
        {
            if (c.destroyed) return;
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Here every message whose method returns IEnumerator is started as a coroutine,
                // Awake and Update included. Unity runs only some messages, such as Start, as
                // coroutines, and does not run Awake or Update that way.
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
        }

        public static void LogException(Exception ex)
        {
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + string.Join("\n", (ex.StackTrace ?? "").Split('\n').Take(4)));
        }

        /// <summary>Sends a message to every component of the object, as Unity does for physics and visibility events.</summary>
        public static void SendMessage(GameObject g, string name, object arg = null)
        {
            foreach (Component c in g.components.ToArray()) Send(c, name, arg);
            ProcessPending();
        }

        static bool Live(GameObject g) { return !g.destroyed && g.InScene && loading == 0 && suspend == 0; }

        internal static void Added(Component c)
        {
            if (!Live(c.gameObject) || !c.gameObject.activeInHierarchy) return;
            Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform t in g.transform.children.ToArray())
                foreach (GameObject d in Subtree(t.gameObject)) yield return d;
        }

        static void WakeTree(GameObject root)
        {
            foreach (GameObject g in Subtree(root).ToList())
                if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) Wake(c);
        }

        internal static void ActiveChanged(GameObject root, bool active)
        {
            if (!Live(root)) return;
            if (active) { WakeTree(root); return; }
            foreach (GameObject g in Subtree(root).ToList())
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && c is Behaviour b && b.enabled && WasActive(g, root)) Send(c, "OnDisable");
                    if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                }
        }

        static bool WasActive(GameObject g, GameObject root)
        {
            for (Transform t = g.transform; t.gameObject != root; t = t._parent) if (!t.gameObject.activeSelf) return false;
            return true;
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!Live(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (enabled) Wake(b); else if (b.awoken) Send(b, "OnDisable");
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            suspend++;
            GameObject copy;
            try
            {
                bool wasAsset = BuildingAsset;
                BuildingAsset = false;
                copy = CopyTree(source, map);
                BuildingAsset = wasAsset;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { suspend--; }
            if (Live(copy)) WakeTree(copy);
            return (Object)map[original];
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag; copy.layer = source.layer;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
                if (!c.destroyed) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.DeclaringType.Assembly == typeof(Engine).Assembly;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is Delegate) return v;
            if (depth > 8) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object o in (IList)v) list.Add(CopyValue(o, map, depth + 1));
                return list;
            }
            if (!type.IsSerializable && !type.IsValueType) return v;
            object c = type.IsValueType ? v : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            if (type.IsValueType && !type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => !f.FieldType.IsValueType)) return v;
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        // ---- Destroy ----
        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null) return;
            if (immediate) DoDestroy(obj); else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }
        internal static void DestroyLater(Object obj, float t) { timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }

        static void DoDestroy(Object obj)
        {
            if (obj.destroyed) return;
            GameObject owner = obj as GameObject ?? (obj as Component)?.gameObject;
            if (owner != null && owner.transform.root.gameObject.asset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }   // Unity keeps the asset
            if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses to
                // destroy a Transform component, logs an error and leaves the object alive.
                if (c is Transform) { DoDestroy(c.gameObject); return; }
                Gone(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
                return;
            }
            var g = obj as GameObject;
            if (g == null) { obj.destroyed = true; return; }
            foreach (GameObject d in Subtree(g).ToList())
            {
                bool active = d.activeInHierarchy;
                foreach (Component x in d.components.ToArray()) Gone(x, active);
                d.destroyed = true;
            }
            foreach (GameObject d in Subtree(g).ToList()) objects.Remove(d);
            if (g.transform._parent != null) g.transform._parent.children.Remove(g.transform);
        }

        static void Gone(Component c, bool active)
        {
            if (c.destroyed) return;
            bool live = c.gameObject.InScene;
            if (live && active && c.awoken && c is Behaviour b && b.enabled) Send(c, "OnDisable");
            if (live && c.awoken) Send(c, "OnDestroy");
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); invokes.RemoveAll(i => i.target == mb); }
            c.destroyed = true;
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.until;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= co.until;
            if (w is Coroutine inner) return inner.done;
            if (w is WaitUntil wu) return wu.predicate();
            if (w is WaitWhile ww) return !ww.predicate();
            // WaitForFixedUpdate is not told apart from null here, so the coroutine resumes in the
            // pass after Update. Unity resumes it after the fixed-step physics update.
            return true;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { LogException(ex); more = false; co.stack.Clear(); }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds ws) co.until = Time.time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) co.until = Time.realtimeSinceStartup + wr.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && !co.owner.destroyed && Ready(co, endOfFrame)) Step(co);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method) { invokes.RemoveAll(i => i.target == target && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour target, string method) { return invokes.Any(i => i.target == target && i.method == method); }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.time <= Time.time).ToList())
            {
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                if (!i.target.destroyed) Send(i.target, i.method);
            }
        }

        // ---- frames and scenes ----
        static List<Behaviour> Running()
        {
            var list = new List<Behaviour>();
            foreach (GameObject g in objects.ToArray())
                if (g.InScene && g.activeInHierarchy)
                    foreach (Component c in g.components) if (c is MonoBehaviour b && b.enabled && !b.destroyed) list.Add(b);
            return list;
        }

        static void Each(string message, bool needStarted = true)
        {
            foreach (Behaviour b in Running())
                if (b.isActiveAndEnabled && !b.destroyed && (b.started || !needStarted)) Send(b, message);
        }

        /// <summary>One frame of the player loop: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, tweens, OnGUI, end of frame.</summary>
        public static void Frame()
        {
            InFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                for (int pass = 0; pass < 5; pass++)
                {
                    var fresh = Running().Where(b => !b.started && b.awoken).ToList();
                    if (fresh.Count == 0) break;
                    foreach (Behaviour b in fresh) if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
                }
                // The host's physics steps here, ahead of FixedUpdate. Unity runs its internal
                // physics update after FixedUpdate.
                PhysicsStep?.Invoke();
                // FixedUpdate runs exactly once per Frame here, whatever time has passed. Unity
                // runs it zero or more times per frame to keep a fixed rate.
                Each("FixedUpdate");
                Each("Update");
                RunInvokes();
                RunCoroutines(false);
                Each("LateUpdate");
                LateTick?.Invoke();
                // OnGUI is sent once per frame here. Unity can call it several times per frame,
                // once for each GUI event.
                Each("OnGUI");
                RunCoroutines(true);
                foreach (var pair in timedDestroy.Where(p => p.Key <= Time.time).ToList()) { timedDestroy.Remove(pair); pendingDestroy.Add(pair.Value); }
                Input.EndFrame();
            }
            finally { InFrame = false; }
            ProcessPending();
        }

        public static void Run(float seconds) { for (int i = 0, n = Mathf.RoundToInt(seconds * 50); i < n; i++) Frame(); }

        /// <summary>Destroys what was destroyed this frame and loads a scene that was asked for.</summary>
        public static void ProcessPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DoDestroy(o);
            }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; DoLoad(s); }
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            pendingScene = name;
            // Outside a frame, with nothing suspended or loading, the scene loads inside this
            // call. Inside a frame it waits until that frame's end. Unity's SceneManager.LoadScene
            // completes the load in the next frame.
            if (!InFrame && suspend == 0 && loading == 0) ProcessPending();
        }

        /// <summary>How many scenes have been loaded so far.</summary>
        public static int Loads { get; private set; }

        static void DoLoad(string name)
        {
            Loads++;
            foreach (GameObject g in Objects().Where(g => g.transform._parent == null && !g.persistent).ToList()) DoDestroy(g);
            coroutines.RemoveAll(c => c.owner.destroyed);
            ActiveScene = name;
            var before = new HashSet<GameObject>(objects);
            loading++;
            try { scenes[name](); }
            finally { loading--; }
            foreach (GameObject g in objects.Where(g => !before.Contains(g) && (g.transform._parent == null || before.Contains(g.transform._parent.gameObject))).ToList())
                if (Live(g)) WakeTree(g);
            Debug.Log("Scene loaded: " + name);
            ProcessPending();
        }
    }
}
