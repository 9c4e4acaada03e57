// Stand-in for Unity's Instantiate (Unity engine, internal): copies a GameObject hierarchy and the serialized fields of its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject hierarchy by reflection. CopyObject builds new objects and components
    /// depth first and records every original-to-copy pair by reference. CopyFields then copies
    /// serialized fields so that references into the copied hierarchy point at the copies, and
    /// Engine.ActivateNew registers the root and sends Awake and OnEnable. Each component's OnAdded
    /// runs before its fields are copied, so it sees default field values.
    /// </summary>
    internal static class Cloner
    {
        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject;
            var srcComp = original as Component;
            if (srcGo == null && srcComp == null)
            {
                var copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (srcGo == null) srcGo = srcComp.gameObjectRef;

            var map = new Dictionary<object, object>(new RefEq());
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CopyObject(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);

            if (parent != null && !parent.destroyed)
            {
                root.transformRef.SetParentRaw(parent);
                if (worldStays && pos == null)
                {
                    root.transformRef.position = srcGo.transformRef.position;
                    root.transformRef.rotation = srcGo.transformRef.rotation;
                }
            }
            if (pos != null) root.transformRef.position = pos.Value;
            if (rot != null) root.transformRef.rotation = rot.Value;

            Engine.ActivateNew(root);
            if (srcComp != null) return (Object)map[srcComp];
            return root;
        }

        static GameObject CopyObject(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.transformRef is RectTransform, src.activeSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            go.isPlaceholder = src.isPlaceholder;
            map[src] = go;
            map[src.transformRef] = go.transformRef;
            go.transformRef.CopyLocal(src.transformRef);
            foreach (var c in src.components)
            {
                if (c.destroyed || c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObjectRef = go;
                nc.name = go.name;
                go.components.Add(nc);
                map[c] = nc;
                var b = c as Behaviour;
                if (b != null) ((Behaviour)nc).isEnabled = b.isEnabled;
                try { nc.OnAdded(); } catch (Exception e) { Engine.LogException(e); }
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in src.transformRef.children)
            {
                if (child.destroyed) continue;
                var nchild = CopyObject(child.gameObjectRef, map, pairs);
                nchild.transformRef.parentRef = go.transformRef;
                go.transformRef.children.Add(nchild.transformRef);
            }
            return go;
        }

        static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }

        // Copies the fields Unity would serialize: for game scripts public or [SerializeField] ones; for stand-ins all but [NonSerialized].
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!IsStub(t) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsStub(t) && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !t.IsArray) return false;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return false;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null) { object m; return map.TryGetValue(o, out m) ? m : o; }
            var type = v.GetType();
            // Past nesting depth 8 an array, list or serializable object is returned as the same
            // reference, so clone and original share it, whereas Unity never shares such plain
            // serialized data between an original and its instance.
            if (type.IsPrimitive || type.IsEnum || v is string || depth > 8) return v;
            var arr = v as Array;
            if (arr != null)
            {
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type)) return v;
            object copy;
            try { copy = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { copy = FormatterServices.GetUninitializedObject(type); }
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
