using UnityEngine;

namespace DiggyDog.EnemyObject
{
    /// <summary>
    /// A shot of an enemy object: it flies along its direction at speedMove and, when it hits the
    /// player, takes damage from the player's health and is gone.
    /// </summary>
    public class Bullet : MonoBehaviour
    {
        public Vector2 direction;
        public float speedMove;
        public float damage;
        protected Rigidbody2D rb;

        void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
        }

        void FixedUpdate()
        {
            Move();
        }

        public Vector2 GetMoveVector()
        {
            return direction.normalized;
        }

        protected virtual void Move()
        {
            rb.velocity = GetMoveVector() * speedMove;
        }

        protected virtual void PlayerDamage(PlayerController player)
        {
            Healthable healthable = (Healthable)player.GetComponent(typeof(Healthable));
            if (healthable != null)
                healthable.AddHealth(-damage);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            PlayerController player = other.GetComponent<PlayerController>();
            if (player == null)
                return;
            PlayerDamage(player);
            Destroy(gameObject);
        }
    }
}
