// Stand-in for UnityEngine.RectTransformUtility (Unity engine): screen points map to world x/y as on a screen-space overlay canvas.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>Casts the screen point straight along +z (the camera is not used) onto the plane of rect.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            var origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            var normal = rect.rotation * Vector3.forward;
            float denom = Vector3.Dot(Vector3.forward, normal);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float t = Vector3.Dot(rect.position - origin, normal) / denom;
            worldPoint = origin + Vector3.forward * t;
            return true;
        }
    }
}
