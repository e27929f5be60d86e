/// <summary>
/// What the dog is doing: standing (NOTHING), digging, running or falling.
/// </summary>
public enum MovementState
{
    NOTHING,
    Dig,
    Run,
    Fall
}
