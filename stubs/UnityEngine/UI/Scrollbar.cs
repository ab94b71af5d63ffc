// Stands in for Unity's UnityEngine.UI.Scrollbar: holds its value (0..1).
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }
}
