using System.Collections;
using UnityEngine;

/// <summary>
/// The pause screen. ShowPause shows pauseGO with its "In" clip and stops game time; Close brings
/// time back to normal (when SpeedRaiseUp allows it) and hides pauseGO after the "Out" clip. The
/// clips run on real time while game time is stopped. Called with fromPanel set (by the panel's
/// own buttons), the pause button also swaps its icon.
/// </summary>
public class PausePanel : Singleton<PausePanel>
{
    private const string IN = "In";
    private const string OUT = "Out";

    /// <summary>
    /// Whether game time may go back to normal speed; the item panel clears it while it is open,
    /// since it sets the time itself.
    /// </summary>
    public static bool SpeedRaiseUp = true;

    public GameObject pauseGO;
    public PauseButtonController pauseButton;
    public Animation anim;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void ShowPause(bool fromPanel)
    {
        if (pauseGO.activeSelf)
        {
            return;
        }
        if (fromPanel)
        {
            pauseButton.OnClickForce();
        }
        StopAllCoroutines();
        pauseGO.SetActive(true);
        Time.timeScale = 0;
        SoundsController.instance.OnWindowOrPauseOpen();
        StartCoroutine(PlayClip(IN, false));
    }

    public void Close(bool fromPanel)
    {
        if (!pauseGO.activeSelf)
        {
            return;
        }
        if (fromPanel)
        {
            pauseButton.OnClickForce();
        }
        StopAllCoroutines();
        if (SpeedRaiseUp)
        {
            Time.timeScale = 1;
        }
        SoundsController.instance.OnWindoworPauseClose();
        StartCoroutine(PlayClip(OUT, true));
    }

    IEnumerator PlayClip(string clip, bool hideAfter)
    {
        anim[clip].time = 0;
        anim.Play(clip);
        while (anim.isPlaying)
        {
            if (Time.timeScale == 0)
            {
                anim[clip].time += Time.unscaledDeltaTime;
            }
            yield return null;
        }
        if (hideAfter)
        {
            pauseGO.SetActive(false);
        }
    }
}
