using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A progress bar over a zone in the world (grandma, the trash spot): shown or hidden, and set to
/// a value in the slider's range.
/// </summary>
public class ProgressBarController : MonoBehaviour
{
    public Slider slider;

    public void SetProgressBarActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetProgressBarValue(int value)
    {
        slider.value = value;
    }
}
