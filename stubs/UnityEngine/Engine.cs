// Stand-in for the Unity player loop (Unity engine, internal): object registry, script messages, coroutines, frame order, destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every registered GameObject, MonoBehaviour, running coroutine and delayed destroy in
    /// static lists. Step advances one frame by a given dt in this order: fixed steps, Start,
    /// Update, coroutines, LateUpdate, end-of-frame coroutines, then due destroys. Unlike Unity,
    /// time moves only through Step, so realtimeSinceStartup follows dt rather than the wall clock,
    /// and no rendering or physics runs beyond the FixedStepHook call.
    /// </summary>
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly object[] noArgs = new object[0];

        internal static IEnumerable<GameObject> AllObjects() { return objects.ToArray(); }
        internal static List<GameObject> Roots()
        {
            var list = new List<GameObject>();
            foreach (var go in objects) if (go.transformRef.parentRef == null) list.Add(go);
            return list;
        }

        internal static void Register(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        // ---------- messages ----------
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo>();
            string key = argCount == 0 ? name : name + "/" + argCount;
            MethodInfo m;
            if (byName.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.ContainsGenericParameters) { m = mi; break; }
            byName[key] = m;
            return m;
        }

        internal static void LogException(Exception e)
        {
            var tie = e as TargetInvocationException;
            if (tie != null && tie.InnerException != null) e = tie.InnerException;
            EngineHost.Errors.Add(e);
            Debug.LogException(e);
        }

        // Calls a message if the script defines it. Returns its result.
        internal static object CallMessage(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            var m = hasArg ? FindMethod(mb.GetType(), name, 1) : null;
            object[] args = noArgs;
            if (m != null) args = new[] { arg };
            else m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (Exception e) { LogException(e); return null; }
        }

        static void Message(MonoBehaviour mb, string name)
        {
            var r = CallMessage(mb, name, null, false) as IEnumerator;
            if (r != null && name == "Start") mb.StartCoroutine(r);
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, bool requireReceiver)
        {
            bool found = false;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if ((hasValue ? FindMethod(mb.GetType(), name, 1) : null) == null && FindMethod(mb.GetType(), name, 0) == null) continue;
                found = true;
                CallMessage(mb, name, value, hasValue);
            }
            if (!found && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Broadcast(string name, object arg, bool onlyActive)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && (!onlyActive || mb.isActiveAndEnabled)) CallMessage(mb, name, arg, arg != null);
        }

        // ---------- life cycle ----------
        static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObjectRef.activeInHierarchy)
            {
                mb.enableSent = true;
                Message(mb, "OnEnable");
            }
        }
        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Message(mb, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (c.gameObjectRef.activeInHierarchy) Activate(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.gameObjectRef.activeInHierarchy) return;
            if (mb.enabled) Activate(mb); else Deactivate(mb);
        }

        // The object of t changed (SetActive or SetParent); wasActive is its activeInHierarchy before.
        internal static void HierarchyActiveChanged(Transform t, bool wasActive)
        {
            bool now = t.gameObjectRef.activeInHierarchy;
            if (now == wasActive) return;
            Walk(t, now, true);
        }
        // Sends the messages for a subtree whose active state changed; children that are inactive themselves are skipped.
        static void Walk(Transform t, bool activate, bool isRoot)
        {
            var go = t.gameObjectRef;
            if (go.destroyed || !isRoot && !go.activeSelf) return;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (activate) Activate(mb);
                else { Deactivate(mb); StopCoroutines(mb, null, null); }
            }
            foreach (var child in t.children.ToArray()) Walk(child, activate, false);
        }

        internal static void ActivateNew(GameObject root)
        {
            foreach (var t in root.transformRef.SelfAndDescendants())
            {
                Register(t.gameObjectRef);
                foreach (var c in t.gameObjectRef.components)
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !behaviours.Contains(mb)) behaviours.Add(mb);
                }
            }
            if (root.activeInHierarchy) Walk(root.transformRef, true, true);
        }

        // ---------- destroy ----------
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                var all = new List<Transform>(go.transformRef.SelfAndDescendants());
                if (go.activeInHierarchy) Walk(go.transformRef, false, true);
                foreach (var t in all)
                    foreach (var c in t.gameObjectRef.components.ToArray()) DestroyComponent(c);
                go.transformRef.SetParentRaw(null);
                foreach (var t in all)
                {
                    t.gameObjectRef.destroyed = true;
                    t.destroyed = true;
                    objects.Remove(t.gameObjectRef);
                }
            }
            else if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
                DestroyComponent(comp);
                comp.gameObjectRef.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed || c is Transform) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Deactivate(mb);
                StopCoroutines(mb, null, null);
                if (mb.awoken) Message(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            try { c.OnRemoved(); } catch (Exception e) { LogException(e); }
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!ReferenceEquals(c.owner, owner)) continue;
                if (co != null && c != co) continue;
                if (routine != null && c.routine != routine) continue;
                c.finished = true;
                coroutines.Remove(c);
            }
        }

        // Runs the coroutine until its next wait.
        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            while (!co.finished)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); more = false; co.stack.Clear(); }
                if (co.finished) return;
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                var nested = cur as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                co.waitFor = cur;
                co.yieldFrame = Time.frameCount;
                var ws = cur as WaitForSeconds;
                if (ws != null) co.resumeAt = Time.time + ws.seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            coroutines.Remove(co);
            foreach (var w in coroutines.ToArray())
                if (w.waitFor == co && !w.finished && !w.owner.destroyed) Advance(w);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (co.yieldFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            var other = w as Coroutine;
            if (other != null) return other.finished;
            var op = w as AsyncOperation;
            if (op != null) return op.isDone;
            // Any other value, WaitForFixedUpdate included, resumes on the next frame after
            // Update, not after the next fixed step as in Unity.
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.finished || co.owner.destroyed || !Ready(co, endOfFrame)) continue;
                Advance(co);
            }
        }

        // ---------- frame ----------
        internal static void Step(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;

            // No maximum frame delta caps this loop, unlike Unity's Time.maximumDeltaTime, so a
            // large dt runs every fixed step it covers: dt 1 with fixedDeltaTime 0.02 gives about
            // 50 FixedUpdate calls in one Step.
            if (Time.fixedDeltaTime > 0f)
            {
                float frameDelta = Time.deltaTime;
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    // Only behaviours whose Start has run get FixedUpdate, so one that became live
                    // this frame misses this frame's fixed steps, whereas Unity calls Start before
                    // the first FixedUpdate.
                    foreach (var mb in behaviours.ToArray()) if (Live(mb) && mb.started) CallMessage(mb, "FixedUpdate", null, false);
                    if (EngineHost.FixedStepHook != null) EngineHost.FixedStepHook();
                }
                Time.deltaTime = frameDelta;
            }

            foreach (var mb in behaviours.ToArray())
                if (Live(mb) && !mb.started) { mb.started = true; Message(mb, "Start"); }
            foreach (var mb in behaviours.ToArray()) if (Live(mb) && mb.started) CallMessage(mb, "Update", null, false);
            RunCoroutines(false);
            foreach (var mb in behaviours.ToArray()) if (Live(mb) && mb.started) CallMessage(mb, "LateUpdate", null, false);
            RunCoroutines(true);

            foreach (var p in pendingDestroy.ToArray())
            {
                if (p.Value > Time.time) continue;
                pendingDestroy.Remove(p);
                if (!p.Key.destroyed) DestroyNow(p.Key);
            }
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObjectRef.activeInHierarchy; }

        internal static void Reset()
        {
            foreach (var go in Roots()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
        }
    }
}
