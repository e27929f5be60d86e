/// <summary>
/// The daily bonus window, opened by the DAILY world button.
/// </summary>
public class DailyBonusController : AbstractWindow<DailyBonusController>
{
    public static DailyBonusController instance;

    public DailyBonusController()
    {
        instance = this;
    }

    public void Open()
    {
        Show();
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
