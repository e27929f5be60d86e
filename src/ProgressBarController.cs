using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A progress bar over a zone in the world (grandma, the trash spot): shown or hidden, and set to
/// a value in the slider's range. While shown it fills up in fillSeconds; full, it hides and runs
/// onFilled, the zone's action (TrashTrigger.StartSell, GrandmaQuestTrigger.Action).
/// </summary>
public class ProgressBarController : MonoBehaviour
{
    public Slider slider;
    public float fillSeconds = 2f;
    public UnityEvent onFilled = new UnityEvent();

    public void SetProgressBarActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetProgressBarValue(int value)
    {
        slider.value = value;
    }

    void Update()
    {
        slider.value += Time.deltaTime / fillSeconds;
        if (slider.value < 1)
            return;
        SetProgressBarActive(false);
        onFilled.Invoke();
    }
}
