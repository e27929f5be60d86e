/// <summary>
/// How much of the game screen a window covers: a FULLSCREEN window hides the down panel while
/// it is shown, a POPUP leaves it.
/// </summary>
public enum WindowType
{
    POPUP,
    FULLSCREEN
}
