using UnityEngine;


namespace UnityFramework
{
    /// <summary>
    /// Hands Unity's Update, OnGUI and OnDestroy on to classes that are not MonoBehaviours.
    /// </summary>
    public class CoroutineManager : MonoBehaviour, ISingleton
    {
        /// <summary>
        /// Each hook stays null until someone subscribes, so the null checks let frames run with no
        /// listener.
        /// </summary>
        public Callback onUpdate = null;
        public Callback onGUI = null;
        public Callback onDestroy = null;

        public static CoroutineManager Instance
        {
            get
            {
                return MonoSingletonProperty<CoroutineManager>.Instance;
            }
        }

        public void OnSingletonInit()
        {
        }

        void Update()
        {
            if (onUpdate != null)
                onUpdate();
        }

        void OnGUI()
        {
            if (onGUI != null)
                onGUI();
        }

        /// <summary>
        /// Destroying this object runs onDestroy; the console tests rely on that to unhook.
        /// </summary>
        void OnDestroy()
        {
            if (onDestroy != null)
                onDestroy();
        }
    }
}
