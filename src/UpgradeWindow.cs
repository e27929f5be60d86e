/// <summary>
/// The window of the dog's skill upgrades (its rows are UpgradeBehaviour), opened from the
/// kennel's upgrade sticker and the upgrade buttons.
/// </summary>
public class UpgradeWindow : AbstractWindow<UpgradeWindow>
{
    public UpgradeWindow()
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
