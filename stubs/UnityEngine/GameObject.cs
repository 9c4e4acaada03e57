// Stand-in for UnityEngine.GameObject (Unity engine): holds components and a Transform; active state is hierarchy-aware.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        bool active = true;
        internal bool isAsset;

        /// <summary>Stand-in only: a placeholder from Resources (or a clone or child of one) is lenient:
        /// transform.Find creates missing children and GetComponent adds a missing engine component.</summary>
        public bool isPlaceholder;

        /// <summary>
        /// Any int is kept here, whereas Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer;
        /// <summary>
        /// The tag is a plain field that takes any string, whereas Unity throws when a tag not
        /// defined in the tag manager is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = false;
            foreach (var t in components) if (typeof(RectTransform).IsAssignableFrom(t)) rect = true;
            Init(rect);
            Engine.Register(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        // Creates an object without registering it or running any message (used by the cloner).
        internal GameObject(string name, bool rect, bool activeSelf)
        {
            this.name = name;
            active = activeSelf;
            Init(rect);
        }

        void Init(bool rect)
        {
            transformRef = rect ? new RectTransform() : new Transform();
            transformRef.gameObjectRef = this;
            transformRef.name = name;
            components.Add(transformRef);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return transformRef; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object reads as inactive here, whereas Unity throws a
                // MissingReferenceException when a destroyed GameObject is used.
                if (destroyed || !active) return false;
                var p = transformRef.parentRef;
                return p == null ? !isAsset : p.gameObjectRef.activeInHierarchy;
            }
        }
        /// <summary>
        /// Only compares the strings, whereas Unity reports an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            // A call on a destroyed object is silently ignored here, whereas Unity throws a
            // MissingReferenceException.
            if (destroyed || value == active) return;
            bool before = activeInHierarchy;
            active = value;
            Engine.HierarchyActiveChanged(transformRef, before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transformRef is RectTransform)) SwapToRectTransform();
                return transformRef;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            c.name = name;
            components.Add(c);
            if (isPlaceholder) WireFields(c);
            c.OnAdded();
            Engine.ComponentAdded(c);
            return c;
        }

        // A game script on a placeholder gets the references its prefab would set: each empty public field of a
        // component type is taken from the child named like the field.
        void WireFields(Component c)
        {
            if (c.GetType().Assembly == typeof(GameObject).Assembly) return;
            foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                if (typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                    f.SetValue(c, transformRef.Find(f.Name).GetComponent(f.FieldType));
        }

        // A lenient child made by transform.Find on a placeholder; it stays out of the scene when the parent is an asset.
        internal static GameObject MakePlaceholderChild(string name, Transform parent)
        {
            var go = new GameObject(name, parent is RectTransform, true);
            go.isPlaceholder = true;
            go.transformRef.SetParentRaw(parent);
            if (!IsInAsset(parent)) Engine.ActivateNew(go);
            return go;
        }
        static bool IsInAsset(Transform t) { return t.root.gameObjectRef.isAsset; }

        internal void SwapToRectTransform()
        {
            var old = transformRef;
            var rt = new RectTransform();
            rt.gameObjectRef = this;
            rt.name = name;
            rt.CopyFrom(old);
            components[components.IndexOf(old)] = rt;
            transformRef = rt;
            old.destroyed = true;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            if (isPlaceholder && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && IsEngineType(type))
                return AddComponent(type);
            return null;
        }
        // Only the engine's own components are made on demand; a game script a prefab carries is a line of its .prefab file.
        static bool IsEngineType(Type type)
        {
            return type.Namespace != null && (type.Namespace == "UnityEngine" || type.Namespace.StartsWith("UnityEngine."));
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return transformRef.GetComponentInChildrenImpl<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transformRef.GetComponentInChildrenImpl<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transformRef.GetComponentsInChildrenImpl<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transformRef.GetComponentsInChildrenImpl<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transformRef.GetComponentInParentImpl<T>(); }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, true); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, true); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options == SendMessageOptions.RequireReceiver); }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy || go.name != first) continue;
                if ((rooted || slash >= 0) && go.transformRef.parentRef != null) continue;
                if (slash < 0) return go;
                var t = go.transformRef.FindStrict(path.Substring(slash + 1));
                if (t != null && t.gameObjectRef.activeInHierarchy) return t.gameObjectRef;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An unknown tag just gives null here, whereas Unity throws for a tag not defined in
            // the tag manager.
            foreach (var go in Engine.AllObjects()) if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
