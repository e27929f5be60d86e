/*
 * Reward popup for achievement stages and location tasks, driven by a Spine skeleton with In, Idle
 * and Out animations. Show, for an achievement, or ShowAsTask fills the item slots from an award
 * list and plays In followed by a looping Idle. OKButton grants the reward and calls Hide, which
 * plays Out. When Out ends, the object is deactivated, and OnDisable then clears closing and
 * raises the hide events. Taps are ignored while In plays or while a close is under way.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using MiriZa.SDK.Extensions.IEnumerableExtensions;

public class QuestAwardWindow : AbstractWindow<QuestAwardWindow> {
        
        public SkeletonAnimation animator;
        public Image [] itemAward;

        public GameObject[] itemAwardGO;

        public Text[] itemAwardCount;
        public AspectRatioFitter[] itemAwardAspect;
        public string[] slotsToDisable;
        public ParticleSystem[] particles;
        public ParticleSystem[] particlesAfterShow;

        /// <summary>
        /// hiding is set only when an Out animation starts, so StateOnEnd deactivates the window
        /// only for an Out that actually began.
        /// </summary>
        bool hiding;
        bool achievementMode;

        TaskQuestData taskData;
        /// <summary>
        /// Stays true until Start runs. A ContinueShow before that skips the In setup, so the very
        /// first show only loops Idle, and later shows play In from its first frame.
        /// </summary>
        bool showAnimOnStart = true;
        bool closing;

    public GameObject firstQuestaward;
    private AchievementStage currentStage;

    public QuestAwardWindow()
    {
    }

    void Start()
    {
        // Complete is also routed to StateOnEnd, so Out can deactivate the window through either
        // event; hiding is cleared on the first one, which prevents a second deactivation.
        animator.state.Start += StateOnStart;
        animator.state.End += StateOnEnd;
        animator.state.Complete += StateOnEnd;
        ContinueShow();
        
        // The listed slots lose their attachments every time Start runs.
        slotsToDisable.ToList().ForEach(s =>
        {
            animator.skeleton.SetAttachment(s, null);
        });

        if (showAnimOnStart)
        {
            animator.state.AddAnimation(0, "Idle", true, 0);
            showAnimOnStart = false;
        }
    }


	public void ShowAsTask(TaskQuestData data)
	{
		taskData = data;
		achievementMode = false; 
		ShowAward(data.AchievementStageLink.award);
		ContinueShow();
	}

    private void PlayParticles()
    {
        for (int i = 0; i < particlesAfterShow.Length; i++)
        {
            particlesAfterShow[i].gameObject.SetActive(true);
            particlesAfterShow[i].Play();
            SoundsController.instance.PlaySoundUI(AudioTypes.GET_REWARD); 
        }
    }

	/// <summary>
	/// The reward is granted before the window hides, once: taps that Hide would ignore (while In
	/// plays or the window closes) grant nothing. Achievement rewards go through an event, and
	/// task rewards through the task controller.
	/// </summary>
	public void OKButton()
	{
		if (closing || animator.state.GetCurrent(0).animation.name == "In")
			return;
		if (achievementMode)
            AchievementEvents.OnGetAwardAchievementStage.Call(currentStage);
        else
            Singleton<TaskLocationController>.Instance.GetAward();
        
        PlayParticles();
        Hide();
    }


    

    public override void OnEnable()
	{
		base.OnEnable();
	}

	/// <summary>
	/// closing is cleared here, so a window that is shown again can be closed again.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
        closing = false;
        UIEvents.OnWindowHide.Call(this);
        if(achievementMode)
        {
            if (achievementMode)
                AchievementEvents.OnCloseAwardWindow.Call(currentStage.achievementData);
            else OnHide();
        }
        foreach(var part in particles)
            part.gameObject.SetActive(false);
	}

	public override void Hide()
	{
		// Same guard as OKButton. A repeated tap, or a tap during In, does not restart Out.
		if (closing || animator.state.GetCurrent(0).animation.name == "In")
			return;
        closing = true;
        // In achievement mode base.Hide is skipped, and the object goes inactive only through the
        // Out end handler. In task mode base.Hide also runs before Out starts.
        if (!achievementMode) base.Hide();
			animator.state.SetAnimation(0, "Out", false);
	}

	void StateOnStart(TrackEntry trackEntry)
	{
		if(trackEntry.animation.name == "Out")
			hiding = true;
	}

	void StateOnEnd(TrackEntry trackEntry)
	{
		if(hiding && trackEntry.animation.name == "Out")
		{
			hiding = false;
			gameObject.SetActive(false);
		}
	}

	protected override void ContinueShow()
	{
		gameObject.SetActive(true);

		if (!showAnimOnStart)
		{
			// trackTime is reset so In starts from its first frame even if the track held a
			// half-played animation. Update then applies the new pose right away instead of on the
			// next frame.
			animator.state.SetAnimation(0, "In", false);
			
			animator.state.GetCurrent(0).trackTime = 0;

			animator.state.AddAnimation(0, "Idle", true, 0);

			animator.Update();
        }
        if (openSound != AudioTypes.NONE)
			SoundsController.instance.PlaySoundUI(openSound);
	}

	/// <summary>
	/// Slot i shows award[i]. All slots are hidden first, so slots past the award count stay
	/// hidden. The award list must not be longer than the slot arrays, or the loop indexes past
	/// them.
	/// </summary>
	void ShowAward(AchivementAwardEntry [] award)
	{
        foreach (var item in itemAwardGO)
        {
            item.SetActive(false);
        }


		for(int i=0;i<award.Length ;i++)
		{
			itemAward[i].sprite = award[i].item.GetIcon();
			itemAwardCount[i].text = award[i].countSize.ToString();
            // Fixed distort item
			itemAwardAspect[i].aspectRatio = itemAward[i].sprite.bounds.size.x /itemAward[i].sprite.bounds.size.y;
            itemAwardGO[i].gameObject.SetActive(true);
		}

        if (award.Length >itemAward.Length)
        {
            for (int i = award.Length; i < itemAward.Length; i++)
            {
                itemAwardGO[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Achievement mode makes OKButton raise the stage-award event and makes OnDisable raise the
    /// close event with this stage's data.
    /// </summary>
    internal void Show(AchievementStage stage)
    {
        currentStage = stage;
        achievementMode = true;
        ShowAward(stage.award);
        ContinueShow();
    }
}
