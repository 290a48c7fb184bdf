// Stand-in for the Unity engine API (not Unity; renders nothing): the frame loop that the host drives
// (EngineLoop is stand-in only), Time, Application and Debug.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> _roots = new List<GameObject>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();

        // One frame: advance Time, run pending Starts, then Updates of the components alive at the
        // start of the frame (those added during it start next frame), then the deferred Destroys.
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in AllObjects())
            {
                foreach (Component component in gameObject._components)
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour._started && behaviour.isActiveAndEnabled)
                {
                    behaviour._started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour._started && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send("Update");
                }
            }
            DestroyPending();
        }

        // Destroys every live object (OnDisable/OnDestroy as usual), forgets pending work and resets
        // Time and Application.IsQuitRequested: the next frame starts from an empty scene.
        public static void Reset()
        {
            DestroyPending();
            foreach (GameObject root in _roots.ToArray())
            {
                DestroyNow(root);
            }
            _roots.Clear();
            _pendingDestroy.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Application.IsQuitRequested = false;
        }

        internal static void AddRoot(GameObject gameObject)
        {
            _roots.Add(gameObject);
        }

        internal static void RemoveRoot(GameObject gameObject)
        {
            _roots.Remove(gameObject);
        }

        // Every live object, depth-first from the roots (a snapshot).
        internal static List<GameObject> AllObjects()
        {
            var result = new List<GameObject>();
            foreach (GameObject root in _roots)
            {
                AddTree(root, result);
            }
            return result;
        }

        private static void AddTree(GameObject gameObject, List<GameObject> result)
        {
            result.Add(gameObject);
            foreach (Transform child in gameObject.transform._children)
            {
                AddTree(child.gameObject, result);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!(obj is null) && !obj._destroyed && !_pendingDestroy.Contains(obj))
            {
                _pendingDestroy.Add(obj);
            }
        }

        private static void DestroyPending()
        {
            while (_pendingDestroy.Count > 0)
            {
                Object[] batch = _pendingDestroy.ToArray();
                _pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        // A GameObject goes with its whole tree and leaves its parent; a component leaves its object.
        // OnDisable runs for behaviours that were active and enabled, OnDestroy for those that had
        // awoken (Unity sends OnDestroy only to objects that have been active).
        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                List<GameObject> tree = new List<GameObject>();
                AddTree(gameObject, tree);
                gameObject.transform.AttachTo(null);
                RemoveRoot(gameObject);
                var behaviours = new List<Behaviour>();
                foreach (GameObject member in tree)
                {
                    foreach (Component component in member._components)
                    {
                        if (component is Behaviour behaviour)
                        {
                            behaviours.Add(behaviour);
                        }
                    }
                }
                foreach (Behaviour behaviour in behaviours)
                {
                    Retire(behaviour);
                }
                foreach (GameObject member in tree)
                {
                    member._destroyed = true;
                    foreach (Component component in member._components)
                    {
                        component._destroyed = true;
                    }
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component component)
            {
                if (component is Behaviour behaviour)
                {
                    Retire(behaviour);
                }
                component.gameObject?._components.Remove(component);
                component._destroyed = true;
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void Retire(Behaviour behaviour)
        {
            if (behaviour._live)
            {
                behaviour._live = false;
                behaviour.Send("OnDisable");
            }
            if (behaviour._awoken)
            {
                behaviour.Send("OnDestroy");
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        private static volatile bool _quitRequested;

        // Stand-in only: set by Quit; the host's frame loop stops on it. EngineLoop.Reset clears it.
        public static bool IsQuitRequested
        {
            get { return _quitRequested; }
            internal set { _quitRequested = value; }
        }

        public static void Quit()
        {
            _quitRequested = true;
        }
    }

    // Writes one line per message to the console; warnings and errors carry a prefix.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(Format(message));
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + Format(message));
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + Format(message));
        }

        private static string Format(object message)
        {
            return message is null ? "Null" : message.ToString();
        }
    }
}
