// Stand-in for the Unity engine API (not Unity; renders nothing): UnityAction and UnityEvent.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        // Stand-in only: how many listeners have been added.
        public int ListenerCount
        {
            get { return _listeners.Count; }
        }

        // Listeners accumulate; adding the same one twice calls it twice.
        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        // Calls each listener in the order added.
        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
            {
                listener?.Invoke();
            }
        }
    }
}
