/// <summary>
/// The state an enemy is in; a generated enemy starts asleep.
/// </summary>
public enum EnemyState
{
    Sleep
}
