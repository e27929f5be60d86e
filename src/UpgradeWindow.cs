/// <summary>
/// The window of the dog's skill upgrades (its rows are UpgradeBehaviour), opened from the
/// kennel's upgrade sticker and the upgrade buttons.
/// </summary>
public class UpgradeWindow : PlainWindow<UpgradeWindow>
{
    public UpgradeWindow()
    {
        Instance = this;
    }
}
