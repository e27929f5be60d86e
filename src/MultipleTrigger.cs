/*
 * Controls a set of kennel stickers that appear when the player stands in the kennel zone.
 * Entering schedules DelayedOnTriggerEnter2D after 0.15 seconds, which marks the zone triggered
 * and calls Show unless the dog is asleep or dead; leaving cancels that call, clears triggered and
 * hides without sound. Show refuses while blocked, while an unrelated tutorial runs, while any
 * window is open or when already shown, and during certain tutorials reveals one sticker instead
 * of all. The isShowed flag is shared by Show, HideSound and ForceHide, and the click handlers
 * forward sticker buttons to other controllers.
 */
using System.Collections.Generic;
using komposter;
using SmartLocalization.Editor;
using UnityEngine;

public class MultipleTrigger : Singleton<MultipleTrigger>
{
    public List<KennelSticker> Animators;

    /// <summary>
    /// Starts true, so Show returns early until ForceHide or HideSound clears it.
    /// </summary>
    public bool _isShowed = true;

    private bool playerInside;
    public bool isShowed
    {
        get { return _isShowed; }
        set { _isShowed = value; }
    }

    /// <summary>
    /// Set by the delayed enter and cleared on exit; OnFinishLoad and TryOpenAfterWindow read it to
    /// tell whether the player is still in the zone.
    /// </summary>
    public bool triggered;

    /// <summary>
    /// While set, Show does nothing; hiding is unaffected.
    /// </summary>
    public bool blocked;

    public MultipleTrigger()
    {
        Instance = this;
    }

    protected override void Awake()
    {
        base.Awake();
        // Offset one unit right here and moved back in Start, so the object sits shifted only
        // between Awake and Start.
        transform.position = new Vector3(transform.position.x + 1, transform.position.y, transform.position.z);
    }

    void Start()
    {
        transform.position = new Vector3(transform.position.x - 1, transform.position.y, transform.position.z);
    }

    [MiriZa.SDK.ExEvent.ExEventHandler(typeof(ApplicationEvents.OnFinishLoad))]
    public void OnFinishLoad(ApplicationEvents.OnFinishLoad e)
    {
        // After loading, the stickers are deactivated outright unless the player is in the zone
        // and the dog is awake.
        if (SleepController.Instance.IsSleeping || !triggered)
        {
            ForceHide();
        }
    }

    /// <summary>
    /// Unlike HideSound, this deactivates the sticker objects instead of calling their Hide, and
    /// skips the tutorial OffKennel calls.
    /// </summary>
    public void ForceHide()
    {
        isShowed = false;
        foreach (var kennelSticker in Animators)
        {
            if (kennelSticker != null)
            {
                kennelSticker.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lets the stickers reappear after a window closes, since Show refuses while one is open; it
    /// also requires the dog alive and not force-killed.
    /// </summary>
    public void TryOpenAfterWindow()
    {
        if (triggered && DeathContoller.Instance.IsAlive && !PlayerController.IsForceDie)
        {
            Show(false);
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (CheckPlayer(other))
        {
            // The method is named by string, so renaming it breaks both this call and the
            // CancelInvoke on exit.
            Invoke("DelayedOnTriggerEnter2D", 0.15f);
        }
        
    }

    private void DelayedOnTriggerEnter2D()
    {
        triggered = true;
        if (!SleepController.Instance.IsSleeping && DeathContoller.Instance.IsAlive)
        {
            Show(false);
        }
    }

    /// <summary>
    /// Pausing the application deactivates the stickers but leaves triggered as it was.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            ForceHide();
        }
    }

    public virtual void OnTriggerExit2D(Collider2D other)
    {
        if (CheckPlayer(other))
        {
            // Leaving hides the stickers without a sound, and drops a delayed enter not yet run.
            CancelInvoke("DelayedOnTriggerEnter2D");
            triggered = false;
            HideSound(false);
        }
    }

    private bool CheckPlayer(Collider2D other)
    {
        // Caches whether the last checked collider was the player; a null collider counts as not
        // the player.
        playerInside = other != null && other.GetComponent<PlayerController>() != null;

        return playerInside;
    }

    public void Show(bool soundPlay = false)
    {
        if (blocked)
            return;

        // Returns while a tutorial is current whose type is none of LOW_FOOD, GOTO_RAGS or
        // BUY_FIRST_BAG, unless LOW_FOOD has already finished. Example: another tutorial type with
        // LOW_FOOD unfinished blocks the stickers; the same tutorial after LOW_FOOD finished does
        // not.
        if (TutorialSceneController.Instance != null && TutorialSceneController.Instance._currentTutorial != null &&
            TutorialSceneController.Instance._currentTutorial.type != TutorialSceneTypes.LOW_FOOD &&
            TutorialSceneController.Instance._currentTutorial.type != TutorialSceneTypes.GOTO_RAGS &&
            TutorialSceneController.Instance._currentTutorial.type != TutorialSceneTypes.BUY_FIRST_BAG &&
            TutorialSceneController.GetKey(TutorialSceneTypes.LOW_FOOD) != TutorialSceneController.TutorialState.FINISHED)
            return;

        if (InterfaceController.instance.IsAnyWindowsOpened())
        {
            return;
        }

        if (isShowed == true)
        {
            return;
        }
        if (soundPlay)
        {
            SoundsController.instance.PlaySound(AudioTypes.KENNEl_STICKERS_OPEN, false);
        }
        // Set before the tutorial branches, so showing a single sticker still counts as shown and
        // a second call returns early.
        isShowed = true;

        if (TutorialSceneController.Instance != null && TutorialSceneController.Instance._currentTutorial != null)
        {
            if (TutorialSceneController.Instance._currentTutorial.type == TutorialSceneTypes.LOW_FOOD)
            {
                // Index 4 here and index 0 below mean the list needs at least five entries during
                // LOW_FOOD; both branches skip IngameTutorial.OnKennel.
                Animators[4].Show();
                TutorialSceneController.OnKennel();
                return;
            }

            if (TutorialSceneController.Instance._currentTutorial.type == TutorialSceneTypes.GOTO_RAGS ||
                TutorialSceneController.Instance._currentTutorial.type == TutorialSceneTypes.BUY_FIRST_BAG)
            {
                Animators[0].Show();
                TutorialSceneController.OnKennel();
                return;
            }
        }

        foreach (var kennelSticker in Animators)
        {
            if (kennelSticker != null)
            {
                kennelSticker.Show();
            }
        }

        TutorialSceneController.OnKennel();
        IngameTutorial.OnKennel();
    }

    public void Hide()
    {
        // Skipped entirely while item panels block input; HideSound itself has no such check.
        if (ItemPanelController.blockAnything)
            return;

        HideSound();
    }

    public void HideSound(bool soundPlay = false)
    {
        // Returns when already hidden, so the tutorial OffKennel calls run once per hide.
        if(!isShowed)
            return;

        TutorialSceneController.OffKennel();
        IngameTutorial.OffKennel();
        if (soundPlay)
        {
            SoundsController.instance.PlaySound(AudioTypes.KENNEL_STICKERS_CLOSE, false);
        }
        isShowed = false;
        foreach (var kennelSticker in Animators)
        {
            if (kennelSticker != null)
            {
                kennelSticker.Hide();
            }
        }
    }

    public void OnClickHealthSticker()
    {
        DeathContoller.Instance.InstantRessurect();
    }

    public void OnClickUpgrade()
    {
        UpgradeWindow.Instance.Show();
    }

    public void OnClickWear()
    {
        TutorialEvents.OnClickWearButton.Call();
        WearShopController.Instance.Show();
    }

    public void OnClickSleep()
    {
        SleepController.Instance.SleepFromButton();
        VegetableAutoSleepController.instance.RegisterAction();
    }

    public void OnClickEat()
    {
        AutoEatController.Instance.StartEat();
        VegetableAutoSleepController.instance.RegisterAction();
    }
}
