// Stand-in for Unity UI's Graphic, Text and Image, written for this project's scripts.
using System;

namespace UnityEngine.UI
{
    /// <summary>A visible UI element with a colour.</summary>
    public class Graphic : MonoBehaviour
    {
        [field: SerializeField]
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = string.Empty;

        /// <summary>The label; null reads back as "".</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private float m_FillAmount = 1f;

        [field: SerializeField]
        public Sprite sprite { get; set; }

        /// <summary>Kept within 0..1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
        }
    }
}
