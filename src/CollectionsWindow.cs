/// <summary>
/// The collections window, opened by the COLLECTIONS world button.
/// </summary>
public class CollectionsWindow : PlainWindow<CollectionsWindow>
{
    public CollectionsWindow()
    {
        Instance = this;
    }

    public void Open()
    {
        Show();
    }
}
