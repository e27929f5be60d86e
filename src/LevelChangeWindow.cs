/// <summary>
/// The level change window, opened by the COMICSES world button.
/// </summary>
public class LevelChangeWindow : AbstractWindow<LevelChangeWindow>
{
    public LevelChangeWindow()
    {
        Instance = this;
    }

    protected override void ContinueShow()
    {
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        base.Hide();
        gameObject.SetActive(false);
        OnHide();
    }
}
