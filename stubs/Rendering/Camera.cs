// Stand-in for Unity's Camera (UnityEngine): an orthographic 2D view whose rectangle decides Renderer.isVisible; nothing is drawn.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();
        static Camera() { Engine.ResetHandlers += s_Enabled.Clear; }

        public float orthographicSize { get; set; } = 5f;

        void OnEnable() => s_Enabled.Add(this);
        void OnDisable() => s_Enabled.Remove(this);

        // The world rectangle the camera shows: orthographicSize is half its height, the screen gives its width.
        internal Rect ViewRect()
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            var p = transform.position;
            return new Rect(p.x - w, p.y - h, 2 * w, 2 * h);
        }

        internal static bool SeesAny(Bounds b)
        {
            foreach (var cam in s_Enabled)
            {
                var r = cam.ViewRect();
                if (b.max.x >= r.xMin && b.min.x <= r.xMax && b.max.y >= r.yMin && b.min.y <= r.yMax) return true;
            }
            return false;
        }
    }
}
