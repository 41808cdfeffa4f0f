// Stand-in for TextMesh Pro (TMPro): text components that hold their text, colour and size.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Midline = 4098, Justified = 544
    }

    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16 }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private bool m_enableAutoSizing;
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] private FontStyles m_fontStyle;
        [SerializeField] private TMP_FontAsset m_fontAsset;
        [SerializeField] private bool m_isRichText = true;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public bool enableAutoSizing { get => m_enableAutoSizing; set => m_enableAutoSizing = value; }
        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public bool richText { get => m_isRichText; set => m_isRichText = value; }
        public float alpha
        {
            get => color.a;
            set { var c = color; c.a = value; color = c; }
        }
        public void SetText(string sourceText) => text = sourceText;
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space text (a mesh in a scene rather than on a canvas).</summary>
    public class TextMeshPro : TMP_Text
    {
        [SerializeField] private int m_sortingOrder;
        public int sortingOrder { get => m_sortingOrder; set => m_sortingOrder = value; }
    }
}
