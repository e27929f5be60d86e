/*
 * Plays a scale-in animation each time the text is enabled and raises the OnFinishTutorialText
 * event three seconds of scaled time later. OnEndReverseScale deactivates the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

public class TutorialText : MonoBehaviour
{
    public Animator animator;
    public Text text;
    public LocalizedText localizedText;


    void OnEnable()
    {
        StartScale();
    }

    public void StartScale()
    {
        animator.Play("TutorialTextScale");
        // Each call starts its own timer, so calling StartScale again while enabled raises the
        // event once per call.
        StartCoroutine(EndTutorial());
    }

    public void StartReverseScale()
    {
        animator.Play("TutorialReverseScale");
    }

    const float TUTORIAL_START_DELAY = 3f;
    IEnumerator EndTutorial()
    {
        yield return new WaitForSeconds(TUTORIAL_START_DELAY);
        TutorialEvents.OnFinishTutorialText.Call();
    }

    public void OnEndReverseScale()
    {
        gameObject.SetActive(false);
    }
}
