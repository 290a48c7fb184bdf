using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hangar platform: the hangar states it plays in the order they were queued, and its label.
/// </summary>
internal class DockPlatform : MonoBehaviour
{
    [SerializeField] private TextMesh _hangarNumberText;

    private readonly Queue<SqlAdapter.HangarState> _states = new Queue<SqlAdapter.HangarState>();

    /// <summary>
    /// The state being played, null when none.
    /// </summary>
    internal SqlAdapter.HangarState? CurrentState;

    private void OnEnable()
    {
        if (_hangarNumberText == null)
        {
            Debug.Log("_hangarNumberText is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// Queues a state; states play in the order added.
    /// </summary>
    public void AddStateToList(SqlAdapter.HangarState state)
    {
        lock (_states)
        {
            _states.Enqueue(state);
        }
    }

    internal int QueuedStates
    {
        get
        {
            lock (_states)
            {
                return _states.Count;
            }
        }
    }

    /// <summary>
    /// The platform's label.
    /// </summary>
    public int HangarNumber
    {
        set { _hangarNumberText.text = value.ToString(); }
    }

    private void Update()
    {
        lock (_states)
        {
            CurrentState = _states.Count > 0 ? _states.Dequeue() : (SqlAdapter.HangarState?)null;
        }
    }
}
