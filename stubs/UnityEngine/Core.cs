// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// scene membership, lifecycle messages, lookups, Instantiate's deep copy and end-of-frame Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] internal string m_name;
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_name ?? "";
        internal virtual void SetName(string value) { m_name = value; }
        internal virtual bool IsAlive => !m_destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.IsAlive;
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || !a.IsAlive, bn = ReferenceEquals(b, null) || !b.IsAlive;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && !IsAlive);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0) Player.AfterSeconds(t, () => Destroy(obj, 0));
            else Player.QueueDestroy(obj);
        }

        public static Object Instantiate(Object original) => Player.Clone(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Player.Clone(original, parent, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
    }

    public sealed partial class GameObject : Object
    {
        /// <summary>While true (the resource loader building a prefab), new objects are assets outside the scene.</summary>
        [ThreadStatic] internal static bool s_creatingAsset;

        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_isAsset;
        [NonSerialized] internal bool m_inScene;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws a UnityException when a tag
        /// not defined in the project is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_isAsset = s_creatingAsset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!m_isAsset) { m_inScene = true; Player.Register(this); }
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        /// <summary>
        /// A destroyed object simply reads as inactive here, whereas Unity throws
        /// MissingReferenceException when a destroyed GameObject is used.
        /// </summary>
        public bool activeInHierarchy => IsAlive && m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // On a destroyed object this returns silently, where Unity would throw
            // MissingReferenceException.
            if (m_activeSelf == value || m_destroyed) return;
            var before = Player.ActiveStates(this);
            m_activeSelf = value;
            Player.ApplyActiveChanges(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_transform;
            if (type == typeof(RectTransform))
            {
                if (m_transform is RectTransform rt0) return rt0;
                var rt = new RectTransform();
                rt.TakeOver(m_transform);
                m_components[m_components.IndexOf(m_transform)] = rt;
                m_transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (m_inScene && activeInHierarchy) Player.WakeComponent(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            Player.FillEmptyCollections(c);
            m_components.Add(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public T GetComponentInChildren<T>() => m_transform.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => m_transform.GetComponentInParent<T>();


        /// <summary>Finds an active scene object by name, or by a path whose first part is a root object.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string first = name, rest = null;
            int slash = name.IndexOf('/');
            if (slash >= 0) { first = name.Substring(0, slash); rest = name.Substring(slash + 1); }
            foreach (var go in Player.SceneObjects)
            {
                if (go.name != first || !go.activeInHierarchy) continue;
                if (rest == null) return go;
                if (go.transform.m_parent != null) continue;
                var t = go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public partial class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        internal override bool IsAlive => !m_destroyed && m_gameObject != null && !m_gameObject.m_destroyed;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.m_transform;
        internal override string GetName() => m_gameObject?.name ?? "";
        internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.name = value; }
        /// <summary>
        /// This tag is read-only in this stub, unlike Unity's Component.tag, which can also be set.
        /// </summary>
        public string tag => m_gameObject.tag;
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
    }

    public partial class Behaviour : Component
    {
        [SerializeField] bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_gameObject != null && m_gameObject.m_inScene && m_gameObject.activeInHierarchy && this is MonoBehaviour mb && mb.m_awoken)
                {
                    if (value) Player.CallEnable(mb); else Player.CallDisable(mb);
                }
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken, m_started, m_enabledCalled;
        [NonSerialized] internal List<Coroutine> m_coroutines = new List<Coroutine>();
        [NonSerialized] internal List<Player.Timer> m_invokes = new List<Player.Timer>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Player.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var co = StartCoroutine((IEnumerator)m.Invoke(this, null));
            if (co != null) co.m_methodName = methodName;
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            var m = Player.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            m_invokes.Add(new Player.Timer { owner = this, due = Time.time + time, action = () => m.Invoke(this, null) });
        }
        public void CancelInvoke() { m_invokes.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The min and max arguments are dropped here, whereas Unity's RangeAttribute keeps them in its
    /// min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
