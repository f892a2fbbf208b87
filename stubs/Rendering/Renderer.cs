// Stand-in for Unity's renderer components (UnityEngine): Renderer, SpriteRenderer, MeshRenderer, TrailRenderer, TextMesh. Nothing is drawn; isVisible is computed from the cameras' views.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // Visible while enabled and active and its bounds meet the view of an enabled camera.
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy && Camera.SeesAny(WorldBounds());

        // The drawn size in local units: a unit square unless the renderer knows better.
        internal virtual Vector2 LocalSize => Vector2.one;

        internal Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            var size = LocalSize;
            return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
        }
    }

    public partial class SpriteRenderer : Renderer
    {
        Vector2 m_Size;
        bool m_SizeSet;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        // The sliced/tiled size; until set it is the sprite's size.
        public Vector2 size
        {
            get => m_SizeSet ? m_Size : sprite != null ? (Vector2)sprite.bounds.size : Vector2.one;
            set { m_Size = value; m_SizeSet = true; }
        }
        internal override Vector2 LocalSize => size;
    }

    public partial class MeshRenderer : Renderer { }

    public partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public Gradient colorGradient { get; set; } = new Gradient();
        // Removes the trail's points; nothing is drawn here, so there are none to keep.
        public void Clear() { }
    }

    public partial class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }
}

// Imported by the game's scripts; nothing in it is used, but a namespace exists only with a type in it.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
