using System;
using UnityEngine;


namespace UnityFramework
{
    /// <summary>
    /// MonoBehaviour singleton: the first use finds or creates a GameObject for each part of T's
    /// MonoSingletonPath (the type's name without one), keeps the root across scene loads, adds T
    /// to the last one and calls OnSingletonInit once.
    /// </summary>
    public static class MonoSingletonProperty<T> where T : MonoBehaviour, ISingleton
    {
        private static T _instance = null;

        public static T Instance
        {
            get
            {
                // A destroyed instance tests false, so a new one is made in its place.
                if (!_instance)
                {
                    _instance = CreateGameObject().AddComponent<T>();
                    _instance.OnSingletonInit();
                }
                return _instance;
            }
        }

        static GameObject CreateGameObject()
        {
            MonoSingletonPathAttribute attribute = (MonoSingletonPathAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(MonoSingletonPathAttribute));
            string path = attribute != null ? attribute.PathInHierarchy : typeof(T).Name;

            GameObject parent = null;
            foreach (string part in path.Split('/'))
            {
                GameObject go = null;
                if (parent == null)
                {
                    go = GameObject.Find(part);
                }
                else
                {
                    Transform child = parent.transform.Find(part);
                    go = child != null ? child.gameObject : null;
                }

                if (go == null)
                {
                    go = new GameObject(part);
                    if (parent == null)
                    {
                        UnityEngine.Object.DontDestroyOnLoad(go);
                    }
                    else
                    {
                        go.transform.parent = parent.transform;
                    }
                }
                parent = go;
            }
            return parent;
        }
    }
}
