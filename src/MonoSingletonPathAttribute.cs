using System;


namespace UnityFramework
{
    /// <summary>
    /// The GameObject path, such as "[Audio]/AudioManager", under which MonoSingletonProperty puts
    /// a singleton.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MonoSingletonPathAttribute : Attribute
    {
        public string PathInHierarchy { get; private set; }

        public MonoSingletonPathAttribute(string pathInHierarchy)
        {
            PathInHierarchy = pathInHierarchy;
        }
    }
}
