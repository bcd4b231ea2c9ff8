// Stand-in for UnityEngine.UI.Image: sprite and fillAmount (clamped to 0..1).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

        /// <summary>There are no pixel sizes here, so the size the sprite would give is not recorded.</summary>
        public void SetNativeSize() { }
    }
}
