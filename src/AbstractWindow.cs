/*
 * Base class for singleton UI windows, covering opening, closing and reparenting. Show does
 * nothing while anything is blocked or another window is registered as open. Otherwise it stops
 * auto-eating, registers the window and hands off to the subclass's ContinueShow. Hide only plays
 * the close sound: deactivating and calling OnHide are left to overrides, as AchievementWindow
 * does through FinishHide. OnEnable and OnDisable move the object between noTrashParent and the
 * trash transform. Pausing the application force-closes an open window.
 */
using UnityEngine;

public abstract class AbstractWindow<T> : Singleton<T>, IWindow where T : Singleton<T> {
	public Transform noTrashParent;
	public WindowType type;
	public bool IsJustPopup = false;
	public Vector3 scale;

	public AudioTypes openSound = AudioTypes.NONE;
	public AudioTypes closeSound = AudioTypes.NONE;

	public virtual bool IsPopupCanvasPopup() {
		return true;
	}

	/// <summary>
	/// Acts only when the app is pausing (val true), not on resume. It returns early while
	/// IS_FB_OPENED, an ad or a purchase is active, so those flows leave the window open.
	/// </summary>
	public virtual void OnApplicationPause(bool val) {

		if ( SocialWindowsController.IS_FB_OPENED ) {
			return;
		}

		if (InGameAdController.IsADShowing() || BillingController.PurchaseNow)
			return;

		if ( !val ){
			return;
		}

		var inst = InterfaceController.instance;
		inst.RegisterOpenedValue(gameObject,false);

        VegetableAutoSleepController.instance.RegisterAction(false);
		inst.DownPanelShow(true);
		inst.RegisterOpenedValue(gameObject,false);

		SoundsController.instance.OnWindoworPauseClose(false);
		OnForceClose();
		gameObject.SetActive(false);
	}

	protected virtual void OnForceClose() {

		SoundsController.instance.OnWindoworPauseClose(false);
		UIEvents.OnWindowHide.Call(this);
	}

	public virtual void Show() {

		if ( ItemPanelController.blockAnything ){
			return;
		}

		// Only one window may be registered as open at a time, so a second Show call is ignored
		// rather than queued.
		if ( InterfaceController.instance.IsAnyWindowsOpened() ){
			return;
		}

        Singleton<AutoEatController>.Instance.StopEat();
		SoundsController.instance.OnWindowOrPauseOpen(false);

		var inst = InterfaceController.instance;

		// When not sleeping, ContinueShow is handed to SetActiveBackGroundElements as a callback,
		// so its timing depends on that call. While sleeping the background is left alone and
		// ContinueShow runs at once.
		if ( !Singleton<SleepController>.Instance.IsSleeping ) {
			inst.SetActiveBackGroundElements(false,ContinueShow);
			inst.RegisterOpenedValue(gameObject,true);
		} else {
			inst.RegisterOpenedValue(gameObject,true);
			ContinueShow();
		}

        VegetableAutoSleepController.instance.RegisterAction(false);

		if ( openSound != AudioTypes.NONE ){
			SoundsController.instance.PlaySoundUI(openSound		);
		}

	}

	/// <summary>
	/// Returns without any effect during a loading screen, so a close at that moment is dropped.
	/// </summary>
	public virtual void Hide() {

		if (LoadingScreen.IS_LOADING_NOW) return;		

		SoundsController.instance.OnWindoworPauseClose(false);

		if ( closeSound != AudioTypes.NONE ){
			SoundsController.instance.PlaySoundUI(closeSound		);
		}

	}

	/// <summary>
	/// Reverses the bookkeeping done by Show, then gives MultipleTrigger a chance to open whatever
	/// window waits for this one to close.
	/// </summary>
	public virtual void OnHide() {

		var inst = InterfaceController.instance;
		inst.SetActiveBackGroundElements(true);
		inst.RegisterOpenedValue(gameObject,false);
        VegetableAutoSleepController.instance.RegisterAction(false);

        Singleton<MultipleTrigger>.Instance.TryOpenAfterWindow();

		UIEvents.OnWindowHide.Call(this);
	}

	public virtual void OnEnable() {
		UIEvents.OnWindowShow.Call(this);
		MoveFromTrash();
	}

	public virtual void OnDisable() {
		MoveTrash(	);
	}

	public void MoveTrash() {

		if ( noTrashParent == null ){
			return;
		}
		// Invoke finds the method by name after 0.1 s, so renaming DisableThis breaks it without a
		// compile error.
		Invoke("DisableThis", 0.1f);
	}
	/// <summary>
	/// Stretches the RectTransform over the whole parent (anchors 0 to 1, zero size delta, centred)
	/// and restores the serialized scale, because reparenting can change both.
	/// </summary>
	public void MoveFromTrash() {

		if ( noTrashParent == null ){
			return;
		}
		transform.SetParent(noTrashParent);
		transform.localScale = scale;

		var rect = GetComponent<RectTransform>();
		rect.localPosition = Vector3.zero;
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		rect.sizeDelta = Vector2.zero;

		InterfaceController.instance.OnShow(type,gameObject);	
	}

	void DisableThis(){
		transform.SetParent(InterfaceController.instance.trashUITransform );
		InterfaceController.instance.OnHide(type,gameObject);	
	}

	protected abstract void ContinueShow();
}
