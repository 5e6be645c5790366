// Stand-in for the engine's object model (Unity's UnityEngine API, written from what the game calls):
// objects, game objects, components, scripts and their lifecycle. Not the engine: no renderer, no
// physics solver. Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        private string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = !ReferenceEquals(a, null) && !a._destroyed;
            bool bLive = !ReferenceEquals(b, null) && !b._destroyed;
            if (ReferenceEquals(b, null)) return !aLive;
            if (ReferenceEquals(a, null)) return !bLive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child's root is marked, so the whole hierarchy it belongs to is kept. Unity
            // applies DontDestroyOnLoad only to root objects and components on them, and only
            // warns for a child.
            if (go != null) go.transform.root.gameObject._kept = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go._components.Where(c => type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)));
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _kept;
        internal bool _prefab;
        private bool _activeSelf = true;
        private Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            _transform = new Transform();
            _transform.gameObject = this;
            _components.Add(_transform);
            Engine.Objects.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public string tag { get; set; }
        public bool activeSelf { get { return _activeSelf; } }
        public bool active { get { return activeInHierarchy; } }
        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf) return false;
                var parent = _transform.parent;
                return ReferenceEquals(parent, null) ? !_prefab : parent.gameObject.activeInHierarchy;
            }
        }

        internal bool IsPrefab { get { return _transform.root.gameObject._prefab; } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            var before = Engine.Tree(this).Where(g => g.activeInHierarchy).ToList();
            _activeSelf = value;
            var after = Engine.Tree(this).Where(g => g.activeInHierarchy).ToList();
            foreach (var go in before.Except(after))
                foreach (var b in go._components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
                    Engine.Call(b, "OnDisable");
            foreach (var go in after.Except(before))
                Engine.Activate(go);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour b)
            {
                Engine.Behaviours.Add(b);
                if (activeInHierarchy) Engine.Wake(b);
            }
            return component;
        }

        public T GetComponent<T>() { return _components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return _components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            return Engine.Tree(this, true).SelectMany(g => g._components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way up are searched as well. Unity's
            // GetComponentInParent<T>() returns only components on active GameObjects.
            for (var t = _transform; !ReferenceEquals(t, null); t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (var b in _components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, value);
        }

        public static GameObject Find(string name)
        {
            // Only an exact match on the whole name counts, so a path such as "a/b" finds nothing.
            // Unity's GameObject.Find also accepts hierarchy paths.
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && gameObject.activeInHierarchy && b._awoken)
                    Engine.Call(b, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return !_destroyed && _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal readonly List<IEnumerator> _coroutines = new List<IEnumerator>();

        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(new Engine.PendingInvoke { Target = this, Method = methodName, Due = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.Invokes.RemoveAll(i => i.Target == this && i.Method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The first step runs at once even when the GameObject is inactive. Unity refuses to
            // start a coroutine on an inactive GameObject and logs an error.
            if (routine.MoveNext()) _coroutines.Add(routine);
            return new Coroutine();
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                var position = this.position;
                var rotation = this.rotation;
                if (!ReferenceEquals(_parent, null)) _parent._children.Remove(this);
                _parent = value;
                if (!ReferenceEquals(value, null)) value._children.Add(this);
                this.position = position;
                this.rotation = rotation;
            }
        }

        public Transform root { get { return ReferenceEquals(_parent, null) ? this : _parent.root; } }
        public int childCount { get { return _children.Count; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return ReferenceEquals(_parent, null) ? local : _parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                var s = localScale;
                var inverse = Matrix4x4.Scale(new Vector3(1 / s.x, 1 / s.y, 1 / s.z))
                    * Matrix4x4.Rotate(Quaternion.Inverse(localRotation)) * Matrix4x4.Translate(-localPosition);
                return ReferenceEquals(_parent, null) ? inverse : inverse * _parent.worldToLocalMatrix;
            }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(_parent, null) ? localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = ReferenceEquals(_parent, null) ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(_parent, null) ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        /// <summary>
        /// Only direct children whose name matches exactly are found. Unity's Transform.Find also
        /// walks "a/b" paths down the hierarchy.
        /// </summary>
        public Transform Find(string name) { return _children.FirstOrDefault(c => c.name == name); }
        public Transform GetChild(int index) { return _children[index]; }
        public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

        public void SetAsFirstSibling()
        {
            if (ReferenceEquals(_parent, null)) return;
            _parent._children.Remove(this);
            _parent._children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            if (ReferenceEquals(_parent, null)) return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }

        /// <summary>
        /// Every root transform reports 0 here. Unity gives a root its index among the root objects
        /// of its scene.
        /// </summary>
        public int GetSiblingIndex() { return ReferenceEquals(_parent, null) ? 0 : _parent._children.IndexOf(this); }
    }

    public class Coroutine
    {
    }
}
