/*
 * Handles hiding the daily quest panel. OKButton or Hide stops running coroutines, fires the
 * Animator's Hide trigger and deactivates the object 0.6 s later, leaving time for the animation.
 * Instance is set in the constructor.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Spine.Unity;

public class ShowDailyQuestController : MonoBehaviour
{
    public static ShowDailyQuestController Instance;

    public GameObject TargetPanel;
    public QuestTargetController[] TargetsControllers;
    public Text TimeLeftText;

    private Animator animator;

    public ShowDailyQuestController()
    {
        Instance = this;
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        if (animator == null) throw new NullReferenceException("Animator");
    }

    public void OKButton()
    {
        Hide();
    }

    public void Show()
    {
        
    }

    public void Hide()
    {
        StopAllCoroutines();
        animator.SetTrigger("Hide");
        // Invoke looks the method up by name, so renaming Disable breaks the delayed deactivation.
        Invoke("Disable", 0.6f);
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }
}
