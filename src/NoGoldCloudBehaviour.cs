using UnityEngine;

public class NoGoldCloudBehaviour : MonoBehaviour
{
	public GameObject goldSprite;
	public GameObject crystalSprite;
	public Animator animator;
	private float timer;

	/// <summary>
	/// Shows the gold or crystal icon. Ignored while CloudAnim plays.
	/// </summary>
	public void Show(bool gold)
	{
		if (animator.GetCurrentAnimatorStateInfo(0).IsName("CloudAnim"))
			return;
		goldSprite.SetActive(gold);
		crystalSprite.SetActive(!gold);
		gameObject.SetActive(true);
		SoundsController.instance.PlayRandomSound(new AudioTypes[3]
		{
			AudioTypes.DOG_REACTION_2,
			AudioTypes.DOG_REACTION_3,
			AudioTypes.DOG_REACTION_4
		});
		animator.Play("CloudAnim");
		// Update plays the reverse animation after 3.5 s.
		timer = 3.5f;
	}

	public void Hide()
	{
		if (animator.GetCurrentAnimatorStateInfo(0).IsName("CloudAnimReverse"))
			return;
		animator.Play("CloudAnimReverse");
	}

	private void Update()
	{
		if (timer > 0)
		{
			timer -= Time.deltaTime;
			if (timer <= 0)
				Hide();
		}
	}
}
