// Stands in for the Unity engine's GameObject: a named object with components and a transform,
// kept in the list of live objects that the engine loop and Find walk.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            live.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only, unlike Unity, which also takes a slash path and skips
            // inactive objects.
            return live.Find(go => go.name == name);
        }

        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                behaviour.SendMessage("OnDestroy");
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            transform.parent = null;
            live.Remove(this);
            destroyed = true;
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
        }
    }
}
