/// <summary>
/// How much of the game screen a window covers: InterfaceController.OnShow hides the down panel
/// for a FULLSCREEN window placed in the interface, and OnHide shows it when the window leaves.
/// </summary>
public enum WindowType
{
    POPUP,
    FULLSCREEN
}
