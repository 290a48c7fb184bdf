using System;
using System.Threading;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    /// <summary>
    /// Builds scene objects in code as loading a scene would: objects, components and their
    /// serialized fields.
    /// </summary>
    internal static class Scene
    {
        internal static GameObject Object(string name, Transform parent = null, bool active = true)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(active);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent, false);
            }
            return gameObject;
        }

        internal static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Object(name, parent, active).AddComponent<T>();
        }

        /// <summary>
        /// A button with its caption, the first Text under it.
        /// </summary>
        internal static Button Button(string name, Transform parent)
        {
            var button = Add<Button>(name, parent);
            Add<Text>(name + "Caption", button.transform);
            return button;
        }

        /// <summary>
        /// Sets a serialized field, walking up the base classes.
        /// </summary>
        internal static void Set(object component, string field, object value)
        {
            SceneLoader.Set(component, field, value);
        }

        /// <summary>
        /// Runs frames until done, failing after five seconds.
        /// </summary>
        internal static void Until(Func<bool> done)
        {
            var deadline = DateTime.Now.AddSeconds(5);
            while (!done())
            {
                Assert.True(DateTime.Now < deadline, "Timed out.");
                EngineLoop.RunFrame(0.05f);
                Thread.Sleep(20);
            }
        }

        internal static void Frames(int count, float deltaTime = 0.1f)
        {
            for (var i = 0; i < count; i++)
            {
                EngineLoop.RunFrame(deltaTime);
            }
        }

        /// <summary>
        /// A child object named after the field, with a T that goes into that serialized field.
        /// </summary>
        internal static T Part<T>(Component owner, string field) where T : Component
        {
            var part = Add<T>(field, owner.transform);
            Set(owner, field, part);
            return part;
        }

        /// <summary>
        /// The value of a field (serialized or private), walking up the base classes.
        /// </summary>
        internal static T Get<T>(object component, string field)
        {
            return (T)SceneLoader.Field(component, field).GetValue(component);
        }

        /// <summary>
        /// As Part, for a button with its caption.
        /// </summary>
        internal static Button ButtonPart(Component owner, string field)
        {
            var button = Button(field, owner.transform);
            Set(owner, field, button);
            return button;
        }
    }
}
