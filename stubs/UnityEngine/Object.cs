// Stand-in for the Unity engine API (not Unity; renders nothing): the base Object and SerializeField.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        private string _name = "";

        public string name
        {
            get { return NameCore; }
            set { NameCore = value; }
        }

        internal virtual string NameCore
        {
            get { return _name; }
            set { _name = value ?? ""; }
        }

        // False when the reference is null or the object has been destroyed.
        public static implicit operator bool(Object obj)
        {
            return !(obj is null) && !obj._destroyed;
        }

        // Unity's comparison: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            return Compare(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !Compare(a, b);
        }

        public override bool Equals(object other)
        {
            if (!(other is null) && !(other is Object))
            {
                return false;
            }
            return Compare(this, other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        private static bool Compare(Object a, Object b)
        {
            if (a is null && b is null)
            {
                return true;
            }
            if (b is null)
            {
                return a._destroyed;
            }
            if (a is null)
            {
                return b._destroyed;
            }
            return ReferenceEquals(a, b);
        }

        // Clones a GameObject's whole tree; for a component, clones its GameObject's tree and returns
        // the matching component of the clone. The clone is a new root.
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject || original is Component)
            {
                return (T)Cloner.CloneTree(original);
            }
            var copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return (T)copy;
        }

        // Deferred to the end of the current frame (EngineLoop.RunFrame).
        public static void Destroy(Object obj)
        {
            EngineLoop.DestroyLater(obj);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
