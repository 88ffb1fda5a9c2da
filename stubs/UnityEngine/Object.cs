// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and behaviours, written for this
// project so that the game's scripts run without Unity. No renderer, no art. The frame loop is in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        // Unity's null: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public static void Destroy(Object obj)
        {
            EngineHost.Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            EngineHost.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Marks the root of the target's hierarchy in this stub, even when the target is a
                // child, unlike Unity, which applies this only to a root object or a component on
                // one and warns otherwise.
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineHost.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)EngineHost.Instantiate(original, parent);
        }

        public static Object Instantiate(Object original)
        {
            return EngineHost.Instantiate(original, null);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                T found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] internal bool m_DontDestroyOnLoad;
        [NonSerialized] internal long m_Serial;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            AttachComponent(new Transform());
            EngineHost.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed)
                {
                    return false;
                }
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                EngineHost.HierarchyActiveChanged(this, now);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return transform;
            }
            if (type == typeof(RectTransform) || typeof(IRectComponent).IsAssignableFrom(type))
            {
                UseRectTransform();
                if (type == typeof(RectTransform))
                {
                    return transform;
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        // UI objects hold a RectTransform in place of the Transform, keeping its place, parent and children.
        internal void UseRectTransform()
        {
            Transform old = transform;
            if (old is RectTransform)
            {
                return;
            }
            RectTransform rect = new RectTransform();
            rect.m_GameObject = this;
            old.MoveTo(rect);
            m_Components[0] = rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(transform, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.m_ActiveSelf)
            {
                return;
            }
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.m_Children)
            {
                CollectInChildren(child, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Matches components on inactive objects too in this stub, unlike Unity, whose call
            // without includeInactive skips inactive objects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Finds an active object by name, or by a path of names such as "Canvas/Panel/Button".
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject root in EngineHost.LiveObjects())
                {
                    if (root.transform.parent == null && root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform found = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    // Marks the components that live on UI objects, which carry a RectTransform.
    public interface IRectComponent
    {
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : null; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Awakened;
        [NonSerialized] internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineHost.BehaviourEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            // A name with no matching method leaves method null, so the Invoke below throws in
            // this stub, unlike Unity, which logs that the coroutine couldn't be started.
            var method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return EngineHost.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineHost.StopCoroutines(this, c => c == routine);
        }

        // Stops the coroutine that runs this very enumerator; a new enumerator of the same method stops nothing.
        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.StopCoroutines(this, c => c.m_Root == routine);
        }

        // Stops the coroutines started by this method name.
        public void StopCoroutine(string methodName)
        {
            EngineHost.StopCoroutines(this, c => c.m_MethodName == methodName);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this, c => true);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal float m_ResumeTime;
        internal int m_WaitFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
