/*
 * Drives one of a pair of pause-toggle buttons. OnClick plays the Click clip, opens or closes the
 * pause panel depending on whether pauseGO is active, and calls SleepController.WakeUp; once the
 * clip passes half its length, Update hides this button and shows secondButton, playing its Click
 * from the same time. The static change flag is shared by both buttons, so only one swap happens
 * per click.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButtonController : MonoBehaviour
{
    public Animation animation;
    public static bool change;
    public PauseButtonController secondButton;
    public Image image;
    public PausePanel panel;


    void Start()
    {
        RectTransform rtransform = GetComponent<RectTransform>();
    }

    public void OnIconChange()
    {
        if (!change) return;
        gameObject.SetActive(false);
        secondButton.gameObject.SetActive(true);
        change = false;
		secondButton.animation ["Click"].time = animation ["Click"].time;
        secondButton.animation.Play("Click");
		secondButton.animation ["Click"].time = animation ["Click"].time;
    }

	public void OnIconChangeForce()
	{
		gameObject.SetActive(false);
		secondButton.gameObject.SetActive(true);

		secondButton.transform.GetChild (0).localScale = Vector3.one;
	}

	void Update()
	{
        if (animation.isPlaying)
        {
            // The legacy Animation clip follows scaled time, so while paused its time is advanced
            // by hand with unscaled delta.
            if (Time.timeScale == 0)
            {
                animation[animation.clip.name].time += Time.unscaledDeltaTime;
            }

            if (animation.clip.name.Equals("Click") && animation["Click"].time >= animation["Click"].length / 2f)
            {
                OnIconChange();
            }
        }
    }

    public void OnClick()
    {
        // Clicks are ignored while the panel's own animation plays.
        if (panel.anim.isPlaying)
        {
            return;
        }

        change = true;
        animation["Click"].time = 0;
        animation.Play("Click");
        if (!panel.pauseGO.activeSelf)
        {
            panel.ShowPause(false);
        }
        else
        {
            panel.Close(false);
        }

        if (SleepController.Instance != null)
        {
            SleepController.Instance.WakeUp();
        }
    }
    public void OnClickForce()
    {
        change = true;
        animation["Click"].time = 0;
        animation.Play("Click");
    }
}
