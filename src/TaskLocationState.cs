/// <summary>
/// The state of grandma's current location task; saved as its int.
/// </summary>
public enum TaskLocationState
{
    NOT_STARTED,
    STARTED,
    WAIT_AWARD,
    COMPLETED,
    WAIT_AVAILABLE
}
