/*
 * Base class that gives a MonoBehaviour subclass one global instance. Instance creates a
 * GameObject named after the type when none is registered. Awake registers the first component and
 * runs Init, and any later duplicate removes its own component.
 */
using UnityEngine;

namespace RENTAREL{
    public abstract class MonoSingleton<T> : MonoBehaviour  where T : MonoSingleton<T>
    {
        private static T _instance= null;
        private static string _name = null;
        private static System.Object _sysLock = new object();
        public static T Instance {
            get {
                if (_instance == null) {
                    lock (_sysLock) {
                        // Adding T to an active new GameObject runs its Awake right away, so Init
                        // has already run by the time GetComponent returns.
                        _instance = new GameObject(_name, new System.Type[] { typeof(T) }).GetComponent<T>();
                        _instance.name = string.Format("[{0}]", typeof(T));
                    }
                }
                return _instance;
            }
        }

        protected abstract void Init();

        protected abstract void UnInit();
        void Awake() {
            if (_instance == null) {
                lock (_sysLock) {
                    _instance = this as T;
                    _instance.Init();
                }
            } else {
                Destroy(this);
            }
        }

        private void OnDestroy() {
            if (_instance == this) {
                UnInit();
                _instance = null;
            }
        }
        void OnApplicationQuit() {
            UnInit();
            _instance = null;
        }

    }
}
