// Stand-in for UnityEngine.RectTransform: the transform of a UI object. The rect is computed from
// sizeDelta and the parent's rect between the anchors; anchoredPosition is the local position
// measured from the anchor point in the parent's rect. Nothing is laid out or drawn.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                RectTransform p = parent as RectTransform;
                if (p != null)
                {
                    Rect pr = p.rect;
                    size += new Vector2(pr.width * (anchorMax.x - anchorMin.x), pr.height * (anchorMax.y - anchorMin.y));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorPoint(); }
            set
            {
                Vector2 a = AnchorPoint();
                localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z);
            }
        }

        Vector2 AnchorPoint()
        {
            RectTransform p = parent as RectTransform;
            if (p == null)
                return Vector2.zero;
            Rect pr = p.rect;
            float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
            float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }
    }
}
