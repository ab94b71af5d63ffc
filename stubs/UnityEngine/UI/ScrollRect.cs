// Stands in for Unity's UnityEngine.UI.ScrollRect: its content and viewport and the scroll position (0..1); nothing moves.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        float m_H, m_V;

        public float horizontalNormalizedPosition { get { return m_H; } set { m_H = Mathf.Clamp01(value); } }
        public float verticalNormalizedPosition { get { return m_V; } set { m_V = Mathf.Clamp01(value); } }
    }
}
