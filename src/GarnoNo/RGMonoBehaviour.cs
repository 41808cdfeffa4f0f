using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo
{
    /// <summary>
    /// Caches the components that most game objects reach for on their own object.
    /// </summary>
    public class RGMonoBehaviour : MonoBehaviour
    {
        private RectTransform cachedRectTransform;
        private Animator cachedAnimator;
        private Image cachedImage;
        private SpriteRenderer cachedSpriteRenderer;
        private Rigidbody2D cachedRigidbody2d;

        public RectTransform rectTransform => cachedRectTransform != null ? cachedRectTransform : (cachedRectTransform = GetComponent<RectTransform>());

        public Animator animator => cachedAnimator != null ? cachedAnimator : (cachedAnimator = GetComponent<Animator>());

        public Image image => cachedImage != null ? cachedImage : (cachedImage = GetComponent<Image>());

        public SpriteRenderer spriteRenderer => cachedSpriteRenderer != null ? cachedSpriteRenderer : (cachedSpriteRenderer = GetComponent<SpriteRenderer>());

        public Rigidbody2D rigidbody2d => cachedRigidbody2d != null ? cachedRigidbody2d : (cachedRigidbody2d = GetComponent<Rigidbody2D>());
    }
}
