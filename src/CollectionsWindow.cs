/// <summary>
/// The collections window, opened by the COLLECTIONS world button.
/// </summary>
public class CollectionsWindow : AbstractWindow<CollectionsWindow>
{
    public CollectionsWindow()
    {
        Instance = this;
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
