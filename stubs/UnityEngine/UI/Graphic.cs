// Stand-ins for the UI graphics of UnityEngine.UI (Graphic, Image, RawImage, Text): they keep
// what the code sets (sprite, texture, text, colour); a graphic's rectTransform is its object's
// RectTransform, added with it. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>Sizes the rect to the sprite's pixel size (at the canvas's 100 pixels a unit).</summary>
        public void SetNativeSize()
        {
            if (sprite == null)
                return;
            float scale = 100f / sprite.pixelsPerUnit;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text;
    }
}
