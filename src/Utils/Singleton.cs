/*
 * Lazily creates one shared instance per type T through a double-checked lock, so concurrent first
 * reads build only one object.
 */
using System;
namespace Utils {
    public class Singleton<T> where T : class, new() {
        private static T s_instance;
        private static readonly object s_synclock = new object();
        private Singleton() { }
        public static T Instance {
            get {
                if(s_instance == null) {
                    lock(s_synclock) {
                        if(s_instance == null) {
                            s_instance = Activator.CreateInstance<T>();
                        }
                    }
                }
                return s_instance;
            }
            // The setter skips the lock and can replace or clear the instance at any time.
            set {
                s_instance = value;
            }
        }
    }
}
