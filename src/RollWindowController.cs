/// <summary>
/// The roulette window, opened by the ROLL world button.
/// </summary>
public class RollWindowController : AbstractWindow<RollWindowController>
{
    public RollWindowController()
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
