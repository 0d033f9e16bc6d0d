// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, ScriptableObject). The engine is not rebuilt: this is the plain part
// of it that lets the game's scripts run on .NET; the life cycle itself is driven by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Returns only the name in this stub, whereas Unity appends the type in parentheses,
            // as in "Player (UnityEngine.GameObject)".
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent);
        }

        /// <summary>
        /// The worldPositionStays flag is ignored in this stub: the clone always keeps the
        /// original's local position under the new parent, whereas Unity keeps its world position
        /// when the flag is true.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Cloner.Instantiate(original, parent);
        }

        public static void Destroy(Object obj)
        {
            if (obj)
                PlayerLoop.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Empty in this stub, whereas Unity keeps the target alive across a scene load. Here,
        /// loading a scene removes no objects anyway, so nothing needs to survive it.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            // Only registered Behaviours are searched, so asking for a GameObject, a Transform or
            // any other non-Behaviour type gives null in this stub, whereas Unity finds active
            // objects of those types as well.
            return PlayerLoop.behaviours.FirstOrDefault(b => !b.destroyed && type.IsInstanceOfType(b) && b.gameObject.activeInHierarchy);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool deferred;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every object gets a RectTransform here, whereas Unity gives a plain Transform unless
            // the object is UI.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            PlayerLoop.Register(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
                PlayerLoop.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b)
            {
                PlayerLoop.behaviours.Add(b);
                if (!deferred && activeInHierarchy)
                    PlayerLoop.WakeBehaviour(b);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Subtree().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken, enabledCalled, started;
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled)
                    return;
                m_Enabled = value;
                if (awoken && !gameObject.deferred && gameObject.activeInHierarchy)
                    PlayerLoop.SetEnabledState(this, value);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !destroyed && m_Enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            PlayerLoop.coroutines.Add(co);
            co.Resume();
            return co;
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.coroutines.RemoveAll(c => c.owner == this);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_Parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // World position here is just the sum of the local positions up the parent chain:
            // parent rotation and scale are ignored, whereas Unity applies both. A parent at
            // (10,0,0) with scale 2 and a child at local (1,0,0) gives (11,0,0) here, but (12,0,0)
            // in Unity.
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (m_Parent != null)
                m_Parent.children.Remove(this);
            m_Parent = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (worldPositionStays)
                position = world;
            if (was != gameObject.activeInHierarchy && !gameObject.deferred)
                PlayerLoop.ActivationChanged(gameObject, !was);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return m_Parent == null ? 0 : m_Parent.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
                return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(Math.Min(index, m_Parent.children.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        internal IEnumerable<Transform> Subtree()
        {
            yield return this;
            foreach (var child in children.ToList())
                foreach (var t in child.Subtree())
                    yield return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            // Maps straight onto localPosition, ignoring anchors and pivot, whereas Unity measures
            // anchoredPosition from the anchor reference point. The two agree only when the
            // anchors and pivot sit at the parent's pivot.
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float waitUntil;
        internal bool done;
        internal int resumedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            switch (waitFor)
            {
                case WaitForSeconds _: return Time.time >= waitUntil;
                case WaitForSecondsRealtime _: return Time.unscaledTime >= waitUntil;
                case AsyncOperation op: return op.isDone;
                case Coroutine co: return co.done;
                default: return true;
            }
        }

        /// <summary>
        /// Runs the routine up to its next yield; a nested IEnumerator runs at once, as in Unity.
        /// </summary>
        internal void Resume()
        {
            resumedFrame = Time.frameCount;
            try
            {
                while (stack.Count > 0)
                {
                    if (!stack.Peek().MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    object current = stack.Peek().Current;
                    if (current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    waitFor = current;
                    if (current is WaitForSeconds ws)
                        waitUntil = Time.time + ws.seconds;
                    else if (current is WaitForSecondsRealtime wr)
                        waitUntil = Time.unscaledTime + wr.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                stack.Clear();
            }
            done = true;
        }
    }
}
