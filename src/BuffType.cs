/// <summary>
/// A buff of the dog, from its wear or for a while (DogEvents).
/// </summary>
public enum BuffType
{
    SHOW_BALLS
}
