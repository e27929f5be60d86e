/*
 * Explodes the linked TNT when a collider tagged Enemy enters this trigger.
 */
using UnityEngine;

public class TntEnemyTrigger : MonoBehaviour
{
    public TNTBehaviour tnt;
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            tnt.Explode();
        }
    }
}
