/*
 * Singleton window with one panel per achievement, built once in Awake from the controller's
 * current stages and keyed by AchievementData. Achievements with an FBLOGIN condition get no
 * panel. Opening runs AbstractWindow.Show, then ContinueShow asks LightController to animate the
 * window in and refreshes every panel. Closing goes through LightController, then FinishHide
 * deactivates the window and calls OnHide. The isClosing flag blocks repeated close requests until
 * OnDisable clears it.
 */
using System.Linq;
using System.Collections.Generic;

using MiriZa.SDK.ExEvent;

using SmartLocalization;

using UnityEngine;
using UnityEngine.UI;

public class AchievementWindow : AbstractWindow<AchievementWindow>{
	public Animation buttonAnimator;
	public ScrollRect ScrollRect;
	public AchievementWindowPanel panelPrefab;
	public Transform panelsParent;
	Dictionary<AchievementData, AchievementWindowPanel> panels = new Dictionary<AchievementData, AchievementWindowPanel>();
	bool isClosing = false;
	public CanvasScaler scaler;
	public VerticalLayoutGroup group;
	public Transform maskTransform;
	public RectTransform screenRect;
	/// <summary>
	/// The singleton instance is set in the constructor, so it is available before Awake runs.
	/// </summary>
	public AchievementWindow(){
		Singleton<AchievementWindow>.Instance = this;
	}

	protected override void Awake() {
		base.Awake();
		Init();
	}

	/// <summary>
	/// Builds from whatever stages the controller holds when Awake runs.
	/// </summary>
	public void Init() {
		var stages = AchievementsController.instance.GetStages();

		foreach ( var stage in stages ) {
			if ( (stage.achievementData.conditions.ToList<AchievementCondition>().Exists(x => x.type == AchievementConditionTypes.FBLOGIN)) ) {
				continue;
			}

			var panelObj = GameObject.Instantiate(panelPrefab.gameObject);
			panelObj.SetActive(true);
			panelObj.transform.SetParent(panelsParent);
			var panel = panelObj.GetComponent<AchievementWindowPanel>();
			panel.Init(stage, false, true);
			// Add throws if two stages share an AchievementData, so this relies on the controller
			// keeping one current stage per achievement.
			panels.Add(stage.achievementData, panel);
			panelObj.transform.localScale = Vector3.one ;
		}
	}

	public override void OnEnable() {
		base.OnEnable();
		// Each time the window is enabled, the list scrolls back to the top.
		ScrollRect.verticalNormalizedPosition = 1;
	}

	protected override void OnForceClose() {
		base.OnForceClose();
	}

	public void FinishShow() {
		gameObject.SetActive(true);
		// While shown, the scaler matches width (0); FinishHide switches it back to height (1).
		scaler.matchWidthOrHeight = 0;
	}

	public void Close() {
		Hide();
		buttonAnimator.Play("Out");
	}

	public void Open() {
		Show();
	}

	public override void OnDisable() {
		base.OnDisable();
		isClosing = false;
	}

	/// <summary>
	/// Does not call base.Hide, so the loading-screen check and closeSound are skipped and the
	/// click sound plays instead.
	/// </summary>
	public override void Hide() {
		if ( isClosing ) {
			return;
		}
		isClosing = true;
		SoundsController.instance.PlaySoundUI(AudioTypes.CLICK);
		Singleton<LightController>.Instance.HideCollectionWindow(FinishHide);
	}

	public void FinishHide() {
		gameObject.SetActive(false);
		scaler.matchWidthOrHeight = 1;
		OnHide();
	}

	/// <summary>
	/// Panels are reinitialised on each open to show the current stage state.
	/// </summary>
	protected override void ContinueShow() {
		Singleton<LightController>.Instance.ShowCollectionWindow(FinishShow);
		foreach ( var panel in panels.Values ) {
			panel.Init(false,true);
		}
	}

	/// <summary>
	/// With no child, the list scrolls to the top.
	/// </summary>
	void CenterOnChild(RectTransform child) {
		if ( child == null ) {
			ScrollRect.verticalNormalizedPosition = 1;
			return;
		}

		float groupHeight = group.GetComponent<RectTransform>().sizeDelta.y;
		float childPosition = -child.anchoredPosition.y;
		float anchoredLowUp = groupHeight - childPosition;
		// Simplifies to childPosition minus half the screen height, clamped to the range 0 to
		// groupHeight minus screen height. For example, group 1000, screen 400 and a child 600
		// from the top give 400.
		Vector2 newPos = new Vector2( 0, (groupHeight / 2) + ((groupHeight / 2) - anchoredLowUp ) - screenRect.sizeDelta.y + screenRect.sizeDelta.y / 2);
		if ( newPos.y < 0 ) {
			newPos.y = 0;
		}
		if ( newPos.y > groupHeight - screenRect.sizeDelta.y ) {
			newPos.y = groupHeight - screenRect.sizeDelta.y;
		}
		group.GetComponent<RectTransform>().anchoredPosition = newPos;
	}


	/// <summary>
	/// Rebinds the achievement's panel to the new stage (FBLOGIN achievements have none).
	/// </summary>
	[MiriZa.SDK.ExEvent.ExEventHandler(typeof(AchievementEvents.OnStartNewStage))]
	public void OnClickGetAwardItem(AchievementEvents.OnStartNewStage e ){
		if ( panels.ContainsKey(e.stage.achievementData) )
			panels[e.stage.achievementData].Init(e.stage, false, false);
	}

	[MiriZa.SDK.ExEvent.ExEventHandler(typeof(AchievementEvents.OnCloseAwardWindow))]
	public void OnCloseAwardWindow(AchievementEvents.OnCloseAwardWindow e ){
		if ( panels.ContainsKey(e.achievement) )
			panels[e.achievement].Init(true, true);
	}
}
