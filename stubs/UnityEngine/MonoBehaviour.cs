// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base; its messages are run by the stand-in frame loop (Engine).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;

        /// <summary>
        /// Starts false here, while Unity's useGUILayout starts true; nothing in this stub reads
        /// it.
        /// </summary>
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (gameObjectRef == null || !gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var r = Engine.CallMessage(this, methodName, value, value != null) as IEnumerator;
            return StartCoroutine(r);
        }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, routine, null); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, null, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }

        public static void print(object message) { Debug.Log(message); }
    }
}
