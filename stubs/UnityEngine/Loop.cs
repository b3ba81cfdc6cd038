// Stand-in for Unity's player loop: Time, coroutines and their yield instructions, Invoke timers, scenes
// (SceneManager), and the host-facing API `Player` through which the example and tests run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        // The loop's own clocks; the game reads only the deltas and the scale.
        internal const float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Time.time, unscaledTime and frameCount are internal in this stub, so only the loop reads
        /// them, whereas Unity exposes them to game code as public read-only properties;
        /// fixedDeltaTime is also a fixed 0.02 constant here, while Unity lets it be set.
        /// </summary>
        internal static float time, unscaledTime;
        internal static int frameCount;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    /// <summary>
    /// This stub does not implement IEnumerator, unlike Unity's CustomYieldInstruction, so it only
    /// makes a coroutine wait through the loop's check of keepWaiting.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }
    public partial class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always done in this stub, so a coroutine that yields an AsyncOperation goes on in the
        /// same frame; Unity's reports false until the operation has finished.
        /// </summary>
        public virtual bool isDone => true;
    }

    /// <summary>A running coroutine: a stack of enumerators, resumed by the player loop when its wait is over.</summary>
    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal string m_methodName;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_waitUntil;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_root = routine; m_stack.Push(routine); }

        internal void Stop() { m_done = true; m_owner.m_coroutines.Remove(this); }

        bool Ready()
        {
            switch (m_wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= m_waitUntil;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation a: return a.isDone;
                case Coroutine co: return co.m_done;
                default: return true;
            }
        }

        /// <summary>Runs the coroutine until its next yield whose wait is not over yet.</summary>
        internal void Step()
        {
            while (!m_done && Ready())
            {
                if (!m_owner || !m_owner.gameObject.activeInHierarchy) { Stop(); return; }
                var top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    m_wait = null;
                    continue;
                }
                var y = top.Current;
                if (y is WaitForSeconds ws) { m_wait = ws; m_waitUntil = Time.time + ws.m_seconds; return; }
                if (y is CustomYieldInstruction || y is AsyncOperation || y is Coroutine) { m_wait = y; if (!Ready()) return; continue; }
                if (y is IEnumerator nested) { m_stack.Push(nested); m_wait = null; continue; }
                m_wait = null;
                return;
            }
        }
    }


    namespace SceneManagement
    {
        public static partial class SceneManager
        {
            /// <summary>At the end of the frame the current scene's objects are destroyed and the named scene is built.</summary>
            public static void LoadScene(string sceneName) { Player.s_pendingScene = sceneName; }
        }
    }

    /// <summary>
    /// The host's side of the engine (not Unity API): the example and the tests register scenes, play one,
    /// run frames at 60 a second, and feed the pointer, the keys and taps on buttons.
    /// </summary>
    public static partial class Player
    {
        public const float FrameTime = 1f / 60f;
        internal class Timer { public MonoBehaviour owner; public float due; public Action action; }

        static readonly List<GameObject> s_scene = new List<GameObject>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static readonly List<string> s_sceneOrder = new List<string>();
        internal static string s_pendingScene;
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<Timer> s_timers = new List<Timer>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static float s_fixedAccumulator;

        /// <summary>Every object of the playing scene, in creation order.</summary>
        public static IReadOnlyList<GameObject> SceneObjects => s_scene.ToArray();

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; if (!s_sceneOrder.Contains(name)) s_sceneOrder.Add(name); }

        /// <summary>Destroys the current scene's objects and builds the named one at once.</summary>
        public static void LoadScene(string name)
        {
            if (!s_scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (var go in s_scene.ToArray()) if (go.transform.m_parent == null) DestroyNow(go);
            s_timers.Clear();
            build();
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void RunFrame()
        {
            float dt = FrameTime * Time.timeScale;
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.frameCount++;
            Input.BeginFrame();
            s_fixedAccumulator += dt;
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                ForEachBehaviour("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Time.time += dt;
            Input.DispatchUI();
            for (bool again = true; again;)
            {
                again = false;
                foreach (var mb in LiveBehaviours()) if (!mb.m_started && mb.isActiveAndEnabled && mb) { mb.m_started = again = true; Call(mb, "Start"); }
            }
            ForEachBehaviour("Update");
            foreach (var mb in s_behaviours.ToArray())
                foreach (var co in mb.m_coroutines.ToArray()) co.Step();
            RunTimers();
            DG.Tweening.DOTween.Step(dt, FrameTime);
            ForEachBehaviour("LateUpdate");
            EndOfFrame();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }
        /// <summary>Runs frames covering the given seconds of frame time (game time while timeScale is 1).</summary>
        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        /// <summary>Sends OnApplicationQuit to every live behaviour and saves PlayerPrefs, as the player does on quit.</summary>
        public static void Quit()
        {
            foreach (var mb in LiveBehaviours()) if (mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }


        static void EndOfFrame()
        {
            int guard = 0;
            while (s_destroyQueue.Count > 0 && guard++ < 10)
            {
                var list = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (var o in list) if (o) DestroyNow(o);
            }
            s_behaviours.RemoveAll(b => !b);
            if (s_pendingScene != null) { var n = s_pendingScene; s_pendingScene = null; LoadScene(n); }
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours() => s_behaviours.ToArray().Where(b => b);

        static void ForEachBehaviour(string method)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && mb.isActiveAndEnabled && mb) Call(mb, method);
        }

        static void RunTimers()
        {
            foreach (var t in s_timers.ToArray())
                if (Time.time >= t.due) { s_timers.Remove(t); Guard(t.action); }
            foreach (var mb in s_behaviours.ToArray())
            {
                if (!mb) continue;
                foreach (var t in mb.m_invokes.ToArray())
                {
                    if (Time.time < t.due || !mb.m_invokes.Contains(t)) continue;
                    mb.m_invokes.Remove(t);
                    Guard(t.action);
                }
            }
        }

        internal static void AfterSeconds(float t, Action a) => s_timers.Add(new Timer { due = Time.time + t, action = a });

        static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_methods[(type, name)] = m;
        }

        /// <summary>Calls a message method (with no argument, or with one) if the behaviour has it; exceptions are logged.</summary>
        internal static void Call(MonoBehaviour mb, string method, object arg = null)
        {
            var m = FindMethod(mb.GetType(), method);
            if (m == null) return;
            var ps = m.GetParameters();
            if (ps.Length > 1) return;
            object r = null;
            Guard(() => r = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg }));
            if (r is IEnumerator routine && mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
        }

        internal static void Send(GameObject go, string method, object arg)
        {
            foreach (var c in go.m_components.ToArray()) if (c is MonoBehaviour mb && mb) Call(mb, method, arg);
        }

        // ---- lifecycle ----
        internal static void Register(GameObject go) { s_scene.Add(go); }

        internal static void WakeComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (!s_behaviours.Contains(mb)) s_behaviours.Add(mb);
                if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, "Awake"); }
                if (mb.enabled && mb && mb.gameObject.activeInHierarchy && !mb.m_enabledCalled) CallEnable(mb);
            }
            else if (c is Behaviour b) b.OnBecameActive();
        }
        internal static void CallEnable(MonoBehaviour mb) { mb.m_enabledCalled = true; Call(mb, "OnEnable"); }
        internal static void CallDisable(MonoBehaviour mb) { mb.m_enabledCalled = false; Call(mb, "OnDisable"); }

        /// <summary>Active-in-hierarchy state of an object's subtree, taken before a change.</summary>
        internal static List<(GameObject, bool)> ActiveStates(GameObject go) =>
            go.transform.SelfAndDescendants().Select(t => (t.gameObject, t.gameObject.activeInHierarchy)).ToList();

        /// <summary>Sends Awake/OnEnable to what became active and OnDisable to what became inactive; stops coroutines of the latter.</summary>
        internal static void ApplyActiveChanges(List<(GameObject go, bool was)> before)
        {
            foreach (var (go, was) in before)
            {
                if (!go.m_inScene || go.m_destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == was) continue;
                foreach (var c in go.m_components.ToArray())
                {
                    if (now) WakeComponent(c);
                    else if (c is MonoBehaviour mb)
                    {
                        if (mb.m_enabledCalled) CallDisable(mb);
                        foreach (var co in mb.m_coroutines.ToArray()) co.Stop();
                    }
                    else if (c is Behaviour b) b.OnBecameInactive();
                }
            }
        }

        internal static void QueueDestroy(Object o) { if (!s_destroyQueue.Contains(o)) s_destroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                if (go.m_destroyed) return;
                var all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                foreach (var g in all)
                    foreach (var c in g.m_components.ToArray())
                        DestroyComponent(c, g.activeInHierarchy);
                foreach (var g in all) { g.m_destroyed = true; s_scene.Remove(g); }
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (active && mb.m_enabledCalled) CallDisable(mb);
                foreach (var co in mb.m_coroutines.ToArray()) co.Stop();
                mb.m_invokes.Clear();
                if (mb.m_awoken) Call(mb, "OnDestroy");
                s_behaviours.Remove(mb);
            }
            else if (c is Behaviour b && active) b.OnBecameInactive();
            c.m_destroyed = true;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An object that is neither a GameObject nor a Component gets a shallow member
                // copy here, so its list and array fields stay shared with the original, whereas
                // Unity's Instantiate copies their serialized contents.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.m_destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var created = new List<GameObject>();
            bool wasAsset = GameObject.s_creatingAsset;
            GameObject.s_creatingAsset = false;
            GameObject root;
            try { root = CopyTree(srcGo, map, created); }
            finally { GameObject.s_creatingAsset = wasAsset; }
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            var rt = root.transform;
            // The parent is applied only together with a position, so a clone asked for with a
            // parent but no position is left at the root, unlike Unity's Instantiate(original,
            // parent), which parents the copy.
            if (position.HasValue)
            {
                if (parent != null) { rt.m_parent = parent; parent.m_children.Add(rt); }
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            // Awake and OnEnable once the whole copy exists, as Unity does.
            foreach (var g in created)
                if (g.activeInHierarchy) foreach (var c in g.m_components.ToArray()) if (g.activeInHierarchy) WakeComponent(c);
            return original is GameObject ? (Object)root : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> created)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.m_activeSelf = src.m_activeSelf;
            created.Add(go);
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            var t = go.transform; var st = src.transform;
            t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
            if (st is RectTransform srt && t is RectTransform drt) { drt.sizeDelta = srt.sizeDelta; }
            map[st] = t;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in st.m_children)
            {
                var cg = CopyTree(child.gameObject, map, created);
                cg.transform.m_parent = t;
                t.m_children.Add(cg.transform);
            }
            return go;
        }

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields (every field of the engine's own
        /// components), with references into the copied hierarchy pointed at the copies.</summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Player).Assembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map, f.FieldType));
                }
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, Type declared)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                // A UnityEvent field comes out as a new empty event, so listeners stored in the
                // original are not carried over, whereas Unity's Instantiate copies an event's
                // persistent listeners.
                case Events.UnityEvent _: return Activator.CreateInstance(v.GetType());
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, null), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in list) nl.Add(CloneValue(e, map, null));
                    return nl;
                // Other values are kept as they are, so an instance of a serializable class or a
                // Dictionary is shared by reference with the source; Unity deep-copies
                // serializable classes and does not copy unserialized types such as Dictionary at
                // all.
                default: return v;
            }
        }

        /// <summary>A new component's null public List and array fields get empty instances, as Unity's serializer does.</summary>
        internal static void FillEmptyCollections(Component c)
        {
            if (c.GetType().Assembly == typeof(Player).Assembly) return;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
    }
}
