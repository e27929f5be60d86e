/*
 * Toggles a sticker tutorial pointer on each click. The first click opens it, the next closes it,
 * and disabling the object closes it.
 */
using UnityEngine;

public class DailyBonusSticker : MonoBehaviour
{
    public bool isCursor;
    public StickerTutorial stickerTutorial;

    public void Click()
    {
        isCursor = !isCursor;
        if (isCursor)
            ShowArrow();
        else
            HideArrow();
    }

    private void OnDisable()
    {
        HideArrow();
    }

    private void ShowArrow()
    {
        stickerTutorial.OnOpen();
    }

    private void HideArrow()
    {
        stickerTutorial.OnClose();
    }
}
