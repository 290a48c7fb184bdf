// Stand-in for the Unity engine API (not Unity; renders nothing): Component, Behaviour, MonoBehaviour
// and the life cycle messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) sent by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        internal override string NameCore
        {
            get { return _gameObject is null ? base.NameCore : _gameObject.name; }
            set
            {
                if (_gameObject is null)
                {
                    base.NameCore = value;
                }
                else
                {
                    _gameObject.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _messages =
            new Dictionary<(Type, string), MethodInfo>();

        [SerializeField] private bool _enabled = true;
        internal bool _awoken;
        internal bool _live;    // OnEnable has run and OnDisable has not since
        internal bool _started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                UpdateState();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _live && !_destroyed; }
        }

        // Brings the life cycle in line with the object's state: Awake the first time the object is
        // active in the hierarchy, then OnEnable or OnDisable as "active and enabled" changes.
        internal void UpdateState()
        {
            if (_destroyed || _gameObject is null)
            {
                return;
            }
            if (!_awoken && _gameObject.activeInHierarchy)
            {
                _awoken = true;
                Send("Awake");
            }
            bool shouldBeLive = _awoken && _enabled && !_destroyed && _gameObject.activeInHierarchy;
            if (shouldBeLive && !_live)
            {
                _live = true;
                Send("OnEnable");
            }
            else if (!shouldBeLive && _live)
            {
                _live = false;
                Send("OnDisable");
            }
        }

        // Called after anything that may change activeInHierarchy of a subtree.
        internal static void RefreshTree(GameObject gameObject)
        {
            foreach (Component component in gameObject._components.ToArray())
            {
                (component as Behaviour)?.UpdateState();
            }
            foreach (Transform child in gameObject.transform._children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        // Calls the parameterless instance method of that name (any access, most derived first);
        // an exception is logged, as Unity does, and does not stop the caller.
        internal void Send(string message)
        {
            MethodInfo method = FindMessage(GetType(), message);
            if (method is null)
            {
                return;
            }
            try
            {
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            lock (_messages)
            {
                if (_messages.TryGetValue((type, message), out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly;
                for (Type t = type; found is null && t != null && t != typeof(Behaviour); t = t.BaseType)
                {
                    found = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
                }
                _messages[(type, message)] = found;
                return found;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
