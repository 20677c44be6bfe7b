// Stand-in for Unity's UI graphics (headless): Canvas, CanvasGroup, Graphic, Image, RawImage, Text.

namespace UnityEngine
{
    /// <summary>The root of a UI tree; its descendants are UI elements.</summary>
    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>Fades a UI subtree (alpha).</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A drawn UI element. It is a raycast target unless told otherwise: the UI raycast hits it
    /// where the screen point falls in its rect (centre = position, size = sizeDelta x lossyScale).
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    /// <summary>Shows a sprite, possibly partly filled.</summary>
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>The shown part, from 0 to 1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>The sprite's width in pixels.</summary>
        public float preferredWidth
        {
            get { return m_Sprite == null ? 0 : m_Sprite.rect.width; }
        }

        /// <summary>Sizes the element to its sprite's pixels.</summary>
        public void SetNativeSize()
        {
            if (m_Sprite != null)
            {
                rectTransform.sizeDelta = m_Sprite.rect.size;
            }
        }
    }

    /// <summary>Shows a texture.</summary>
    public class RawImage : Graphic
    {
    }

    /// <summary>Shows a string.</summary>
    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private Font m_Font;
        [SerializeField]
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        /// <summary>
        /// The width the text needs on one line, headless: half the font size for each narrow
        /// character and the full size for each wide (CJK) one.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                float width = 0;
                foreach (char c in m_Text)
                {
                    width += c >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f;
                }
                return width;
            }
        }
    }
}
