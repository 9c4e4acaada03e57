/*
 * Shared logger whose Log writes to the Unity console only while isDebugMode is set; it starts
 * with logging off.
 */
using UnityEngine;
namespace Utils {
    public class DebugLogger {

        public DebugLogger() {

        }

        public static DebugLogger GetInstance() {
            return Singleton<DebugLogger>.Instance;
        }

        public bool isDebugMode {
            get;
            set;
        }

        public void Log(string logContent) {
            if(isDebugMode) {
                Debug.Log(logContent);
            }
        }
    }
}
