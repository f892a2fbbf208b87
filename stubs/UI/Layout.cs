// Stand-in for UnityEngine.UI layout and scrolling: LayoutGroup, GridLayoutGroup (cell size) and ScrollRect (normalized position moves the content).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;

        // 1 shows the top of the content, 0 its bottom (content anchored at the viewport's top).
        public float verticalNormalizedPosition
        {
            get { float hidden = Hidden(); return hidden <= 0 ? 0f : 1f - Mathf.Clamp01(m_Content.anchoredPosition.y / hidden); }
            set
            {
                if (m_Content == null) return;
                var p = m_Content.anchoredPosition;
                p.y = (1f - Mathf.Clamp01(value)) * Mathf.Max(0f, Hidden());
                m_Content.anchoredPosition = p;
            }
        }

        float Hidden()
        {
            if (m_Content == null) return 0f;
            var view = m_Viewport != null ? m_Viewport : transform as RectTransform;
            return m_Content.rect.height - (view != null ? view.rect.height : 0f);
        }
    }
}
