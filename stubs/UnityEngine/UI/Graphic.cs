// Stand-in for UnityEngine.UI Graphic, Text, Image and RawImage (Unity UI): what a UI element shows, kept as plain state.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        Color colorValue = Color.white;
        public Color color { get { return colorValue; } set { colorValue = value; } }
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // A UI element lives on a RectTransform (Unity's [RequireComponent(typeof(RectTransform))]).
        protected internal override void OnAdded()
        {
            if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
        }
    }

    public class Text : Graphic
    {
        string textValue = "";
        public string text { get { return textValue; } set { textValue = value ?? ""; } }
    }

    public class Image : Graphic
    {
        Sprite spriteValue, overrideValue;
        float fill = 1f;
        public Sprite sprite { get { return spriteValue; } set { spriteValue = value; } }
        /// <summary>Shown instead of sprite while set; reads back sprite when unset (as in Unity).</summary>
        public Sprite overrideSprite { get { return overrideValue != null ? overrideValue : spriteValue; } set { overrideValue = value; } }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

        /// <summary>Sizes the RectTransform to the shown sprite's pixel rect.</summary>
        public void SetNativeSize()
        {
            var s = overrideSprite;
            if (s == null) return;
            rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : Graphic { }
}
