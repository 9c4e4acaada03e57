// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): parts attached to a GameObject.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Components reach their GameObject through gameObjectRef, and setting enabled to a new value
    /// hands the behaviour to Engine, which sends OnEnable or OnDisable only while the object is
    /// active in the hierarchy.
    /// </summary>
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef == null ? null : gameObjectRef.transformRef; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }
        public bool CompareTag(string t) { return gameObjectRef.tag == t; }

        /// <summary>Stand-in hook: called right after the component is attached (before Awake).</summary>
        protected internal virtual void OnAdded() { }
        /// <summary>Stand-in hook: called when the component (or its object) is destroyed.</summary>
        protected internal virtual void OnRemoved() { }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildrenImpl<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transform.GetComponentInChildrenImpl<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildrenImpl<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildrenImpl<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParentImpl<T>(); }

        public void SendMessage(string methodName) { Engine.SendMessage(gameObjectRef, methodName, null, false, true); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(gameObjectRef, methodName, value, true, true); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(gameObjectRef, methodName, value, true, options == SendMessageOptions.RequireReceiver); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
    }
}
