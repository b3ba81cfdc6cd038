/*
 * Lazily builds one instance of T under a lock and calls Init on it once.
 */
namespace RENTAREL{
    public abstract class Singleton<T>   where T : Singleton<T>, new()
    {
        private static T _instance = null;
        private static System.Object _sysLock = new object();

        public static T Instance {
            get {
                lock (_sysLock) {
                    if (_instance == null) {
                        _instance = new T();
                        _instance.Init();
                    }
                    return _instance;
                }
            }
        }

        protected abstract void Init();

        protected abstract void UnInit();

        /// <summary>
        /// Calls UnInit but keeps the stored instance, so Instance still returns that same object
        /// afterwards.
        /// </summary>
        public virtual void Dispose() {
            UnInit();
        }
    }
}
