// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] internal readonly int _instanceId = ++_nextId;
        [NonSerialized] private string _name;

        public virtual string name { get => _name; set => _name = value; }

        public int GetInstanceID() => _instanceId;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => _instanceId;
        /// <summary>
        /// This gives only the name, unlike Unity, whose ToString also appends the object's type in
        /// brackets.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go)
                return (T)(Object)Prefabs.Clone(go, parent);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                Prefabs.Clone(c.gameObject, parent, map);
                return (T)map[c];
            }
            // Any other object, such as a ScriptableObject, is returned itself here and not
            // copied, unlike Unity, which instantiates a clone of it.
            return original;
        }

        public static void Destroy(Object obj) => Lifecycle.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject._persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (var o in Lifecycle.AllObjects())
            {
                if (o is T t && (includeInactive || IsActive(o)))
                    return t;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var o in Lifecycle.AllObjects())
            {
                if (o is T t && IsActive(o))
                    result.Add(t);
            }
            return result.ToArray();
        }

        private static bool IsActive(Object o) =>
            o is GameObject g ? g.activeInHierarchy : !(o is Component c) || c.gameObject.activeInHierarchy;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool _persistent;
        [NonSerialized] internal bool _prefab;
        [NonSerialized] private Transform _transform;

        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            Lifecycle.Register(this);
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_destroyed && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// An undefined tag just compares unequal and gives false in this stub, unlike Unity, which
        /// reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Lifecycle.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            Lifecycle.Attach(this, component);
            Lifecycle.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (var c in _components)
            {
                if (c is T t && !c._destroyed)
                    result.Add(t);
            }
            return result.ToArray();
        }

        /// <summary>Depth-first over this object and its children, active ones only.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default;
            var own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (var child in _transform._children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var result = new List<T>();
            if (!activeInHierarchy)
                return result.ToArray();
            result.AddRange(GetComponents<T>());
            foreach (var child in _transform._children)
                result.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return result.ToArray();
        }

        /// <summary>
        /// Inactive objects on the way up are searched too here, unlike Unity, whose
        /// GetComponentInParent without includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var tr = _transform; tr != null; tr = tr.parent)
            {
                var found = tr.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }

        public bool CompareTag(string value) => _gameObject.tag == value;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && !_destroyed && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _onEnableCalled;
        [NonSerialized] internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent never adds the required components, unlike Unity,
        /// which adds them when a component with this attribute is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
