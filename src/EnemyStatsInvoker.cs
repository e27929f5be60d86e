/*
 * While a PlayerController is inside this trigger, a coroutine calls
 * StatsController.instance.ShowEnemyStatAnim at once and then every 1.5 seconds. Leaving the
 * trigger stops it.
 */
using System.Collections;
using UnityEngine;
public class EnemyStatsInvoker : MonoBehaviour
{
    private IEnumerator StatsCoroutine()
    {
        while (true)
        {
            StatsController.instance.ShowEnemyStatAnim();
            yield return new WaitForSeconds(1.5f);
        }
    }

    public virtual void OnTriggerExit2D(Collider2D other)
    {
        PlayerController player = other.gameObject.GetComponent<PlayerController>();
        if (!player)
            return;
        // Stops every coroutine on this component, not only the stats loop.
        this.StopAllCoroutines();
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        PlayerController player = other.gameObject.GetComponent<PlayerController>();
        if (!player)
            return;
        this.StartCoroutine(this.StatsCoroutine());
        // Entering also calls IngameTutorial.OnFirstEnemy when an IngameTutorial instance exists.
        if (Singleton<IngameTutorial>.Instance != null) IngameTutorial.OnFirstEnemy();
    }
}
