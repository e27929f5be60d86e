/// <summary>
/// The kind of an enemy; saved as its int.
/// </summary>
public enum EnemiesTypes
{
    SHELL,
    INCELLDIACTIVE
}
