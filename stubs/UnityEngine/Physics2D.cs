// Stand-ins for the engine's 2D physics. Nothing is simulated: a Rigidbody2D keeps its velocity and
// MovePosition moves its object; the host or a test sends OnTriggerEnter2D and the like as the
// engine would. Physics2D.OverlapPointNonAlloc finds the active colliders whose box (size and
// offset, scaled with the object) holds the point.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual Vector2 Size
        {
            get { return Vector2.zero; }
        }

        internal bool OverlapPoint(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            return Mathf.Abs(point.x - (p.x + offset.x * s.x)) <= Mathf.Abs(Size.x * s.x) / 2f
                && Mathf.Abs(point.y - (p.y + offset.y * s.y)) <= Mathf.Abs(Size.y * s.y) / 2f;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size
        {
            get { return size; }
        }
    }

    public class Collision2D
    {
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public static class Physics2D
    {
        /// <summary>Fills results with the colliders on the masked layers that hold the point; returns their count.</summary>
        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask)
        {
            int count = 0;
            foreach (Collider2D c in Engine.Active<Collider2D>())
            {
                if (count >= results.Length)
                    break;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point))
                    results[count++] = c;
            }
            return count;
        }
    }
}
