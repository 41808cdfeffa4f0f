// Stand-in for TextMesh Pro (TMPro): text components that hold their text and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space text (a mesh in a scene rather than on a canvas).</summary>
    public class TextMeshPro : TMP_Text { }
}
