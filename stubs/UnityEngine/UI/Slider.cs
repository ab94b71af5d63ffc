// Stands in for Unity's UnityEngine.UI.Slider: value kept within minValue..maxValue; onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        float m_MinValue = 0f, m_MaxValue = 1f, m_Value;

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public float value { get { return m_Value; } set { Set(value); } }
        public float normalizedValue
        {
            get { return m_MaxValue == m_MinValue ? 0f : (m_Value - m_MinValue) / (m_MaxValue - m_MinValue); }
            set { Set(m_MinValue + Mathf.Clamp01(value) * (m_MaxValue - m_MinValue)); }
        }

        /// <summary>
        /// Set only clamps, stores and raises onValueChanged; Unity's Slider also moves its fill
        /// and handle here.
        /// </summary>
        void Set(float v)
        {
            v = Mathf.Clamp(v, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
