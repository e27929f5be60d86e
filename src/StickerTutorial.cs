using UnityEngine;

/// <summary>
/// The hint arrow of a sticker: shown when the sticker opens, hidden when it closes.
/// </summary>
public class StickerTutorial : MonoBehaviour
{
    public void OnOpen()
    {
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
