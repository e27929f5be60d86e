using UnityEngine;

/// <summary>
/// The dog's stats panel; ShowEnemyStatAnim plays its warning that an enemy is near.
/// </summary>
public class StatsController : MonoBehaviour
{
    public static StatsController instance;

    public Animation enemyStatAnimation;

    void Awake()
    {
        instance = this;
    }

    public void ShowEnemyStatAnim()
    {
        enemyStatAnimation.Play();
    }
}
