// Stand-in for UnityEngine.EventSystems (Unity engine): pointer handler interfaces, event data and the EventSystem component.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The argument is discarded here, whereas Unity's BaseEventData keeps it to expose the
        /// current input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { eligibleForClick = true; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        /// <summary>
        /// Always null in this stub, whereas Unity gives the camera of the raycast that found the
        /// pressed object, which is null only for overlay canvases.
        /// </summary>
        public Camera pressEventCamera { get { return null; } }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        internal bool dragging;
        internal bool eligibleForClick;
    }

    /// <summary>While EventSystems exist but none is enabled and active, HostInput delivers nothing (as in Unity).</summary>
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> all = new List<EventSystem>();
        static readonly List<EventSystem> enabledOnes = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                enabledOnes.RemoveAll(e => e == null);
                return enabledOnes.Count == 0 ? null : enabledOnes[enabledOnes.Count - 1];
            }
        }

        internal static bool Blocked
        {
            get { all.RemoveAll(e => e == null); return all.Count > 0 && current == null; }
        }

        protected internal override void OnAdded() { all.Add(this); }
        void OnEnable() { enabledOnes.Remove(this); enabledOnes.Add(this); }
        void OnDisable() { enabledOnes.Remove(this); }
    }
}
