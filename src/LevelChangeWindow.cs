/// <summary>
/// The level change window, opened by the COMICSES world button.
/// </summary>
public class LevelChangeWindow : PlainWindow<LevelChangeWindow>
{
    public LevelChangeWindow()
    {
        Instance = this;
    }
}
