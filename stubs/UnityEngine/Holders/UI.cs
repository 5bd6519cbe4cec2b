// Stand-in for Unity's engine: UnityEngine.UI holders (Graphic, Text, Image, Slider) and CanvasGroup; nothing is drawn.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public partial class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public partial class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public partial class Image : Graphic
    {
        public Sprite sprite;
    }

    public partial class Slider : MonoBehaviour
    {
        [SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;
        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        /// <summary>
        /// Setting value fires no change event here, unlike Unity's Slider, which invokes
        /// onValueChanged when the value changes.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
        public float normalizedValue
        {
            get => Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }
    }
}

namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour { }
}
