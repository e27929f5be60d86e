/// <summary>
/// A window with nothing to open or close but itself: its object is activated to show it and
/// deactivated to hide it.
/// </summary>
public abstract class PlainWindow<T> : AbstractWindow<T> where T : Singleton<T>
{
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
