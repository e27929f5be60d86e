using System.Collections;
using UnityEngine;

/// <summary>
/// The pause screen. ShowPause shows pauseGO with its "In" clip and stops game time; Close brings
/// time back to normal (when SpeedRaiseUp allows it) and hides pauseGO after the "Out" clip. The
/// clips run on real time while time is stopped. Called with fromPanel set (by the panel's own
/// buttons), the pause button also swaps its icon.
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

    private string currentClip = IN;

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
        PlayClip(IN);
        Time.timeScale = 0;
        SoundsController.instance.OnWindowOrPauseOpen();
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
        if (SpeedRaiseUp)
        {
            Time.timeScale = 1;
        }
        SoundsController.instance.OnWindoworPauseClose();
        PlayClip(OUT);
        StartCoroutine(HideWhenPlayed());
    }

    void PlayClip(string clip)
    {
        currentClip = clip;
        anim[clip].time = 0;
        anim.Play(clip);
    }

    IEnumerator HideWhenPlayed()
    {
        while (anim.isPlaying)
        {
            yield return null;
        }
        pauseGO.SetActive(false);
    }

    void Update()
    {
        if (anim.isPlaying && Time.timeScale == 0)
        {
            anim[currentClip].time += Time.unscaledDeltaTime;
        }
    }
}
