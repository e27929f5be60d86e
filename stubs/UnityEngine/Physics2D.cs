// Stand-ins for the engine's 2D physics. Nothing is simulated: a Rigidbody2D keeps its velocity and
// MovePosition moves its object. Each frame's physics step (Physics2D.Simulate) sends the trigger
// messages of active colliders whose boxes (size and offset, scaled with the object) overlap, where
// one of the two has a Rigidbody2D. Physics2D.OverlapPointNonAlloc finds the active colliders whose
// box holds the point.
using System.Collections.Generic;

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
            return Mathf.Abs(point.x - Center.x) <= HalfSize.x && Mathf.Abs(point.y - Center.y) <= HalfSize.y;
        }

        /// <summary>The two boxes overlap; boxes that only touch do not.</summary>
        internal bool Overlaps(Collider2D other)
        {
            return Mathf.Abs(other.Center.x - Center.x) < HalfSize.x + other.HalfSize.x
                && Mathf.Abs(other.Center.y - Center.y) < HalfSize.y + other.HalfSize.y;
        }

        Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 p = transform.position;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }

        Vector2 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(Size.x * s.x) / 2f, Mathf.Abs(Size.y * s.y) / 2f);
            }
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
        /// <summary>The pairs of colliders that overlapped at the last step.</summary>
        static readonly List<Collider2D[]> _contacts = new List<Collider2D[]>();

        /// <summary>
        /// The physics step: each object of a pair of colliders that begins to overlap is sent
        /// OnTriggerEnter2D with the other's collider, OnTriggerStay2D at each step while they do, and
        /// OnTriggerExit2D when they stop or one of them is deactivated or destroyed (the one still
        /// active hears it). Only pairs of two objects where one has a Rigidbody2D count.
        /// </summary>
        internal static void Simulate()
        {
            List<Collider2D> colliders = Engine.Active<Collider2D>();
            bool[] bodies = colliders.ConvertAll(c => c.GetComponentInParent<Rigidbody2D>() != null).ToArray();
            List<Collider2D[]> now = new List<Collider2D[]>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((bodies[i] || bodies[j]) && colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
                        now.Add(new[] { colliders[i], colliders[j] });
            List<Collider2D[]> before = new List<Collider2D[]>(_contacts);
            _contacts.Clear();
            _contacts.AddRange(now);
            foreach (Collider2D[] pair in before)
                if (IndexOf(now, pair) < 0)
                    Send(pair, "OnTriggerExit2D");
            foreach (Collider2D[] pair in now)
                Send(pair, IndexOf(before, pair) < 0 ? "OnTriggerEnter2D" : "OnTriggerStay2D");
        }

        static int IndexOf(List<Collider2D[]> pairs, Collider2D[] pair)
        {
            return pairs.FindIndex(p => ReferenceEquals(p[0], pair[0]) && ReferenceEquals(p[1], pair[1]));
        }

        static void Send(Collider2D[] pair, string message)
        {
            for (int i = 0; i < 2; i++)
                if (pair[i] != null && pair[i].gameObject.activeInHierarchy)
                    pair[i].gameObject.SendMessage(message, pair[1 - i]);
        }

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
