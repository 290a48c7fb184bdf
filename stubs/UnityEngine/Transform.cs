// Stand-in for the Unity engine API (not Unity; renders nothing): Transform and RectTransform.
// Kept simple: world position = parent's world position + localPosition (the parent's scale and
// rotation do not move children); world rotation = parent's rotation * localRotation.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps local position, rotation and scale with parent and child links; world position and
    /// rotation are worked out through the parent chain on every read and write, and AttachTo keeps
    /// the engine loop's root list in step with which transforms have no parent.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Quaternion _localRotation = Quaternion.identity;
        [SerializeField] private Vector3 _localScale = Vector3.one;
        private Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 position
        {
            get { return _parent is null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent is null ? value : value - _parent.position; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Quaternion rotation
        {
            get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the List's ArgumentOutOfRangeException, where Unity
            // throws its own exception for a child out of bounds.
            return _children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // null makes the object a root. worldPositionStays keeps the world position and rotation
        // (localScale is kept either way). Fires OnEnable/OnDisable if activeInHierarchy changes.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent))
            {
                return;
            }
            for (Transform t = parent; !(t is null); t = t._parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: a transform cannot become a child of itself or of its children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            AttachTo(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Behaviour.RefreshTree(gameObject);
        }

        // Moves the transform under parent (null = root) without any life cycle messages.
        internal void AttachTo(Transform parent)
        {
            if (_parent is null)
            {
                EngineLoop.RemoveRoot(gameObject);
            }
            else
            {
                _parent._children.Remove(this);
            }
            _parent = parent;
            if (parent is null)
            {
                EngineLoop.AddRoot(gameObject);
            }
            else
            {
                parent._children.Add(this);
            }
        }

        // Unity's default Space.Self: the rotation is applied after the current local rotation.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 _sizeDelta;

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }
    }
}
