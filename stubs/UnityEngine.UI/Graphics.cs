// Stand-in for UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, Text, RawImage): plain state, no rendering
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        // No font metrics here: one line is fontSize high, lines split at '\n'.
        public float preferredHeight { get { return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize; } }
    }
}
