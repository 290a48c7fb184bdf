// Stand-in for the Unity engine API (not Unity; renders nothing): GameObject.
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Builds a scene object whose constructor registers it as a root with EngineLoop, and whose
    /// SetActive and AddComponent drive its behaviours' life cycle through Behaviour.RefreshTree
    /// and UpdateState.
    /// </summary>
    public sealed class GameObject : Object
    {
        // The first component is always the transform; every object gets a RectTransform so that
        // UI objects have one (RectTransform : Transform).
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        private readonly RectTransform _transform;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new RectTransform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineLoop.AddRoot(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public string tag
        {
            get { return _tag; }
            // This stub stores any string as the tag, unlike Unity, which throws a UnityException
            // when the tag is not defined in the project's tag list.
            set { _tag = value; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf)
                {
                    return false;
                }
                Transform parent = _transform.parent;
                return parent is null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Behaviour.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Awake (and OnEnable, if enabled) run at once when the object is active in the hierarchy.
        public Component AddComponent(Type componentType)
        {
            if (componentType is null)
            {
                throw new ArgumentNullException(nameof(componentType));
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return _transform;
            }
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("Cannot add component of type " + componentType.FullName);
            }
            Component component = CreateComponent(componentType);
            component._gameObject = this;
            _components.Add(component);
            (component as Behaviour)?.UpdateState();
            return component;
        }

        internal static Component CreateComponent(Type componentType)
        {
            try
            {
                return (Component)Activator.CreateInstance(componentType, nonPublic: true);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (component is T match)
                {
                    return match;
                }
            }
            return default(T);
        }

        // This object first (if active), then its children depth-first, skipping inactive objects.
        public T GetComponentInChildren<T>()
        {
            if (activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in _transform._children.ToArray())
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> result)
        {
            if (includeInactive || gameObject.activeInHierarchy)
            {
                foreach (Component component in gameObject._components)
                {
                    if (component is T match)
                    {
                        result.Add(match);
                    }
                }
            }
            foreach (Transform child in gameObject._transform._children)
            {
                Collect(child.gameObject, includeInactive, result);
            }
        }
    }
}
