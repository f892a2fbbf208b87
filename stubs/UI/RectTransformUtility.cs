// Stand-in for UnityEngine.RectTransformUtility (UI module): whether a screen point lies on a rect (screen-space overlay canvas: world units are pixels).
namespace UnityEngine
{
    public sealed partial class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (rect == null) return false;
            var c = new Vector3[4];
            rect.GetWorldCorners(c);
            return screenPoint.x >= Mathf.Min(c[0].x, c[2].x) && screenPoint.x <= Mathf.Max(c[0].x, c[2].x)
                && screenPoint.y >= Mathf.Min(c[0].y, c[2].y) && screenPoint.y <= Mathf.Max(c[0].y, c[2].y);
        }
    }
}
