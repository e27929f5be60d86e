namespace DiggyDog.Spikes
{
    /// <summary>
    /// The kind of a spike trap; saved as its int.
    /// </summary>
    public enum SpikesType
    {
    }
}
