// Stand-ins for the engine's renderers and sprites: they keep what the code sets (sprite, colour,
// text); a renderer counts as visible while it is enabled on an active object, and its bounds
// come from its sprite's size. A sprite keeps its rect, pivot and pixels per unit (missing art is
// a blank sprite of no pixels). Particle systems keep their play state. Nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Rect _rect;
        internal Vector2 _pivot;
        internal float pixelsPerUnit = 100f;

        public Rect rect
        {
            get { return _rect; }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(_rect.width / pixelsPerUnit, _rect.height / pixelsPerUnit, 0f);
                return new Bounds(new Vector3(size.x / 2f - _pivot.x / pixelsPerUnit, size.y / 2f - _pivot.y / pixelsPerUnit, 0f), size);
            }
        }

        /// <summary>A sprite of the texture's rect; pivot is relative to the rect (0.5, 0.5 = centre).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { _rect = rect, _pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;

        public bool isVisible
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        public Bounds bounds
        {
            get { return GetBounds(); }
        }

        internal virtual Bounds GetBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds GetBounds()
        {
            if (sprite == null)
                return base.GetBounds();
            Bounds b = sprite.bounds;
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.position + Vector3.Scale(b.center, s), new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), 0f));
        }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    /// <summary>The legacy particle animator (removed in Unity 2018.3): its colour keys are kept as a field.</summary>
    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[5];
    }
}
