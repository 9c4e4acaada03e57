// Stand-in only (no Unity counterpart): the host's pointer, delivering presses, clicks and drags to UI objects as Unity's event system does.
using System;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The host names the object under the pointer instead of raycasting. Screen position = the object's world x/y
    /// (a screen-space canvas). Handlers are looked up on the object, else on its nearest parent that has one.
    /// Input's mouse state follows the pointer (Input.GetMouseButtonDown/Up report it during the next frame).
    /// Nothing is delivered to an inactive object, nor while EventSystems exist and all are disabled; Input still sees
    /// the press then (pass null for a tap on empty screen).
    /// </summary>
    public static class HostInput
    {
        static PointerEventData pressed;

        /// <summary>Pointer down on go (null = on empty screen): Input's button goes down, and IPointerDownHandler is sent
        /// when go can receive input. Returns whether it could.</summary>
        public static bool Press(GameObject go)
        {
            if (pressed != null) Release(pressed.pointerCurrentRaycast.gameObject);
            var e = new PointerEventData(EventSystem.current);
            e.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            bool reachable = Reachable(go);
            Point(e, reachable ? go : null);
            if (go != null) e.position = ScreenPos(go);
            Input.SetMousePosition(new Vector3(e.position.x, e.position.y, 0f));
            Input.SetMouseButton(true);
            pressed = e;
            if (!reachable) return false;
            var down = ExecuteHierarchy<IPointerDownHandler>(go, e, h => h.OnPointerDown(e));
            e.pointerPress = down != null ? down : GetEventHandler<IPointerClickHandler>(go);
            e.pointerDrag = GetEventHandler<IDragHandler>(go);
            return true;
        }

        /// <summary>Moves the pressed pointer onto over (null = over nothing): begins the drag on the first move, then sends IDragHandler.</summary>
        public static bool MoveTo(GameObject over)
        {
            var e = pressed;
            if (e == null) return false;
            var before = e.position;
            Point(e, over != null && over.activeInHierarchy ? over : null);
            if (over != null) e.position = ScreenPos(over);
            e.delta = e.position - before;
            Input.SetMousePosition(new Vector3(e.position.x, e.position.y, 0f));
            if (e.pointerDrag == null || EventSystem.Blocked) return false;
            if (!e.dragging)
            {
                Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                e.dragging = true;
                if (e.pointerPress != e.pointerDrag)
                {
                    Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                    e.eligibleForClick = false;
                    e.pointerPress = null;
                }
            }
            Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
            return true;
        }

        /// <summary>Pointer up over over: sends IPointerUpHandler to the pressed object, IPointerClickHandler when released over
        /// the same click handler, and IEndDragHandler when dragging. Returns true when a click was delivered.</summary>
        public static bool Release(GameObject over)
        {
            var e = pressed;
            if (e == null) return false;
            pressed = null;
            Point(e, over != null && over.activeInHierarchy ? over : null);
            if (over != null) e.position = ScreenPos(over);
            Input.SetMousePosition(new Vector3(e.position.x, e.position.y, 0f));
            Input.SetMouseButton(false);
            if (EventSystem.Blocked) return false;
            Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            bool clicked = false;
            var clickHandler = GetEventHandler<IPointerClickHandler>(e.pointerCurrentRaycast.gameObject);
            if (e.pointerPress != null && e.pointerPress == clickHandler && e.eligibleForClick)
                clicked = Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
            if (e.pointerDrag != null && e.dragging)
                Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            return clicked;
        }

        /// <summary>Press and release on go (a Button fires onClick if interactable). Returns true when a click handler ran.</summary>
        public static bool Click(GameObject go)
        {
            Press(go);
            return Release(go);
        }

        /// <summary>Press on from, drag onto onto (pointerCurrentRaycast.gameObject = onto), release there. Returns true when a drag ran.</summary>
        public static bool Drag(GameObject from, GameObject onto)
        {
            Press(from);
            bool dragged = MoveTo(onto);
            Release(onto);
            return dragged;
        }

        /// <summary>Types text into the InputField on go and leaves it: onValueChanged (if changed), then onEndEdit.</summary>
        public static bool EnterText(GameObject go, string text)
        {
            if (!Reachable(go)) return false;
            var field = go.GetComponent<UnityEngine.UI.InputField>();
            return field != null && field.Enter(text);
        }

        static bool Reachable(GameObject go)
        {
            return go != null && go.activeInHierarchy && !EventSystem.Blocked;
        }

        static Vector2 ScreenPos(GameObject go)
        {
            var p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        static void Point(PointerEventData e, GameObject go)
        {
            e.pointerCurrentRaycast = new RaycastResult { gameObject = go };
        }

        static bool CanSend(Component c)
        {
            var b = c as Behaviour;
            return b != null ? b.isActiveAndEnabled : c.gameObject.activeInHierarchy;
        }

        static bool Has<T>(GameObject go) where T : class
        {
            foreach (var c in go.GetComponents<Component>()) if (c is T && CanSend(c)) return true;
            return false;
        }

        static GameObject GetEventHandler<T>(GameObject go) where T : class
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                if (Has<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        static bool Execute<T>(GameObject go, Action<T> send) where T : class
        {
            if (go == null) return false;
            bool any = false;
            foreach (var c in go.GetComponents<Component>())
            {
                var h = c as T;
                if (h == null || !CanSend(c)) continue;
                any = true;
                try { send(h); } catch (Exception ex) { Engine.LogException(ex); }
            }
            return any;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, PointerEventData e, Action<T> send) where T : class
        {
            var h = GetEventHandler<T>(go);
            if (h != null) Execute(h, send);
            return h;
        }
    }
}
