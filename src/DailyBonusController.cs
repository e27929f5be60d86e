/// <summary>
/// The daily bonus window, opened by the DAILY world button.
/// </summary>
public class DailyBonusController : PlainWindow<DailyBonusController>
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
}
