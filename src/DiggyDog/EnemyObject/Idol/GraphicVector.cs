namespace DiggyDog.EnemyObject.Idol
{
    /// <summary>
    /// Which way an idol's body graphic faces; saved as its int.
    /// </summary>
    public enum GraphicVector
    {
    }
}
