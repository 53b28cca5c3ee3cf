// Stand-in for the maker's core library (IxveliaGameCore.Scripts): persistent and scene-local singletons.
using UnityEngine;

namespace IxveliaGameCore.Scripts
{
    /// <summary>
    /// Persistent singleton: the first instance keeps itself across scene loads; a later duplicate destroys
    /// itself and its Awake returns false.
    /// </summary>
    public class Singleton<T> : SingletonNotPersistent<T> where T : MonoBehaviour
    {
        protected virtual bool Awake()
        {
            if (Instance != (Object)this)
            {
                Destroy(gameObject);
                return false;
            }
            DontDestroyOnLoad(gameObject);
            return true;
        }
    }

    /// <summary>Scene-local singleton: Instance is the live instance of the current scene.</summary>
    public class SingletonNotPersistent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        /// <summary>The live instance, found even before its Awake ran.</summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<T>(true);
                return _instance;
            }
        }
    }
}
