// Stand-in for the Unity engine API (not Unity; renders nothing): the cloning behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    // Clones a GameObject tree as Unity does: the same objects, tags, active states and components,
    // with the fields Unity serializes copied (public fields and [SerializeField] ones; the built-in
    // components keep their state in such fields too). References to objects inside the original tree
    // are pointed at the matching clones; references outside it are kept. A UnityEvent becomes a new,
    // empty one (listeners added at run time are not copied).
    internal static class Cloner
    {
        private const BindingFlags InstanceFields =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;

        internal static Object CloneTree(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneStructure(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component component)
                {
                    CopyFields(component, pair.Value, typeof(Component), map, 0);
                }
            }
            Behaviour.RefreshTree(root);
            return map[original];
        }

        // Objects and components only, with no life cycle messages yet.
        private static GameObject CloneStructure(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone._activeSelf = source.activeSelf;
            map[source] = clone;
            if (!(parent is null))
            {
                clone.transform.AttachTo(parent);
            }
            foreach (Component component in source._components)
            {
                if (component is Transform)
                {
                    map[component] = clone.transform;
                    continue;
                }
                Component copy = GameObject.CreateComponent(component.GetType());
                copy._gameObject = clone;
                clone._components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform._children)
            {
                CloneStructure(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        // Copies the serialized fields of source's type and its bases, down to (not including) stopAt.
        private static void CopyFields(object source, object target, Type stopAt, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = source.GetType(); type != null && type != stopAt; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    if (IsSerialized(field))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsLiteral && !field.IsNotSerialized
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                && IsSerializableType(field.FieldType);
        }

        // Roughly Unity's rule: primitives, enums, strings, structs, engine objects, UnityEvents,
        // one-dimensional arrays and List<T> of those, and [Serializable] classes of the game.
        private static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)
                || typeof(Object).IsAssignableFrom(type) || typeof(UnityEvent).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition() == typeof(List<>)
                    && IsSerializableType(type.GetGenericArguments()[0]);
            }
            if (type.IsValueType)
            {
                return true;
            }
            return type.IsClass && !type.IsAbstract && type.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object clone) ? clone : obj;
                case UnityEvent unityEvent:
                    return Activator.CreateInstance(unityEvent.GetType(), nonPublic: true);
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    }
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map, depth));
                    }
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, nonPublic: true)
                : FormatterServices.GetUninitializedObject(type);
            CopyFields(value, copy, typeof(object), map, depth + 1);
            return copy;
        }
    }
}
