using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen that shows an award won (an item's icon, and the count unless it is 0) for
/// SHOW_SECONDS of real time, then hides itself.
/// </summary>
public class RollAwardScreen : MonoBehaviour
{
    private const float SHOW_SECONDS = 3f;

    public Image icon;
    public Text countText;

    public void Show(Sprite sprite, int count = 0)
    {
        gameObject.SetActive(true);
        icon.sprite = sprite;
        countText.gameObject.SetActive(count != 0);
        countText.text = count.ToString();
        StopAllCoroutines();
        StartCoroutine(HideLater());
    }

    IEnumerator HideLater()
    {
        yield return new WaitForSecondsRealtime(SHOW_SECONDS);
        gameObject.SetActive(false);
    }
}
