using UnityEngine;

/// <summary>
/// The in-game shop popup, opened on the page of a DonatType (the full game, sharing).
/// </summary>
public class DonatPopup : PlainWindow<DonatPopup>
{
    public Sprite crystalSprite;
    /// <summary>
    /// One page per DonatType, in the enum's order.
    /// </summary>
    public GameObject[] pages;

    private DonatType _type;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        gameObject.SetActive(false);
    }

    public void Show(DonatType type)
    {
        _type = type;
        Show();
    }

    protected override void ContinueShow()
    {
        base.ContinueShow();
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == (int)_type);
        }
    }
}
