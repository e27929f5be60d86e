/// <summary>
/// The state of a wear: not bought, bought, or bought and put on.
/// </summary>
public enum WearState
{
    NotSold,
    Bought,
    Used
}
