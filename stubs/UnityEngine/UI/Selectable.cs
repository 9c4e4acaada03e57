// Stand-in for UnityEngine.UI Selectable, Button, Toggle, ToggleGroup, Slider and InputField (Unity UI): controls that react to HostInput clicks.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        protected bool Usable { get { return isActiveAndEnabled && interactable; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        readonly ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Usable) clicked.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        readonly ToggleEvent changed = new ToggleEvent();
        bool on;
        public ToggleGroup group;
        /// <summary>Stand-in only: the object that the prefab's own listener shows while on and hides while off.</summary>
        internal GameObject shows;
        public ToggleEvent onValueChanged { get { return changed; } }
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (on && group != null)
                    foreach (var other in group.GetComponentsInChildren<Toggle>(true))
                        if (other != this && other.group == group) other.isOn = false;
                if (shows != null) shows.SetActive(on);
                changed.Invoke(on);
            }
        }

        // In a group one toggle stays on: a click turns another on, not the one that is on off.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Usable && !(on && group != null)) isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour { }

    public class Slider : Selectable
    {
        float current;
        public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        readonly OnChangeEvent changed = new OnChangeEvent();
        readonly SubmitEvent ended = new SubmitEvent();
        string textValue = "";
        public OnChangeEvent onValueChanged { get { return changed; } }
        public SubmitEvent onEndEdit { get { return ended; } }
        public string text
        {
            get { return textValue; }
            set { var v = value ?? ""; if (v == textValue) return; textValue = v; changed.Invoke(v); }
        }

        /// <summary>Stand-in only (used by HostInput.EnterText): the user types text and leaves the field.</summary>
        internal bool Enter(string typed)
        {
            if (!Usable) return false;
            text = typed;
            ended.Invoke(text);
            return true;
        }
    }
}
