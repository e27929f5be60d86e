/*
 * Drives a pop-up world button. Init or InitAsTimer takes the settings for a button type and sets
 * the label and icon. Show and Hide play a single animation backward and forward. OnClick
 * dispatches on the current type to the matching controller or window. Objects such as a chest,
 * gate, tunnel or drop stone are passed in through the InitAs methods before a click needs them.
 * After a hiding play, OnEndTrigger disables the button and runs the stored hide action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DiggyDog.Gates;
using DiggyDog.Tunnel;
using SmartLocalization.Editor;
using Stores.Shop;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-type label key and icon, looked up by Init and InitAsTimer through
/// InterfaceController.GetSettingsForType.
/// </summary>
[Serializable]
public class WorldButtonSettings
{
    public WorldButtonsTypes type;
    public string text;
    public Sprite icon;
    public bool spawnUnderTrigger;
}

public class WorldButton : MonoBehaviour
{
    /// <summary>
    /// Show plays this clip in reverse from its end, and Hide plays it forward from its start.
    /// </summary>
    public const string ANIMATION_NAME = "WorldButtonShow";
    public Image icon;
    public LocalizedText text;
    public Animation animation;

    public WorldButtonsTypes currentType;
    public Image priceCrystal;
    public Text priceText;
    DropStoneBehaviour _dropStoneBehaviour;
    bool isTimer;
    ITimerSource timerSource;
    FollowBehaviour _FollowBehaviour;
    /// <summary>
    /// Set to the last button passed to Show. It is not cleared on Hide.
    /// </summary>
    public static WorldButton CurrentButton;
    Action OnHideAction;
    protected ChestBehaviour currentChest;
    GateBehaviour gate;
    TunnelBehaviour tunnel;
    public GameObject arrow;


    /// <summary>
    /// Awake moves the button 0.1 to the right and Start moves it back, so the net change is zero
    /// once both have run.
    /// </summary>
    void Awake()
    {
        transform.position = new Vector3(transform.position.x + 0.1f, transform.position.y, transform.position.z);
    }
    void Start() //Сбивает позицию при старте на вью
    {
        transform.position = new Vector3(transform.position.x - 0.1f, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// The timer source and type are stored before the settings check. If no settings exist, the
    /// button is disabled with those values already set. The text component is disabled, but its
    /// text object is still written every 0.5 seconds.
    /// </summary>
    public void InitAsTimer(WorldButtonsTypes type, ITimerSource timerSource)
    {
        StopAllCoroutines();
        this.timerSource = timerSource;
        currentType = type;
        WorldButtonSettings settings = InterfaceController.instance.GetSettingsForType(type);
        if(settings == null)
        {
            InterfaceController.instance.DisableWorldButton(this);
            return;
        }
        SetActivePriceCrystal(false);
        text.enabled = false;
        icon.sprite = settings.icon;
        icon.SetNativeSize();
        isTimer = true;
        text.Start();
        UpdateText();
        StartCoroutine(TimerCoroutine());
    }

    /// <summary>
    /// A running timer coroutine is not restarted when the object is enabled again; InitAsTimer has
    /// to be called again.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    public FollowBehaviour FollowBehaviour
    {
        get
        {
            if (_FollowBehaviour == null)
            {
                _FollowBehaviour = GetComponent<FollowBehaviour>();
            }
            return _FollowBehaviour;
        }
    }

    /// <summary>
    /// This loops until StopAllCoroutines runs in Init, InitAsTimer or OnDisable.
    /// </summary>
    IEnumerator TimerCoroutine()
    {
        while (true)
        {
            UpdateText();
            yield return new WaitForSeconds(0.5f);
        }
    }
    void UpdateText()
    {
        text.textObject.text = timerSource.GetTime();
    }

    /// <summary>
    /// This also stops any timer display. If no settings exist for the type, the button is disabled
    /// before any text or icon is set.
    /// </summary>
    public void Init(WorldButtonsTypes type)
    {
        StopAllCoroutines();
        isTimer = false;
        text.enabled = true;

        currentType = type;
        WorldButtonSettings settings = InterfaceController.instance.GetSettingsForType(type);
        if(settings == null)
        {
            InterfaceController.instance.DisableWorldButton(this);
            return;
        }
        SetActivePriceCrystal(false);
        //Портал с заполненными деталями
        if (type == WorldButtonsTypes.PORTAL_SETPART && Singleton<PortalController>.Instance.AllPartsCollected())
        {
            text.SetKey("UI.WorldButtons.GoIn");

        }
        else
        {
            text.SetKey(settings.text, true);
        }


        // The FULLGAME icon sits at x 107, and every other type uses x 38.
        if (type == WorldButtonsTypes.FULLGAME)
        {
            icon.rectTransform.anchoredPosition = new Vector2(107, 0);
        }
        else
        {
            icon.rectTransform.anchoredPosition = new Vector2(38, 0);
        }
        icon.sprite = settings.icon;
        icon.SetNativeSize();
    }

    public void Show()
    {
        // Speed -1 with time set to the clip length plays the hide animation backward, from hidden
        // to shown.
        animation[ANIMATION_NAME].speed = -1;
        animation[ANIMATION_NAME].time = animation[ANIMATION_NAME].length;
        animation.Play(ANIMATION_NAME);

        CurrentButton = this;
        if (TutorialSceneController.Instance)
        {
            TutorialSceneStage tss = TutorialSceneController.Instance._currentTutorial;
            if (tss != null && tss.type == TutorialSceneTypes.SECOND_ITEM_GET && currentType == WorldButtonsTypes.UNDERGROUND_CHEST)
            {
                // Sample applies the current animation frame at once, before the tutorial arrow is
                // shown for an underground chest during the SECOND_ITEM_GET stage.
                animation.Sample();
                SetActiveArrow(true);
            }
        }
    }


    public void Hide()
    {
        SetActiveArrow(false);
        animation[ANIMATION_NAME].speed = 1;
        animation[ANIMATION_NAME].time = 0;
        animation.Play(ANIMATION_NAME);
    }

    public void OnEndTrigger()
    {
        // Speed 1 means the last play was Hide, so the end of a Show play leaves the button
        // active.
        if (animation[ANIMATION_NAME].speed == 1)
        {
            InterfaceController.instance.DisableWorldButton(this);
            if (OnHideAction != null) OnHideAction();
        }
    }

    public void OnClick()
    {
        // Clicks are ignored while the button is hiding or the item panel is open.
        if (animation[ANIMATION_NAME].speed == 1 || Singleton<InventoryItemsController>.Instance.itemPanelController.IsOpened()) return;
        switch (currentType)
        {
            case WorldButtonsTypes.SELL:
                Singleton<BagController>.Instance.RemoveAllFromBag();
                break;
            case WorldButtonsTypes.SHOP:
                Singleton<NewShopController>.Instance.Show();
                break;
            case WorldButtonsTypes.ROLL:
                Singleton<RollWindowController>.Instance.Show();
                break;
            case WorldButtonsTypes.COLLECTIONS:
                Singleton<CollectionsWindow>.Instance.Open();
                break;
            case WorldButtonsTypes.PORTAL_SETPART:
                Singleton<PortalController>.Instance.OnTrigger();
                break;
            case WorldButtonsTypes.PORTAL_VIEW:
                Singleton<TutorialSceneMapScreen>.Instance.Init(TutorialSceneTypes.ONLY_SHOW_PORTAL);
                Singleton<TutorialSceneMapScreen>.Instance.Show();
                break;
            case WorldButtonsTypes.STONE_TNT:
                _dropStoneBehaviour.Explode();
                break;
            case WorldButtonsTypes.ACHIEVEMENTS:
                AchievementWindow.Instance.Show();
                break;
            case WorldButtonsTypes.COMICSES:
                LevelChangeWindow.Instance.Show();
                break;
            case WorldButtonsTypes.DAILY:
                DailyBonusController.instance.Open();
                break;
            case WorldButtonsTypes.TOP_CHEST:
                ChestWindowController.Instance.Show();
                break;
            case WorldButtonsTypes.UNDERGROUND_CHEST:
                currentChest.StartOpen();
                break;
            case WorldButtonsTypes.LOCATION_TASK_HOLE:
                Singleton<TaskLocationController>.Instance.GoToTaskLocation();
                break;
            case WorldButtonsTypes.GATE:
                gate.UseGate();
                break;
            case WorldButtonsTypes.TUNNEL:
                bool prevOpen = tunnel.isOpen;
                tunnel.OnProgressComplited();
                // If this click opened the tunnel, the button is rebuilt as a GoIn button and
                // stays shown, skipping the Hide below.
                if (!prevOpen && tunnel.isOpen)
                {
                    VegetableAutoSleepController.instance.RegisterAction();
                    InitAsTunnelButton(tunnel);
                    return;
                }
                break;
            case WorldButtonsTypes.LOCATION_AWARD:
                Singleton<TaskLocationController>.Instance.ShowTask();
                break;
            case WorldButtonsTypes.LOCATION_START:
                Singleton<TaskLocationController>.Instance.ShowTask();
                break;
            case WorldButtonsTypes.LOCATION_TIMER:
                // A timer button does nothing on click: it does not hide and does not register an
                // action.
                return;
            case WorldButtonsTypes.RETURN_TO_PREVIOUS_LOCATION:
                // Game versions from 2256 up to 2289 get the location choice window. Any other
                // version goes straight to a location chosen from the current level.
                if (Singleton<DBController>.Instance.GetGameVersion() >= 2256 && Singleton<DBController>.Instance.GetGameVersion() < 2290)
                {
                    LocationChoiseWindow.Instance.Show();
                }
                else
                {
                    NextLocationEntry nle = new NextLocationEntry()
                    {
                        asset = AssetLoadingManager.Assets.LOCATION0,
                        index = 0
                    };
                    // Level 1 maps to LOCATION0 with index 0, and level 2 maps to LOCATION1 with
                    // index 1. Any other level, for example 3, keeps the default LOCATION0 with
                    // index 0.
                    switch (LevelController.currentLevel)
                    {
                        case 1:
                            nle.asset = AssetLoadingManager.Assets.LOCATION0;
                            nle.index = 0;
                            break;
                        case 2:
                            nle.asset = AssetLoadingManager.Assets.LOCATION1;
                            nle.index = 1;
                            break;
                    }
                    Singleton<LevelController>.Instance.GoToLocation(nle);
                }
                break;
            case WorldButtonsTypes.FULLGAME:
                Singleton<DonatPopup>.Instance.Show(DonatType.FULL_GAME);
                break;
            case WorldButtonsTypes.FRIENDS_INVITE:
                Singleton<DonatPopup>.Instance.Show(DonatType.SHARING);
                break;
        }
        // The FULLGAME button stays shown after a click, while every other type that reaches this
        // point hides.
        if (currentType != WorldButtonsTypes.FULLGAME)
            Hide();
        VegetableAutoSleepController.instance.RegisterAction();
    }

    public void AddActionOnHide(Action action)
    {
        // A null action leaves the earlier one in place, and a non-null action replaces it, so
        // only one hide action is kept.
        if (action == null) return;
        OnHideAction = action;
    }

    public void InitAsChest(ChestBehaviour chestBehaviour)
    {
        currentChest = chestBehaviour;
    }

    public void InitAsGateButton(GateBehaviour gate)
    {
        this.gate = gate;
    }

    /// <summary>
    /// An open tunnel gets the GoIn label with no price. A closed tunnel gets the Open label and
    /// the price from TunnelsController.
    /// </summary>
    public void InitAsTunnelButton(TunnelBehaviour tunnel)
    {
        this.tunnel = tunnel;
        text.Start();
        if (tunnel.isOpen)
        {
            SetActivePriceCrystal(false);
            text.SetKey("UI.WorldButtons.GoIn");
        }
        else
        {
            text.SetKey("UI.WorldButtons.Open");
            SetActivePriceCrystal(true, TunnelsController.Instance.GetTunnelOpenPrice());
        }
    }


    public void InitAsDropStoneButton(DropStoneBehaviour dropStoneBehaviour)
    {
        _dropStoneBehaviour = dropStoneBehaviour;
    }

    void SetActivePriceCrystal(bool value, int price = 0)
    {
        priceCrystal.gameObject.SetActive(value);
        priceText.gameObject.SetActive(value);
        if (value)
        {
            // The price is shown with a leading space, so 25 appears as " 25".
            priceText.text = " " + price;
        }
    }

    public void SetActiveArrow(bool active)
    {
        arrow.SetActive(active);
        // The arrow's scale is reset every time this is called, whether it is shown or hidden.
        arrow.transform.localScale = new Vector3(200, -200);

        // When the current tutorial has its own arrow, that arrow and the screen arrow are shown
        // only while this button's arrow is hidden, and the other way around.
        if (TutorialSceneController.Instance != null && TutorialSceneController.Instance._currentTutorial != null && TutorialSceneController.Instance._currentTutorial.arrow != null)
        {
            TutorialSceneController.Instance._currentTutorial.arrow.SetActive(!active);
            InterfaceController.instance.screenArrow.gameObject.SetActive(!active);
        }
    }
}
