/*
 * Runs the inventory bag panel: it fills InventoryElement slots from the shared inventory
 * dictionary, opens and closes with DOTween animations, and passes a slot click to that slot's
 * item. Open places the panel, picks its layout, sets animation and closed, activates the object
 * (OnEnable then sets the blocking flags and starts a per-frame touch loop) and starts the grow
 * tween, whose end clears animation. Close is refused while animation is set; it marks the panel
 * closed and starts the shrink tween, whose end deactivates the object so OnDisable restores the
 * flags. Slot clicks arrive through the static OnClickToSlot delegate, and every inventory change
 * repaints all slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ItemPanelController : Singleton<ItemPanelController>
{
    public GameObject[] StartList;
    /// <summary>
    /// Static, so it always points at OnClick of the most recently constructed instance.
    /// </summary>
    public static ItemPanelController.OnClickToSlotDelegate OnClickToSlot;
    public VerticalLayoutGroup VerticalLayoutGroup;
    public CircleLayoutGroup CircleLayoutGroup;
    public Transform horizontalPosition;
    public Transform BagTransform;
    [SerializeField] private RectTransform _bagBackground;
    [SerializeField] private RectTransform _bagIcon;
    /// <summary>
    /// Starts true, so Start hides the panel until the first Open.
    /// </summary>
    private bool _closed = true;

    /// <summary>
    /// Set in OnEnable unless a loading screen is up, and cleared in OnDisable.
    /// </summary>
    public static bool blockAnything { get; set; }
    /// <summary>
    /// Cleared once an item is used from a slot, so later clicks are ignored (tutorial slots
    /// excepted) until OnDisable sets it back.
    /// </summary>
    public static bool CanClick = true;

    [Serializable]
    private class SerializedItemPanelController
    {
        public const string NAME = "SerializedItemPanelController";

        [SerializeField] public System.Guid[] Items;
        [SerializeField] public Int32[] Counts;
    }

    /// <summary>
    /// Keyed by slot number; UpdatePanel uses each key as an index into elements.
    /// </summary>
    private Dictionary<Int32, ItemData> GetItems()
    {
        return InventoryItemsController.Instance.inventoryItems;
    }
    
    public InventoryElement[] elements;
    public Animator animator;
    private bool animation;
    public static bool openedOnRightSide;
    public UnityEngine.UI.GraphicRaycaster raycaster;

    public ItemPanelController()
    {
        Instance = this;
        OnClickToSlot = OnClick;
    }
	void OnEnable()
    {
        // During loading the whole open-time set-up is skipped, including the touch loop.
        if (LoadingScreen.IS_LOADING_NOW)
            return;
        // Reads elements[1], so elements needs at least two entries.
        if (elements[1].isTutorialNow)
        {
            UpdatePanel();
        }
        blockAnything = true;
        // Speed-up stays off while the panel is open. OnDisable restores it, and game time too if
        // the pause panel is not showing.
        PausePanel.SpeedRaiseUp = false;
        SoundsController.instance.OnWindowOrPauseOpen();
        // Stopped by StopAllCoroutines in Close, or when the object deactivates.
        StartCoroutine(WaitUntouch3d());
    }

    void OnDisable()
    {
        // Undoes OnEnable and a used item's click lock whenever the panel goes inactive, which
        // EndCloseAnim does at the end of the shrink tween.
        blockAnything = false;
        VegetableAutoSleepController.instance.RegisterAction(false);
        CanClick = true;
        PausePanel.SpeedRaiseUp = true;
        if (PausePanel.Instance.pauseGO != null && !PausePanel.Instance.pauseGO.activeInHierarchy)
            Time.timeScale = 1;
    }

    private void OnApplicationPause(bool pause)
    {
        // Runs on both pause and resume; Close ignores it while animating or already closed, and
        // FromDrag true restores speed-up and time scale at once.
        Close(true);
    }

	// Use this for initialization
	void Start () {
        try
        {
            // An exception from subscribing or from the first repaint is swallowed, so Start still
            // goes on to hide a closed panel.
            Singleton<InventoryItemsController>.Instance.OnInventoryItemsChange += InstanceOnOnInventoryItemsChange;
            UpdatePanel();
        }
        catch (Exception)
        {
        }
        // A closed panel waits inactive, as EndCloseAnim leaves it, so each open runs OnEnable's set-up.
        if (closed)
            gameObject.SetActive(false);
   }

    /// <summary>
    /// The slot index and item are not read; each change repaints every slot.
    /// </summary>
    private void InstanceOnOnInventoryItemsChange(int i, ItemData itemData)
    {
        UpdatePanel();
    }

   

    public void UpdatePanel()
    {
        var items = GetItems();
        if (items == null)
        {
            return;
        }
        // Every slot is emptied first so slots absent from the dictionary show nothing; then each
        // entry fills elements[key]. Example: {0: A, 3: B} leaves slots 1 and 2 empty.
        elements.ToList().ForEach(element =>
        {
            element.Init(null);
        });
        items.ToList().ForEach(pair =>
        {
            elements[pair.Key].Init(pair.Value);
        });
    }

    public void OnClick(InventoryElement element)
    {
        if (!CanClick && !element.isTutorialNow)
            return;
        // A click on a blocked slot only unblocks it; the item is not used.
        if (InventoryItemsController.Instance.IsBlocked(element.slotNumber))
        {
            InventoryItemsController.Instance.UnBlockInventorySlot(element.slotNumber);
            return;
        }
        
        
        if (element.item != null)
        {
            
			// With the player above y = 0, only items with canUseOnGround, or tutorial slots, can
			// be used; at or below 0 any item can.
			if (PlayerController.Instance.transform.position.y > 0.0f)
			{
				if (element.item.canUseOnGround || element.isTutorialNow)
				{
				    // True means the item was used; false leaves panel and inventory unchanged.
				    if (element.item.ClickFromPanel())
				    {
				        if (element.isTutorialNow)
				        {
				            // Tutorial slots are cleared in the UI only; the inventory dictionary
				            // is not touched.
				            element.Clear();
				            Close(false);
				            return;
				        }

				        // RemoveItem closes the panel itself unless the slot vanished after the
				        // decrement; the Close below then returns at once because closed is
				        // already set.
				        RemoveItem(element.slotNumber);
				        CanClick = false;
				        // Refused while the grow tween runs; EndOpenAnim then closes the panel
				        // because CanClick is false.
				        Close(false);
				    }
				}
			}
			else
			{
				if (element.item.ClickFromPanel())
				{
				    if (element.isTutorialNow)
				    {
				        element.Clear();
				        Close(false);
				        return;
				    }

				    RemoveItem(element.slotNumber);
				    CanClick = false;
				    Close(false);
				}
			}
        }
    }

    /// <summary>
    /// Takes one unit by calling AddToSlot with -1, then clears the slot if its count is 0 or
    /// below. Example: count 1 becomes 0 and the slot is cleared; count 3 becomes 2 and stays. A
    /// slot missing before or after the decrement ends the call with no close or repaint.
    /// </summary>
    public void RemoveItem(int slot)
    {
        if (!InventoryItemsController.Instance.inventoryItems.ContainsKey(slot))
            return;
        InventoryItemsController.Instance.AddToSlot(true, slot, -1);
        if (!InventoryItemsController.Instance.inventoryItems.ContainsKey(slot))
            return;
        if (InventoryItemsController.Instance.inventoryItems[slot] != null &&
            InventoryItemsController.Instance.inventoryItems[slot].count <= 0)
            InventoryItemsController.Instance.ClearSlot(true, slot);
        Close(false);
        UpdatePanel();
    }

    bool closed
    {
        get
        {
            return _closed;
        }
        set
        {
            _closed = value;
        }

    }

    /// <summary>
    /// Always opens at horizontalPosition with the vertical layout. Refused while animating, dead,
    /// digging, with another window open or while paused.
    /// </summary>
    public void Open(Vector3 position)
    {
        if (animation)
            return;
        if (!DeathContoller.Instance.IsAlive)
            return;

        if (DogBehaviour.instance.state == MovementState.Dig)
        {
            return;
        }

        if (InterfaceController.instance.IsAnyWindowsOpened())
        {
            return;
        }
        if (PausePanel.Instance.pauseGO.activeInHierarchy)
        {
            return;
        }

        var opened_on_right = true;
        foreach (var element in elements)
        {
            element.SetBlockedObjectsToDown(opened_on_right == false);
        }
        openedOnRightSide = opened_on_right;
        transform.localPosition = horizontalPosition.localPosition;
        CircleLayoutGroup.enabled = false;
        VerticalLayoutGroup.enabled = true;

        foreach (var element in elements)
            element.CheckSide();

        TouchBehaviour.Instance.DisableTouchCircle();

        // A close still animating ends now (EndCloseAnim), so the panel opens afresh through OnEnable.
        _bagBackground.DOKill(true);
        // Set before activation so a Close during the grow tween is refused; EndOpenAnim clears
        // it.
        animation = true;
        closed = false;
        gameObject.SetActive(true);
        OpenAnimation();
        SoundsController.instance.PlaySound(AudioTypes.INVENTORY_OPEN);
        if (TutorialSceneController.Instance)
            TutorialSceneController.Instance.OnOpenInventory();
        if (Singleton<IngameTutorial>.Instance != null) Singleton<IngameTutorial>.Instance.OnOpenInventory();

        if (LevelController.currentLevel == 0)
        {
            if (TutorialSceneController.GetCurrentSceneType() == TutorialSceneTypes.START_EXPLODE)
            {
                InterfaceController.instance.tutorialText.gameObject.SetActive(true);
                InterfaceController.instance.tutorialText.localizedText.SetKey("Tutorial.Message.12");
            }
        }
    }

    /// <summary>
    /// Grows the bag background to 112 by 700 in 0.3 s and pops slots to 0.8 scale from the last to
    /// the first, 0.04 s apart: with 5 slots elements[4] starts at once and elements[0] after 0.16
    /// s. SetUpdate(true) puts every tween on unscaled time, so they play while the game is paused.
    /// </summary>
    private void OpenAnimation()
    {
        BagAnimation();
        
        _bagBackground.DOSizeDelta(new Vector2(112, 700), 0.3f).SetEase(Ease.OutBack).OnComplete(EndOpenAnim).SetUpdate(true);
        
        for (int i = elements.Length, j = 0; j < i; j++)
        {
            // Stops any shrink tween still running on the slot before it restarts from zero.
            elements[i - j - 1].transform.DOKill();
            elements[i - j - 1].transform.localScale = Vector3.zero;
            elements[i - j - 1].transform.DOScale(Vector3.one * 0.8f, 0.1f).SetEase(Ease.OutBack).SetDelay(j*0.04f).SetUpdate(true);
        }
    }
    
    /// <summary>
    /// The background's shrink to 112 by 112 ends the close through EndCloseAnim; slot tweens, run
    /// first to last, are not waited for.
    /// </summary>
    private void CloseAnimation()
    {
        BagAnimation();

        _bagBackground.DOSizeDelta(new Vector2(112, 112), 0.3f).OnComplete(EndCloseAnim).SetUpdate(true);

        for (int i = elements.Length, j = 0; j < i; j++)
        {
            elements[j].transform.localScale = Vector3.one * 0.8f;
            elements[j].transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.OutBack).SetDelay(j*0.04f).SetUpdate(true);
        }
    }

    private void BagAnimation()
    {
        // Two yoyo loops of 0.15 s, up to 1.2 and back, last 0.3 s, as long as the background
        // tween.
        _bagIcon.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.15f).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
    }

    /// <summary>
    /// Opens around a point in canvas-centred units. If a 180-unit margin around the point crosses
    /// any canvas edge, the panel goes to horizontalPosition with the vertical layout; otherwise it
    /// sits on the point with the circle layout. Example: on a 1080 by 1920 canvas, (400, 0) gives
    /// 580 &gt; 540, so vertical; (200, 0) keeps the circle.
    /// </summary>
    public void Open(Vector2 ScreenPoint)
    {
        if (!DeathContoller.Instance.IsAlive || SleepController.Instance.IsSleeping)
            return;
        if (InterfaceController.instance.IsAnyWindowsOpened())
        {
            return;
        }

        if (PausePanel.Instance.pauseGO.activeInHierarchy)
        {
            return;
        }

        TouchBehaviour.Instance.DisableTouchCircle();


        var opened_on_right = false;

        float width = InterfaceController.instance.mainUiCanvas.GetComponent<RectTransform>().rect.width;
        float height = InterfaceController.instance.mainUiCanvas.GetComponent<RectTransform>().rect.height;

        opened_on_right |= (180 + ScreenPoint.x) > width / 2;
        opened_on_right |= (-180 + ScreenPoint.x) < -width / 2;
        opened_on_right |= (180 + ScreenPoint.y) > height / 2;
        opened_on_right |= (-180 + ScreenPoint.y) < -height / 2;

        openedOnRightSide = opened_on_right;
        if (!opened_on_right)
        {
            transform.localPosition = ScreenPoint;
        }
        else
        {
            transform.localPosition = horizontalPosition.localPosition;
        }

        // A close still animating ends now (EndCloseAnim), so the panel opens afresh through OnEnable.
        _bagBackground.DOKill(true);
        animation = true;
        closed = false;

        CircleLayoutGroup.enabled = false;
        VerticalLayoutGroup.enabled = false;
        gameObject.SetActive(true);
        Canvas.ForceUpdateCanvases();
        CircleLayoutGroup.enabled = opened_on_right == false;
        VerticalLayoutGroup.enabled = opened_on_right == true;
        
        foreach (var element in elements)
        {
            // The circle layout (opened_on_right false) passes true.
            element.SetBlockedObjectsToDown(opened_on_right == false);
        }
        OpenAnimation();
        SoundsController.instance.PlaySoundUI(AudioTypes.INVENTORY_OPEN, 0);
        if (TutorialSceneController.Instance)
            TutorialSceneController.Instance.OnOpenInventory();
        if (Singleton<IngameTutorial>.Instance != null) Singleton<IngameTutorial>.Instance.OnOpenInventory();
    }
    public bool IsOpened()
    {
        return !closed;
    }
    /// <summary>
    /// FromDrag restores speed-up and sets time scale to 1 at once, without waiting for OnDisable.
    /// </summary>
    public void Close(bool FromDrag)
    {
        if (animation)
            return;
        if (closed)
            return;
        // Ends the touch loop now, before the shrink tween finishes.
        StopAllCoroutines();
        if (FromDrag)
        {
            PausePanel.SpeedRaiseUp = true;
            Time.timeScale = 1;
        }
        SoundsController.instance.OnWindoworPauseClose();
        SoundsController.instance.PlaySoundUI(AudioTypes.INVENTORY_CLOSE, 0);
        // IsOpened reports false from here, though the object stays active until EndCloseAnim.
        closed = true;
        CloseAnimation();
        if (TutorialSceneController.Instance)
            TutorialSceneController.Instance.OnCloseInventory();
        if (Singleton<IngameTutorial>.Instance != null) Singleton<IngameTutorial>.Instance.OnCloseInventory();
    }

    /// <summary>
    /// Like Close but without the animation guard, so it can start a close during the grow tween;
    /// it also skips FromDrag handling and tutorial callbacks. The shrink tween still plays.
    /// </summary>
    public void CloseIgnoreAnimation(bool timeForce)
    {
        if (closed)
            return;
        StopAllCoroutines();
        SoundsController.instance.PlaySoundUI(AudioTypes.INVENTORY_CLOSE, 0);
        SoundsController.instance.OnWindoworPauseClose();
        closed = true;
        CloseAnimation();
    }
    private void Disable()
    {
    }
    /// <summary>
    /// If a close began during opening, animation stays true until EndCloseAnim. An item used
    /// during opening (CanClick cleared) closes the panel now.
    /// </summary>
    private void EndOpenAnim()
    {
        if (!closed)
            animation = false;
        if (!CanClick)
            Close(false);
    }
    /// <summary>
    /// Deactivation triggers OnDisable, which resets the shared flags.
    /// </summary>
    private void EndCloseAnim()
    {
        animation = false;
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Drives TouchBehaviour.FixedUpdate and each slot's Update once per rendered frame; yield
    /// return null resumes every frame even at time scale 0.
    /// </summary>
    private IEnumerator WaitUntouch3d()
    {
        while (true)
        {
            TouchBehaviour.Instance.FixedUpdate();

            foreach (var element in elements)
                element.Update();
            yield return null;
        }
    }

    /// <summary>
    /// Returns the slot holding the lowest-level TNT, the earliest such slot on ties since OrderBy
    /// is stable, or null when no slot holds TNT.
    /// </summary>
    public InventoryElement GetElementWithTnt()
    {
        var list = elements.Where(element =>
            element.item != null && element.item is TNTBehaviour);

        return list.OrderBy(element => (element.item as TNTBehaviour).level).FirstOrDefault();
    }

  

    public void InitAstutorial()
    {
        elements.ToList().ForEach(element =>
        {
            element.TempInitForTutorial();
        });
    }

    public delegate void OnClickToSlotDelegate(InventoryElement elem);
}
