namespace DiggyDog.EnemyObject.Idol
{
    /// <summary>
    /// The kind of an idol; saved as its int.
    /// </summary>
    public enum IdolType
    {
        splitter,
        poisoner,
        turret
    }
}
