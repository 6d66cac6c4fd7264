// Stand-in for the Unity engine (UnityEngine), which is not on this machine and is not rebuilt.
// It holds only the members that the plug-in and the example call: a GameObject that creates
// components and runs their Awake, Object.Destroy that runs OnDestroy, and empty asset types.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name = "";

        /// <summary>
        /// The engine calls OnDestroy on a component that is destroyed, whether it is public or
        /// private.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is MonoBehaviour)
            {
                Invoke(obj, "OnDestroy");
            }
        }

        // The engine finds its message methods by name, at any access level.
        internal static void Invoke(Object target, string message) =>
            target.GetType()
                .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, null);
    }

    public class MonoBehaviour : Object
    {
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Creates the component and runs its Awake at once, as the engine does for an active
        /// GameObject.
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new() { name = name };
            Invoke(component, "Awake");
            return component;
        }
    }

    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : MonoBehaviour
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public enum KeyCode
    {
        None,
        Return,
        Escape,
        Space,
        A,
        B,
        C
    }
}
