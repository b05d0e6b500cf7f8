// Stands in for the Unity engine's UnityEngine.Object: a name, a destroyed flag for the bool
// test, and Destroy, which runs OnDestroy on a GameObject's behaviours.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.DestroyNow();
            }
            else if (obj != null)
            {
                obj.destroyed = true;
            }
        }

        // There are no scene loads here, so every object is kept already.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }
}
