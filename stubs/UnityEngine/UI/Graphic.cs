// Stand-in for Unity's UnityEngine.UI.Graphic, Image and Text: UI pictures and labels. Nothing is
// drawn; each keeps what it is told (sprite, color, fill, text). As in Unity, a Graphic lives on a
// RectTransform, and Image.SetNativeSize sizes it to its sprite.

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_UseSpriteMesh;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // Drawing with the sprite's own mesh rather than a quad: kept only, as nothing is drawn.
        public bool useSpriteMesh
        {
            get { return m_UseSpriteMesh; }
            set { m_UseSpriteMesh = value; }
        }

        // The sprite's pixel size, scaled by its pixels per unit against the canvas's 100.
        public void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            float scale = 100f / m_Sprite.pixelsPerUnit;
            // Unity also sets anchorMax to anchorMin before sizing; this stub does not.
            rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width * scale, m_Sprite.rect.height * scale);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
