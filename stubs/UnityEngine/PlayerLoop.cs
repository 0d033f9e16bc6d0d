// Stand-in for the Unity engine's player loop, Instantiate and scene loading. Not the engine: the host program
// (example/) registers the code that builds each scene and steps frames; this does the engine's part of waking
// objects, sending messages, running coroutines and cloning trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// HOST: steps frames. Step runs one frame: pending scene loads, Start, Update, coroutines, then destroys.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<int, AsyncOperation>> pendingLoads = new List<KeyValuePair<int, AsyncOperation>>();
        static readonly Stack<List<GameObject>> building = new Stack<List<GameObject>>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> Roots
        {
            get { return gameObjects.Where(g => !g.destroyed && g.transform.parent == null).ToList(); }
        }

        public static void Run(float seconds, float step = 1f / 30)
        {
            for (float t = 0; t < seconds; t += step)
                Step(step);
        }

        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            Input.BeginFrame();
            foreach (var load in pendingLoads.ToList())
            {
                pendingLoads.Remove(load);
                SceneManagement.SceneManager.Build(load.Key);
                load.Value.isDone = true;
            }
            foreach (var b in behaviours.ToList())
            {
                if (b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine)
                        ((MonoBehaviour)b).StartCoroutine(routine);
                }
            }
            // Only Update is sent each frame. Unity also calls FixedUpdate and LateUpdate, but
            // this stub never sends them, so code that relies on them never runs.
            foreach (var b in behaviours.ToList())
                if (b.started && b.isActiveAndEnabled)
                    Send(b, "Update");
            foreach (var co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || co.done)
                    coroutines.Remove(co);
                else if (co.resumedFrame != Time.frameCount && co.Ready())
                    co.Resume();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var obj in destroyQueue.ToList())
                DestroyNow(obj);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        /// <summary>
        /// Drops every object without messages, as a fresh start of the program would; the tests start from here.
        /// </summary>
        public static void Reset()
        {
            gameObjects.ForEach(g =>
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            });
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            building.Clear();
            Time.timeScale = 1f;
            Input.EndFrame();
            Input.BeginFrame();
            Input.EndFrame();
            EventSystems.EventSystem.enabledSystems.Clear();
            Social.Active = null;
            PlayerPrefs.cache = null;
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToList())
                if (b.awoken && b.isActiveAndEnabled)
                    Send(b, "OnApplicationPause", paused);
        }

        public static void SendApplicationQuit()
        {
            foreach (var b in behaviours.ToList())
                if (b.awoken && b.isActiveAndEnabled)
                    Send(b, "OnApplicationQuit");
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            if (building.Count > 0)
            {
                go.deferred = true;
                building.Peek().Add(go);
            }
        }

        /// <summary>
        /// Objects made between BeginBuild and EndBuild wake only at EndBuild, one by one in the order they were made.
        /// </summary>
        internal static void BeginBuild()
        {
            building.Push(new List<GameObject>());
        }

        internal static void EndBuild()
        {
            var made = building.Pop();
            made.ForEach(g => g.deferred = false);
            foreach (var go in made)
                if (go.activeInHierarchy)
                    WakeObject(go);
        }

        static void WakeObject(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList())
            {
                if (!go.activeInHierarchy)
                    return;
                WakeBehaviour(b);
            }
        }

        internal static void WakeBehaviour(Behaviour b)
        {
            if (b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy)
                SetEnabledState(b, true);
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            if (b.enabledCalled == on)
                return;
            b.enabledCalled = on;
            Send(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (var t in go.transform.Subtree().ToList())
            {
                if (t.gameObject.deferred)
                    continue;
                if (nowActive && t.gameObject.activeInHierarchy)
                    WakeObject(t.gameObject);
                else if (!nowActive && !t.gameObject.activeInHierarchy)
                    foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList())
                        SetEnabledState(b, false);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            var go = obj as GameObject;
            var targets = go != null ? go.transform.Subtree().SelectMany(t => t.gameObject.components).ToList() : new List<Component> { (Component)obj };
            foreach (var b in targets.OfType<Behaviour>())
                SetEnabledState(b, false);
            foreach (var b in targets.OfType<Behaviour>())
                if (b.awoken)
                    Send(b, "OnDestroy");
            foreach (var c in targets)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is Behaviour b)
                    behaviours.Remove(b);
            }
            if (go != null)
            {
                foreach (var t in go.transform.Subtree().ToList())
                {
                    t.gameObject.destroyed = true;
                    gameObjects.Remove(t.gameObject);
                }
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
            }
        }

        /// <summary>
        /// Sends a message found by name (private or public, in the class or a base class); an exception is printed and the loop goes on.
        /// </summary>
        internal static object Send(Behaviour b, string message, params object[] args)
        {
            var type = b.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, args.Select(a => a.GetType()).ToArray(), null);
                messages[(type, message)] = method;
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    /// <summary>
    /// Instantiate: clones a tree with its components' serialized fields, pointing references into the original tree at
    /// their counterparts in the clone, then wakes the clone.
    /// </summary>
    static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (!(original is GameObject) && !(original is Component))
                throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            PlayerLoop.BeginBuild();
            try
            {
                var root = CloneTree(source, parent, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c)
                        CopyFields(c, pair.Value, map);
            }
            finally
            {
                PlayerLoop.EndBuild();
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.active = source.active;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.SetParent(parent, false);
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            ((RectTransform)clone.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (var c in source.components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                if (copy is Behaviour b)
                {
                    b.enabled = ((Behaviour)c).enabled;
                    PlayerLoop.behaviours.Add(b);
                }
                map[c] = copy;
            }
            foreach (var child in source.transform.children.ToList())
                CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type type)
        {
            if (type.IsArray)
                return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(type.GetGenericArguments()[0]);
            // Arrays and lists of arrays or lists pass this check through the recursion and are
            // copied. Unity does not serialize such nested containers, so its clones leave them at
            // their default.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || typeof(UnityEventBase).IsAssignableFrom(type) || (type.IsValueType && type.Namespace == "UnityEngine")
                || (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field stays null in the clone. Unity instead fills a null field of a
                // plain [Serializable] class (without SerializeReference) with a new default
                // instance when it serializes.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case UnityEventBase e:
                    return e.CloneFor(target => target is Object o && map.TryGetValue(o, out var m) ? m : target);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        copy.Add(CopyValue(item, map));
                    return copy;
            }
            if (value.GetType().IsValueType)
                return value;
            var instance = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
            CopyFields(value, instance, map);
            return instance;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        /// <summary>
        /// HOST: the code that builds what the scene with this build index holds.
        /// </summary>
        public static void Register(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        public static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The mode is ignored and the scene is built at once, inside this call. Unity loads
            // the scene on the next frame, and in Single mode it unloads the current scene's
            // objects, which this stub never does.
            Build(buildIndex);
        }

        /// <summary>
        /// The mode is ignored and nothing is unloaded. The scene is built, and isDone set, at the
        /// start of the next Step; progress and allowSceneActivation are not modelled as they are
        /// in Unity.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            PlayerLoop.pendingLoads.Add(new KeyValuePair<int, AsyncOperation>(buildIndex, op));
            return op;
        }

        internal static void Build(int buildIndex)
        {
            if (!scenes.TryGetValue(buildIndex, out var build))
            {
                Debug.LogError("Scene with build index " + buildIndex + " is not in the build");
                return;
            }
            PlayerLoop.BeginBuild();
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                PlayerLoop.EndBuild();
            }
        }
    }
}
