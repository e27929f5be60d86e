/// <summary>
/// The main menu screen; the full-screen banner waits until it is enabled.
/// </summary>
public class MainMenuWindow : Singleton<MainMenuWindow>
{
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
}
