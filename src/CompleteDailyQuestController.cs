/*
 * Plays the hide animation for this quest-completion window and deactivates the object 0.6 seconds
 * later. Deactivation runs OnDisable, which then calls OnHide. Show and ContinueShow do nothing
 * here.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompleteDailyQuestController : AbstractWindow<CompleteDailyQuestController>
{
	public static CompleteDailyQuestController Instance;

	public GameObject TargetPanel;

	public QuestTargetController[] TargetsControllers;

	private Animator animator;

	public CompleteDailyQuestController()
	{
		Instance = this;
	}

	private void Awake()
	{
		animator = GetComponent<Animator>();
		// Awake fails at once because Hide uses the animator without checking it.
		if (animator == null) 
			throw new System.NullReferenceException("Animator");
	}

	public void OKButton()
	{
		Hide();
	}

	public override void Show()
	{
	}

	public override void Hide()
	{
		base.Hide();
		animator.SetTrigger("Hide");
		Invoke("Disable", 0.6f);
	}

	protected override void ContinueShow()
	{
	}

	void Disable()
	{
		gameObject.SetActive(false);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		OnHide();
	}
}
