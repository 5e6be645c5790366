// Stand-in for the engine's runtime loop (Unity plays this part on a device). The host program calls
// Engine.Step() once a frame and sets the input; scripts get their lifecycle calls from here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        internal static readonly List<AsyncOperation> PendingLoads = new List<AsyncOperation>();
        internal static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        private static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();

        /// <summary>Set by Application.Quit: the host stops.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>A template outside every scene: never found, updated or destroyed by a scene load.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go._prefab = true;
            return go;
        }

        /// <summary>Every live scene object, active or not.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return Objects.Where(g => !g._destroyed && !g.IsPrefab).ToList();
        }

        /// <summary>Advances one frame of the fixed step.</summary>
        public static void Step()
        {
            Time.time += Time.deltaTime;
            foreach (var load in PendingLoads.ToList())
            {
                PendingLoads.Remove(load);
                SceneManager.LoadScene(load.SceneIndex);
                load.isDone = true;
            }
            foreach (var b in Running()) if (!b._started) { b._started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per Step here, followed by the velocity move. Unity
            // runs it once per elapsed fixed timestep, which can be zero or several times in a
            // frame.
            foreach (var b in Running()) if (b._started) Call(b, "FixedUpdate");
            foreach (var body in Bodies.Where(r => !r._destroyed && r.gameObject.activeInHierarchy).ToList())
                body.transform.position = body.transform.position + (Vector3)(body.velocity * Time.fixedDeltaTime);
            foreach (var b in Running()) if (b._started) Call(b, "Update");
            foreach (var invoke in Invokes.Where(i => i.Due <= Time.time + 1E-4f).ToList())
            {
                Invokes.Remove(invoke);
                if (!invoke.Target._destroyed) Call(invoke.Target, invoke.Method);
            }
            foreach (var b in Behaviours.ToList())
                foreach (var routine in b._coroutines.ToList())
                    if (b._destroyed || !b.gameObject.activeInHierarchy || !routine.MoveNext())
                        b._coroutines.Remove(routine);
            foreach (var b in Running()) if (b._started) Call(b, "LateUpdate");
            foreach (var b in Running()) if (b._started) Call(b, "OnGUI");
            Input.EndFrame();
        }

        /// <summary>Destroys every object and clears the engine's state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.Where(g => ReferenceEquals(g.transform.parent, null)).ToList()) Destroy(go);
            Objects.Clear();
            Behaviours.Clear();
            Invokes.Clear();
            PendingLoads.Clear();
            Bodies.Clear();
            PlayerPrefs.Clear();
            Input.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            QuitRequested = false;
            SceneManager.Clear();
            Advertisements.Advertisement.SetReadyForTest(false, Advertisements.ShowResult.Failed);
        }

        private static List<MonoBehaviour> Running()
        {
            Behaviours.RemoveAll(b => b._destroyed);
            return Behaviours.Where(b => b._awoken && b.enabled && b.gameObject.activeInHierarchy).ToList();
        }

        internal static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly = false)
        {
            yield return root;
            foreach (var child in root.transform._children.ToList())
                if (!activeOnly || child.gameObject.activeSelf)
                    foreach (var go in Tree(child.gameObject, activeOnly)) yield return go;
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
            }
            if (!b._destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var b in go._components.OfType<MonoBehaviour>().ToList())
                if (!b._destroyed && go.activeInHierarchy) Wake(b);
        }

        /// <summary>Calls a script's method by name, private too, as the engine's messages do.</summary>
        internal static void Call(MonoBehaviour target, string method, params object[] args)
        {
            var key = target.GetType().FullName + "." + method + "/" + args.Length;
            if (!Methods.TryGetValue(key, out var m))
            {
                for (var type = target.GetType(); m == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && (x.GetParameters().Length == args.Length || x.GetParameters().Length == 0));
                Methods[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(target.GetType().Name + "." + method + ": " + e.InnerException);
            }
        }

        /// <summary>
        /// Destruction takes effect at once here, with OnDisable and OnDestroy called inside this
        /// call. Unity's Object.Destroy waits until after the current frame's Update loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform._children.ToList()) Destroy(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go._components.ToList()) DestroyComponent(c, active);
                go._destroyed = true;
                if (!ReferenceEquals(go.transform.parent, null)) go.transform.parent._children.Remove(go.transform);
                Objects.Remove(go);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject._components.Remove(c);
            }
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour b && b._awoken)
            {
                if (active && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c._destroyed = true;
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (copy.activeInHierarchy)
                foreach (var go in Tree(copy).Where(g => g.activeInHierarchy).ToList()) Activate(go);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (!source.activeSelf) copy.SetActive(false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null) { copy.transform.parent = parent; copy.transform.localPosition = source.transform.localPosition; copy.transform.localRotation = source.transform.localRotation; }
            foreach (var c in source._components.Where(c => !(c is Transform)))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.gameObject = copy;
                copy._components.Add(component);
                if (component is MonoBehaviour b) Behaviours.Add(b);
                map[c] = component;
            }
            foreach (var child in source.transform._children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Copies what the engine would serialize: a script's public and [SerializeField] fields, every
        /// field of an engine component. References inside the copied tree point at the copies.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        /// <summary>
        /// Lists and arrays get new containers, but any other non-engine reference, such as an
        /// instance of a serializable class, stays shared with the original. Unity's Instantiate
        /// gives the copy its own deep copy.
        /// </summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o != null && map.TryGetValue(o, out var mapped) ? mapped : value;
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
