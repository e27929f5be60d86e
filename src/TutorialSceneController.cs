/*
 * Drives a chain of scripted tutorial stages, of which at most one is current at a time. Each
 * stage type has a state (not started, started or finished) kept in keys, loaded from and saved to
 * a database parameter string, and announced through OnSceneTutorialStateChange. StartTutorialNS
 * makes a stage current and sets up its arrows, texts, dog and input locks. Game events arrive
 * through the ExEvent handlers and the public On... methods, which call FinishTutorial when the
 * current stage's condition is met. FinishTutorialST tears the stage down, stores it as finished
 * and normally runs CheckOtherTutorials, which starts the first unfinished stage in array order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// Static entry points reach the object through Singleton&lt;TutorialSceneController&gt;.Instance.
/// GetKey and SetKey assume it is set, while StartTutorial, ForceStartTutorial, FinishTutorial and
/// GetCurrentSceneType check it for null first.
/// </summary>
public class TutorialSceneController : Singleton<TutorialSceneController>
{
    /// <summary>
    /// Backing flag for CAN_SLEEP. It is static, so the false left by OnDestroy carries over to the
    /// next instance until FinishTutorialST sets it true.
    /// </summary>
    public static bool _CAN_SLEEP = true;
    public TutorialSceneController()
    {
    }
    /// <summary>
    /// Stage definitions in priority order. CheckOtherTutorials starts the first one that is not
    /// finished, and the first unfinished one also decides whether the low-food stage may start.
    /// </summary>
    public TutorialSceneStage[] stages;
    
    public GameObject tutorialArrowForScreen;
    
    /// <summary>
    /// Set when the MINIMAP_CLICK stage starts and cleared when it finishes.
    /// </summary>
    public static bool ShowMiniMap = false;

    [Serializable]
    public enum TutorialState
    {
        NOT_STARTED,
        STARTED,
        FINISHED
    }
    
    public delegate void SceneTutorialStateChange(TutorialSceneTypes type, TutorialState state);
    /// <summary>
    /// Raised with every state written by SetKey, including each pair read by Load, and with
    /// STARTED from StartTutorialNS.
    /// </summary>
    public static SceneTutorialStateChange OnSceneTutorialStateChange;
    /// <summary>
    /// State per stage type; a type missing here counts as NOT_STARTED. STARTED entries live only
    /// in memory because Save drops them.
    /// </summary>
    Dictionary<TutorialSceneTypes, TutorialState> keys = new Dictionary<TutorialSceneTypes, TutorialState>();

    /// <summary>
    /// The single running stage, or null. Most handlers compare its type before acting.
    /// </summary>
    public TutorialSceneStage _currentTutorial { get; private set; }
    /// <summary>
    /// True only when the flag is set and no stage is running or no instance exists. Example: with
    /// the flag true and a current stage it gives false; with the flag true and a null instance it
    /// gives true.
    /// </summary>
    public static bool CAN_SLEEP
    {
        get
        {
            return _CAN_SLEEP && (Singleton<TutorialSceneController>.Instance == null
                       || Singleton<TutorialSceneController>.Instance != null
                       && Singleton<TutorialSceneController>.Instance._currentTutorial == null);
        }
        set { _CAN_SLEEP = value; }
    }

    TutorialSceneStage currentTutorial
    {
        get { return _currentTutorial; }
        set { _currentTutorial = value; }
    }

    /// <summary>
    /// Shop buttons captured by OnStartWearShopWindow during BUY_FIRST_BAG. OnWearState aims the
    /// arrow at them in the Used state, so the shop window must have started before that event.
    /// </summary>
    GameObject _wearShopBottomButton;
    GameObject _wearShopBackButton;
    public TutorialSceneBox tutorialBox;
    [SerializeField]
    private BeaconFlagBehaviour _magnetArrow;
    [SerializeField]
    private TutorHandSwipe _tutorHandSwipe;
    public ThrowableBallMan ballMan;
    public Transform ballManPosition;
    public TutorialSceneCloud npcCloud;
    public GameObject worldButtonTrigger;
    public GameObject bowlAnimatorTrigger;
    /// <summary>
    /// Set true when the NPC cloud is dismissed. The sell and map dialog coroutines reset it to
    /// false and poll it each frame to step through their texts.
    /// </summary>
    public static bool NPC_HIDE;

    protected override void Awake()
    {
        base.Awake();
        // Below game version 2290 the instance is not registered here; OnFinishLoad applies the
        // same threshold.
        if (Singleton<DBController>.Instance.GetGameVersion() < 2290)
            return;
        Singleton<TutorialSceneController>.Instance = this;
    }

  [MiriZa.SDK.ExEvent.ExEventHandler(typeof(ApplicationEvents.OnFinishLoad))]
  public void OnFinishLoad(ApplicationEvents.OnFinishLoad e)
  {
    if (Singleton<DBController>.Instance.GetGameVersion() < 2290)
      return;
    // The database may be read only after Awake (the scene's objects wake before it opens).
    Singleton<TutorialSceneController>.Instance = this;
    // Any exception from Load is swallowed. States read before a bad entry stay set, and the rest
    // count as NOT_STARTED.
    try
    {
      Load();
    }
    catch (Exception)
    {
    }
    // Only on level 0 does finishing the load start the stage chain.
    if (LevelController.currentLevel == 0)
      CheckOtherTutorials();
  }

    [MiriZa.SDK.ExEvent.ExEventHandler(typeof(TutorialEvents.OnClickWearButton))]
  public void OnClickWearButton(TutorialEvents.OnClickWearButton e)
  {
    if (_currentTutorial == null)
      return;
    // Both GOTO_RAGS and BUY_FIRST_BAG pass this check. OnTrigger finishes only when the current
    // type equals the one passed, so only GOTO_RAGS ends here.
    if (_currentTutorial.type == TutorialSceneTypes.GOTO_RAGS || Singleton<TutorialSceneController>.Instance._currentTutorial.type == TutorialSceneTypes.BUY_FIRST_BAG)
    {
      OnTrigger(TutorialSceneTypes.GOTO_RAGS);
    }
  }

    [MiriZa.SDK.ExEvent.ExEventHandler(typeof(UIEvents.OnWindowHide))]
    public void OnWindowHide(UIEvents.OnWindowHide e)
    {
        // Closing any window while BUY_FIRST_BAG is current and its item is not yet bought
        // finishes that stage.
        if (_currentTutorial != null &&
            _currentTutorial.type == TutorialSceneTypes.BUY_FIRST_BAG &&
            Singleton<WearController>.Instance.GetStateOfWear(_currentTutorial.itemGUID) != WearState.Bought)
        {
            OnTrigger(TutorialSceneTypes.BUY_FIRST_BAG);
        }

        // _currentTutorial is read again after the first check. If finishing BUY_FIRST_BAG chained
        // straight into MINIMAP_CLICK, the same window hide finishes that stage as well.
        if (_currentTutorial != null && _currentTutorial.type == TutorialSceneTypes.MINIMAP_CLICK)
        {
            OnTrigger(TutorialSceneTypes.MINIMAP_CLICK);
        }
    }
    
    [MiriZa.SDK.ExEvent.ExEventHandler(typeof(UIEvents.OnWindowShow))]
    public void OnWindowShow(UIEvents.OnWindowShow e)
    {
        
    }

    [MiriZa.SDK.ExEvent.ExEventHandler(typeof(TutorialEvents.OnFinishTutorialText))]
    public void OnFinishTutorialText(TutorialEvents.OnFinishTutorialText e)
    {
        // OnTrigger handles START_EXPLODE specially: the end of the text moves the arrow to the
        // bag rather than finishing the stage.
        if (_currentTutorial != null && _currentTutorial.type == TutorialSceneTypes.START_EXPLODE)
        {
            OnTrigger(TutorialSceneTypes.START_EXPLODE);
        }
    }
    
    [MiriZa.SDK.ExEvent.ExEventHandler(typeof(TutorialEvents.OnWearState))]
    public void OnWearState(TutorialEvents.OnWearState e)
    {
        // Acts only for BUY_FIRST_BAG events about that stage's own item.
        if (_currentTutorial != null && _currentTutorial.type == TutorialSceneTypes.BUY_FIRST_BAG && e.Wear.ItemGUIDString.Equals(_currentTutorial.itemGUID))
        {
            Debug.Log(Time.time + " : " + e.State);
            // NotSold points the arrow at the item's element. Used points it at the bottom button,
            // turned 90 degrees, when the item counts as bought, and otherwise at the back button,
            // turned -90 degrees. Other states leave the arrow alone.
            switch (e.State)
            {
                case WearState.NotSold:
                    StartCoroutine(ShowWearArrow(e.Element.transform, Quaternion.identity));
                    break;
                case WearState.Used:
                    if (Singleton<WearController>.Instance.GetStateOfWear(e.Wear) == WearState.Bought)
                    {
                        StartCoroutine(ShowWearArrow(_wearShopBottomButton.transform, Quaternion.Euler(0, 0, 90f)));
                    }
                    else
                    {
                        StartCoroutine(ShowWearArrow(_wearShopBackButton.transform, Quaternion.Euler(0, 0, -90f)));
                    }

                    break;
            }
        }
    }
    
    [MiriZa.SDK.ExEvent.ExEventHandler(typeof(TutorialEvents.OnStartWearShopWindow))]
    public void OnStartWearShopWindow(TutorialEvents.OnStartWearShopWindow e)
    {
        if (_currentTutorial != null && _currentTutorial.type == TutorialSceneTypes.BUY_FIRST_BAG)
        {
            _wearShopBottomButton = e.BottomButton;
            _wearShopBackButton = e.BackButton;
        }
    }

    /// <summary>
    /// Moves the current stage's arrowThirdStage under parent and shows it. The 0.1 s wait uses
    /// real time, so it elapses even when Time.timeScale is 0. _currentTutorial is read again after
    /// the wait, so the arrow moved belongs to whichever stage is current then.
    /// </summary>
    IEnumerator ShowWearArrow(Transform parent, Quaternion quaternion)
    {
        _currentTutorial.arrowThirdStage.SetActive(false);
        yield return new WaitForSecondsRealtime(0.1f);
        _currentTutorial.arrowThirdStage.transform.SetParent(parent);
        _currentTutorial.arrowThirdStage.transform.localPosition = Vector3.zero;
        _currentTutorial.arrowThirdStage.transform.localRotation = quaternion;
        _currentTutorial.arrowThirdStage.SetActive(true);
    }

    private void HideWearArrow()
    {
        _currentTutorial.arrowThirdStage.SetActive(false);
    }

    private void ThrowBall()
    {
        // The throw happens only when no item with this GUID is already in the items list;
        // SpawnBall runs as the throw's callback.
        if (!Singleton<ItemsController>.Instance.GetItemsList().Any(e => e.ItemGUIDString.Equals("af235241-b237-455f-a35f-6913a614318b")))
        {
            ballMan.ThrowBall(SpawnBall);
        }
    }

    private void SpawnBall()
    {
        Debug.Log("SpawnBall");
        // The item is spawned with a fixed position argument and then moved onto ballManPosition.
        // Its velocity (1, 0.5) * 8 = (8, 4) launches it along positive x and y.
        var itemBehaviour = Singleton<ItemsController>.Instance.SpawnFreeItem("af235241-b237-455f-a35f-6913a614318b", new Vector2(6.34f, 1.23f), 1);
        itemBehaviour.transform.position = ballManPosition.position;
        itemBehaviour.transform.rotation = ballManPosition.rotation;
        itemBehaviour.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0.5f) * 8;
        // During BALL_GET or TUTORIAL_STOP, the stage's follow arrow is pointed at the new item.
        if (currentTutorial.type == TutorialSceneTypes.BALL_GET || currentTutorial.type == TutorialSceneTypes.TUTORIAL_STOP)
        {
            currentTutorial.arrow.GetComponent<TutorialSceneBallFollowBehaviour>().Target = itemBehaviour.transform;
        }
        // Returns input to the dog, which ShowDialog's finishing action leaves disabled for
        // BALL_GET.
        DogBehaviour.instance.SetTutorialIgnore(false);
    }

    void TryShowDialog()
    {
        // Runs only for a current stage that has start text and haveStartDialog set; CAN_SLEEP is
        // cleared before any dialog opens.
        if (currentTutorial == null)
            return;
        if (string.IsNullOrEmpty(currentTutorial.startTexts))
            return;
        if (!currentTutorial.haveStartDialog)
            return;
        CAN_SLEEP = false;
        // The finish lambdas read currentTutorial when they run, not when they are made, so they
        // finish whatever stage is current at that moment.
        if (currentTutorial.type == TutorialSceneTypes.FIRST_ITEM_SELL_DIALOG)
        {
            ShowSellDialog(currentTutorial.startTexts, currentTutorial.endTexts, currentTutorial.DialogNPC.position,
                currentTutorial.cloudPosition,
                () => { FinishTutorial(currentTutorial.type); });
        }
        else if (currentTutorial.type == TutorialSceneTypes.SECOND_ITEM_MAN_DIALOG)
        {
            ShowMapDialog(currentTutorial.startTexts, currentTutorial.endTexts, currentTutorial.DialogNPC.position,
                currentTutorial.cloudPosition,
                () => { FinishTutorial(currentTutorial.type); }, currentTutorial.type);
        }
        else if (currentTutorial.DialogNPC != null)
        {
            // In the general dialog, FinishTutorial follows a 1.2 s wait after the finishing
            // action, and the middle action throws the ball for DIALOG_MAN.
            ShowDialog(currentTutorial.startTexts, currentTutorial.endTexts, currentTutorial.DialogNPC.position,
                currentTutorial.cloudPosition,
                () => { StartCoroutine(ShowDialogFinishTutorial()); }
                , () =>
                {
                    if(currentTutorial.type == TutorialSceneTypes.DIALOG_MAN)
                    {
                        ThrowBall();
                    }
                });
        }
    }

    IEnumerator ShowDialogFinishTutorial()
    {
        yield return new WaitForSeconds(1.2f);
        FinishTutorial(currentTutorial.type);
    }

    /// <summary>
    /// Makes START_LOCATION_DIALOG current directly, outside StartTutorialNS, so its key is not set
    /// to STARTED and no change event fires. First throws if stages lacks that type. The NPC comes
    /// from the MAN magnet entry.
    /// </summary>
    public void ShowStartLocationDialog()
    {
        CAN_SLEEP = false;
        Singleton<SleepController>.Instance.WakeUp();
        TutorialSceneStage stage = stages.First(s => s.type == TutorialSceneTypes.START_LOCATION_DIALOG);
        currentTutorial = stage;
        stage.DialogNPC = TutorialArrowMagnet.dict[TutorialArrowMagnetTypes.MAN].transform;
        ShowMapDialog(stage.startTexts, stage.endTexts, stage.DialogNPC.position, stage.cloudPosition,
            () => { FinishTutorial(stage.type); }, stage.type);
    }
    
    /// <summary>
    /// Builds a one-off GIVE_PART_PORTAL stage that is neither taken from stages nor made current.
    /// FinishTutorial in the callback therefore ends something only if a current stage has that
    /// type, while callback and ShowFullPortal run either way.
    /// </summary>
    public static void ShowGivePartPortal(Action callback)
    {
        CAN_SLEEP = false;
        Singleton<SleepController>.Instance.WakeUp();
        TutorialSceneStage stage = new TutorialSceneStage();
        stage.type = TutorialSceneTypes.GIVE_PART_PORTAL;
        stage.DialogNPC = TutorialArrowMagnet.dict[TutorialArrowMagnetTypes.MAN].transform;
        // Cloud x per level is 2.14 on level 0, 3.82 on levels 1 and 2, and the default otherwise;
        // y and z keep their defaults.
        if (LevelController.currentLevel == 0)
            stage.cloudPosition = new Vector3(2.14f, stage.cloudPosition.y, stage.cloudPosition.z);
        if (LevelController.currentLevel == 1)
            stage.cloudPosition = new Vector3(3.82f, stage.cloudPosition.y, stage.cloudPosition.z);
        if (LevelController.currentLevel == 2)
            stage.cloudPosition = new Vector3(3.82f, stage.cloudPosition.y, stage.cloudPosition.z);
        ShowMapDialog(stage.startTexts, stage.endTexts, stage.DialogNPC.position, stage.cloudPosition,
            () =>
            {
                FinishTutorial(stage.type);
                if (callback != null)
                    callback();
                Singleton<PortalController>.Instance.ShowFullPortal();
            }, stage.type);
    }

    void ShowDialog(string text, string text2, Vector3 position, Vector3 cloudPosition, Action callback,
        Action MiddleEndFinish)
    {
        CAN_SLEEP = false;
        if (Singleton<SleepController>.Instance.IsSleeping)
        {
            Singleton<SleepController>.Instance.WakeUp();
        }

        DogBehaviour.instance.JustStopDog();
        DogBehaviour.instance.SetTutorialIgnore(true);
        TouchBehaviour.Instance.HideCircle();

        // deltaHalf ends as a fixed 0.75 whatever the distance, so the zoom centre sits 0.75 units
        // from the NPC toward the dog. Example: an NPC at x 5 and a dog at x 2 give 4.25; an NPC
        // at x 1 and a dog at x 3 give 1.75.
        float deltaHalf = Mathf.Abs((position - DogBehaviour.DOG_POS_IN_CURRENT_FRAME).x) / 2.0f;
        
        deltaHalf = 0.75f;
        float centerPosition = deltaHalf;
        if (position.x > DogBehaviour.DOG_POS_IN_CURRENT_FRAME.x)
        {
            centerPosition = position.x - deltaHalf;
        }
        else
        {
            centerPosition = deltaHalf + position.x;
        }
        // Three actions go to StartZoom. The first runs callback and, except for BALL_GET, returns
        // control to the player. The second shows the start text. The third runs MiddleEndFinish,
        // hides the cloud, returns control and sets NPC_HIDE. The zoom animations come from the
        // current stage.
        Singleton<TutorialSceneCameraScaler>.Instance.StartZoom(centerPosition, () =>
            {
                callback();
                if(currentTutorial.type != TutorialSceneTypes.BALL_GET)
                {
                    DogBehaviour.instance.SetTutorialIgnore(false);
                    TouchBehaviour.Instance.ShowCircle();
                }
            },
            () =>
            {
                ShowTextCloud(text, cloudPosition);
            },
            () =>
            {
                if (MiddleEndFinish != null)
                    MiddleEndFinish();
                npcCloud.Hide();
                DogBehaviour.instance.SetTutorialIgnore(false);
                TouchBehaviour.Instance.ShowCircle();
                NPC_HIDE = true;
            }, currentTutorial.StartZoomAnimation, currentTutorial.EndZoomAnimation);
    }

    /// <summary>
    /// Uses the same zoom centring as ShowDialog. Here the middle step is the
    /// SellDialogMiddleAction coroutine, and the end action runs callback and returns control.
    /// </summary>
    void ShowSellDialog(string text, string text2, Vector3 position, Vector3 cloudPosition, Action callback)
    {
        if (Singleton<SleepController>.Instance.IsSleeping)
        {
            Singleton<SleepController>.Instance.WakeUp();
        }

        DogBehaviour.instance.JustStopDog();
        DogBehaviour.instance.SetTutorialIgnore(true);
        TouchBehaviour.Instance.HideCircle();

        float deltaHalf = Mathf.Abs((position - DogBehaviour.DOG_POS_IN_CURRENT_FRAME).x) / 2.0f;

        deltaHalf = 0.75f;
        float centerPosition = deltaHalf;
        if (position.x > DogBehaviour.DOG_POS_IN_CURRENT_FRAME.x)
        {
            centerPosition = position.x - deltaHalf;
        }
        else
        {
            centerPosition = deltaHalf + position.x;
        }
        Singleton<TutorialSceneCameraScaler>.Instance.StartZoom(centerPosition,
            SellDialogMiddleAction(cloudPosition, text, text2),
            () =>
            {
                callback();
                DogBehaviour.instance.SetTutorialIgnore(false);
                TouchBehaviour.Instance.ShowCircle();
            });
    }

    /// <summary>
    /// Static so that ShowGivePartPortal can call it. Control is taken and then handed straight
    /// back. When the portal still lacks parts a portal trigger runs, and then the map screen is
    /// set up with the stage type and callback and shown.
    /// </summary>
    static void ShowMapDialog(string text, string text2, Vector3 position, Vector3 cloudPosition, Action callback, TutorialSceneTypes typeStage)
    {
        if(Singleton<SleepController>.Instance.IsSleeping)
        {
            Singleton<SleepController>.Instance.WakeUp();
        }
        
        DogBehaviour.instance.JustStopDog();
        DogBehaviour.instance.SetTutorialIgnore(true);
        TouchBehaviour.Instance.HideCircle();

        float deltaHalf = Mathf.Abs((position - DogBehaviour.DOG_POS_IN_CURRENT_FRAME).x) / 2.0f;

        deltaHalf = 0.75f;
        float centerPosition = deltaHalf;
        if (position.x > DogBehaviour.DOG_POS_IN_CURRENT_FRAME.x)
        {
            centerPosition = position.x - deltaHalf;
        }
        else
        {
            centerPosition = deltaHalf + position.x;
        }
        
        DogBehaviour.instance.SetTutorialIgnore(false);
        TouchBehaviour.Instance.ShowCircle();
        if (!Singleton<PortalController>.Instance.AllPartsHave())
        {
            Singleton<PortalController>.Instance.OnTrigger();
        }

        Singleton<TutorialSceneMapScreen>.Instance.Init(typeStage, callback);
        Singleton<TutorialSceneMapScreen>.Instance.Show();

    }

    /// <summary>
    /// Shows text1 and waits for NPC_HIDE, then hides the cloud. After 0.7 s it empties the bag,
    /// and after another 0.7 s it shows text2 and waits again. Each wait resets NPC_HIDE first, so
    /// a dismissal left over from an earlier cloud does not skip a step.
    /// </summary>
    IEnumerator SellDialogMiddleAction(Vector3 cloudPosition, string text1, string text2)
    {
        ShowTextCloud(text1, cloudPosition);
        NPC_HIDE = false;
        while (!NPC_HIDE)
        {
            yield return null;
        }

        npcCloud.Hide();
        yield return new WaitForSeconds(0.7f);
        Singleton<BagController>.Instance.RemoveAllFromBag();
        yield return new WaitForSeconds(0.7f);
        ShowTextCloud(text2, cloudPosition);
        NPC_HIDE = false;
        while (!NPC_HIDE)
        {
            yield return null;
        }

        npcCloud.Hide();
    }

    /// <summary>
    /// Cleared by OnMapClick; MapDialogMiddleAction waits on it after showing the map.
    /// </summary>
    bool waitMap;

    /// <summary>
    /// Works like SellDialogMiddleAction, except that text2 is skipped when empty. For
    /// GIVE_PART_PORTAL it also returns control and fires a portal trigger, and it then opens the
    /// map for the stage type.
    /// </summary>
    IEnumerator MapDialogMiddleAction(Vector3 cloudPosition, string text1, string text2, TutorialSceneTypes typeStage)
    {
        waitMap = true;
        ShowTextCloud(text1, cloudPosition);
        NPC_HIDE = false;
        while (!NPC_HIDE)
        {
            yield return null;
        }

        npcCloud.Hide();
        yield return new WaitForSeconds(0.7f);

        if (!string.IsNullOrEmpty(text2))
        {
            ShowTextCloud(text2, cloudPosition);
            NPC_HIDE = false;
            while (!NPC_HIDE)
            {
                yield return null;
            }

            npcCloud.Hide();
        }
        if (typeStage == TutorialSceneTypes.GIVE_PART_PORTAL)
        {
            DogBehaviour.instance.SetTutorialIgnore(false);
            TouchBehaviour.Instance.ShowCircle();
            NPC_HIDE = true;
            if (!Singleton<PortalController>.Instance.AllPartsHave())
            {
                Singleton<PortalController>.Instance.OnTrigger();
            }
        }
        Singleton<TutorialSceneMapScreen>.Instance.Show(typeStage);

        while(waitMap)
            yield return null;

        // After the map click, the world button is placed 0.21 units right of the camera scaler
        // and shown. The coroutine then yields every frame with no end condition.
        if (worldButtonTrigger)
        {
             worldButtonTrigger.transform.position =
                new Vector3(
                    Singleton<TutorialSceneCameraScaler>.Instance.transform.position.x + 0.21f,
                    worldButtonTrigger.transform.position.y, worldButtonTrigger.transform.position.z);
             worldButtonTrigger.SetActive(true);
            while (true)
                yield return null;
        }
    }

    public void OnMapClick()
    {
        waitMap = false;
    }

    void ShowTextCloud(string text, Vector3 position)
    {
        // Makes the NPC and dog face each other. flip is true when the cloud x is at or left of
        // the dog, and the NPC's x scale is then made positive, otherwise negative. Example: cloud
        // x 3 and dog x 5 give flip true and a positive scale. The last InitAndShow argument uses
        // a strict > 0, so at equal x flip is true but that argument is false.
        bool flip = (position.x - DogBehaviour.DOG_POS_IN_CURRENT_FRAME.x) <= 0;
        DogBehaviour.instance.dogAnimator.SetFlip(flip);
        Vector3 scale = currentTutorial.DialogNPC.localScale;
        scale.x = Mathf.Abs(scale.x) * (flip ? 1 : -1);
        currentTutorial.DialogNPC.localScale = scale;
        npcCloud.InitAndShow(text, position, (DogBehaviour.DOG_POS_IN_CURRENT_FRAME - position).x > 0);
        // dialogSounder is optional.
        if (currentTutorial.dialogSounder)
            currentTutorial.dialogSounder.StartTalk();
    }

    /// <summary>
    /// Database row for the saved states. Load reads it and Save reuses it, so later saves update
    /// the same object.
    /// </summary>
    DBParametrData data;
    /// <summary>
    /// Set by SetKey when asked to save; Save clears it.
    /// </summary>
    bool needSave = false;

    void Load()
    {
        data = Singleton<DBController>.Instance.GetParamData(SaveController.SCENE_TUTORIAL, -1);
        if (data != null)
        {
            // Entries are joined by '@', each as 'type|state' with enum ints. For example,
            // '3|2@7|0@' gives type 3 FINISHED and type 7 NOT_STARTED, and the empty piece after
            // the trailing '@' is skipped. save is false, so loading does not write back, but each
            // entry still raises the change event. A malformed entry throws.
            string[] list = data.StringValue.Split('@');
            for (int i = 0; i < list.Length; i++)
            {
                if (!string.IsNullOrEmpty(list[i]))
                {
                    string[] parts = list[i].Split('|');
                    SetKey((TutorialSceneTypes) int.Parse(parts[0]), (TutorialState) int.Parse(parts[1]), false);
                }
            }
        }
    }

    public void Save()
    {
        if (needSave)
        {
            needSave = false;
            string val = string.Empty;
            // STARTED entries are dropped, so a stage in progress is not stored and runs again
            // after a reload. Kept entries are written as FINISHED (2) or '0'. Example: {3:
            // FINISHED, 5: STARTED, 7: NOT_STARTED} yields '3|2@7|0@'. The whole string is rebuilt
            // on each save.
            foreach (var pair in keys.Where(pair => pair.Value != TutorialState.STARTED))
            {
                val += ((int) pair.Key).ToString() + "|" +
                       (pair.Value == TutorialState.FINISHED ? ((int) TutorialState.FINISHED).ToString() : "0") + "@";
            }

            // The row is created on the first save when Load found none.
            if (data == null)
                data = new DBParametrData(SaveController.SCENE_TUTORIAL, -1);
            data.StringValue = val;
            Singleton<DBController>.Instance.AddObject<DBParametrData>(data, false);
        }
    }

    TutorialState GetKeyNonStatic(TutorialSceneTypes key)
    {
        // Unknown types read as NOT_STARTED.
        if (keys.ContainsKey(key))
            return keys[key];
        return TutorialState.NOT_STARTED;
    }

    public static TutorialState GetKey(TutorialSceneTypes key)
    {
        // Does not check the instance for null, unlike StartTutorial.
        return Singleton<TutorialSceneController>.Instance.GetKeyNonStatic(key);
    }

    public static void ForceStartTutorial(TutorialSceneTypes key)
    {
        // Breaks the running stage without chaining and resets its key to NOT_STARTED so that it
        // can run again later; both SetKey calls save. StartTutorialNS still refuses a FINISHED
        // key, in which case no stage is left running.
        if (Singleton<TutorialSceneController>.Instance != null)
        {
            TutorialSceneTypes currentSceneType = GetCurrentSceneType();
            if (currentSceneType != TutorialSceneTypes.NONE)
            {
                FinishTutorial(currentSceneType, true);
                SetKey(currentSceneType, TutorialState.NOT_STARTED);
            }
            Singleton<TutorialSceneController>.Instance.StartTutorialNS(key);
        }
    }

    public static void StartTutorial(TutorialSceneTypes key)
    {
        if (Singleton<TutorialSceneController>.Instance != null)
        {
            Singleton<TutorialSceneController>.Instance.StartTutorialNS(key);
        }
    }

    void StartTutorialNS(TutorialSceneTypes key)
    {
        // Refuses when a stage is running, when the key is FINISHED, or when DeathContoller
        // reports not alive. STARTED is written straight into keys rather than through SetKey, so
        // nothing is saved.
        if (currentTutorial != null)
            return;
        if(GetKey(key) == TutorialState.FINISHED)
            return;
        if(Singleton<DeathContoller>.Instance != null && !Singleton<DeathContoller>.Instance.IsAlive)
            return;
        
        keys[key] = TutorialState.STARTED;
        if (OnSceneTutorialStateChange != null)
            OnSceneTutorialStateChange(key, TutorialState.STARTED);
        currentTutorial = stages.FirstOrDefault(entry => entry.type == key);
        // When no entry in stages matches, the key stays STARTED in memory and no stage becomes
        // current.
        if (currentTutorial == null)
            return;
        Debug.Log("Start Tutorial: " + key);
        
        // The stage arrow also becomes the parent of the on-screen arrow; stages without an arrow
        // hide the screen arrow.
        if (currentTutorial.arrow != null)
        {
            currentTutorial.arrow.SetActive(true);
            
            InterfaceController.instance.screenArrow.SetParent(currentTutorial.arrow);
            InterfaceController.instance.screenArrow.gameObject.SetActive(true);
            
            // Aims the follow arrow at the placed item with this GUID, the same GUID that
            // finishing SECOND_ITEM_DIALOG_TNT spawns.
            if (currentTutorial.type == TutorialSceneTypes.SECOND_ITEM_GET_TNT)
            {
                ItemBehaviour item = Singleton<ItemsController>.Instance.useableItemsBehaviour.FirstOrDefault(behaviour =>behaviour.useableItem != null && behaviour.useableItem.ItemGUIDString.Equals("3e0b77f5-a475-4adb-bbe2-775be236cf06"));
                if (item != null)
                {
                    currentTutorial.arrow.GetComponent<TutorialSceneBallFollowBehaviour>().Target = item.transform;
                }
            }
        }
        else
        {
            InterfaceController.instance.screenArrow.gameObject.SetActive(false);
        }

        if (currentTutorial.arrowSecondStage != null)
        {
            currentTutorial.arrowSecondStage.SetActive(true);
        }


        // These type checks run after the arrow block and override its screen-arrow choice. The
        // screen arrow is parented to the NPC and hidden for the next three types, and shown for
        // FIRST_ITEM_SELL_SAM.
        if (currentTutorial.type == TutorialSceneTypes.FIRST_ITEM_LEO)
        {
            InterfaceController.instance.screenArrow.SetParent(currentTutorial.DialogNPC.gameObject);
            InterfaceController.instance.screenArrow.gameObject.SetActive(false);
        }

        if (currentTutorial.type == TutorialSceneTypes.SECOND_ITEM_SAM)
        {
            InterfaceController.instance.screenArrow.SetParent(currentTutorial.DialogNPC.gameObject);
            InterfaceController.instance.screenArrow.gameObject.SetActive(false);
        }

        if (currentTutorial.type == TutorialSceneTypes.SECOND_ITEM_MAN)
        {
            InterfaceController.instance.screenArrow.SetParent(currentTutorial.DialogNPC.gameObject);
            InterfaceController.instance.screenArrow.gameObject.SetActive(false);
        }

        if (currentTutorial.type == TutorialSceneTypes.FIRST_ITEM_SELL_SAM)
        {
            InterfaceController.instance.screenArrow.SetParent(currentTutorial.DialogNPC.gameObject);
            InterfaceController.instance.screenArrow.gameObject.SetActive(true);
        }

        if (currentTutorial.type == TutorialSceneTypes.LOW_FOOD)
        {
            ShowBowCloud();
        }

        if (currentTutorial.type == TutorialSceneTypes.START_EXPLODE)
        {
            InterfaceController.instance.tutorialText.gameObject.SetActive(true);
            InterfaceController.instance.tutorialText.localizedText.SetKey(
                "TutorialScene.Text.4");
            InterfaceController.instance.tutorialText.StartScale();
            // The tutorial TNT is put in a slot only when the inventory has none and a level-1 TNT
            // is buyable.
            var tnt = Singleton<InventoryItemsController>.Instance.GetBuyableItems().FirstOrDefault(item => item is TNTBehaviour && ((item as TNTBehaviour).level == 1));
            if (!Singleton<InventoryItemsController>.Instance.IsHaveTntInInventory() && tnt != null)
            {
                (tnt as TNTBehaviour).isTutotoralTnt = true;
                // A full inventory only logs NotEnoughEmptySlotsException, so the stage still
                // starts.
                try
                {
                    Singleton<InventoryItemsController>.Instance.SetItemToSlot(tnt, true, -1);
                }
                catch (NotEnoughEmptySlotsException)
                {
                    Debug.LogError("NotEnoughEmptySlotsException in Tutorial");
                }
            }
        }

        if (currentTutorial.type == TutorialSceneTypes.GO_OUT_FROM_EXPLODE)
        {
            InterfaceController.instance.tutorialText.gameObject.SetActive(true);
            InterfaceController.instance.tutorialText.localizedText.SetKey(
                "TutorialScene.Text.1");
            InterfaceController.instance.tutorialText.StartScale();
        }

        if (currentTutorial.type == TutorialSceneTypes.TUTORIAL_STOP)
        {
            InterfaceController.instance.tutorialText.gameObject.SetActive(true);
            InterfaceController.instance.tutorialText.localizedText.SetKey("Tutorial.Message.14");
            InterfaceController.instance.tutorialText.StartScale();
            _tutorHandSwipe.gameObject.SetActive(true);
        }

        if (currentTutorial.type == TutorialSceneTypes.SEE_PORTAL_PARTS)
        {
            Singleton<TutorialSceneMapScreen>.Instance.Show(TutorialSceneTypes.SEE_PORTAL_PARTS);
        }

        if (currentTutorial.type == TutorialSceneTypes.BALL_GET)
        {
            ThrowBall();
        }

        // MINIMAP_CLICK and MAN_PARAMETERS2 to 5 reuse arrowThirdStage through ShowWearArrow. They
        // parent it to the minimap panel or to the health, food, scare or bag controller.
        if (currentTutorial.type == TutorialSceneTypes.MINIMAP_CLICK)
        {
            ShowMiniMap = true;
            StartCoroutine(ShowWearArrow(MiniMapManager.Instance.GetMinimapPanelGO().transform, Quaternion.identity));
        }

        if (currentTutorial.type == TutorialSceneTypes.MAN_PARAMETERS2)
        {
            StartCoroutine(ShowWearArrow(Singleton<HealthController>.Instance.transform, Quaternion.identity));
        }

        if (currentTutorial.type == TutorialSceneTypes.MAN_PARAMETERS3)
        {
            StartCoroutine(ShowWearArrow(Singleton<FoodController>.Instance.transform, Quaternion.identity));
        }

        if (currentTutorial.type == TutorialSceneTypes.MAN_PARAMETERS4)
        {
            StartCoroutine(ShowWearArrow(Singleton<ScareController>.Instance.transform, Quaternion.identity)); 
        }

        if (currentTutorial.type == TutorialSceneTypes.MAN_PARAMETERS5)
        {
            StartCoroutine(ShowWearArrow(Singleton<BagController>.Instance.transform, Quaternion.identity));
        }

        // BlockUI keeps the dog idle and ignoring input for the whole stage; FinishTutorialST
        // undoes this.
        if (currentTutorial.BlockUI)
        {
            CAN_SLEEP = false;
            if (Singleton<SleepController>.Instance.IsSleeping)
            {
                Singleton<SleepController>.Instance.WakeUp();
            }
            DogBehaviour.instance.JustStopDog();
            DogBehaviour.instance.PlayIdle();
            DogBehaviour.instance.SetTutorialIgnore(true);
            TouchBehaviour.Instance.HideCircle();
        }

        if (currentTutorial.type == TutorialSceneTypes.DOG_BARK1 || currentTutorial.type == TutorialSceneTypes.DOG_BARK2 || currentTutorial.type == TutorialSceneTypes.DOG_BARK3)
        {
            // Bark stages end when the IdleOfOf animation calls back. The bark clip of the dog
            // animation that is current at this point plays alongside.
            DogBehaviour.instance.dogAnimator.ShowAnimation(DogAnimations.IdleOfOf, (DogAnimations da) =>
            {
                FinishTutorial(currentTutorial.type);
            });
            SoundsController.instance.PlaySound(DogBehaviour.instance.dogAnimator.currentDogAnimation.BarkEntry.clip, false);
        }

        // Runs for every stage, but opens a dialog only when the stage has start text and
        // haveStartDialog is set.
        TryShowDialog();
    }

    public void OnOpenInventory()
    {
        if (currentTutorial != null && currentTutorial.type == TutorialSceneTypes.START_EXPLODE)
        {
            Singleton<InventoryItemsController>.Instance.HideInventoryArrow();
            // Marks the inventory element whose item GUID equals the SECOND_ITEM_GET_TNT stage's
            // itemGUID.
            var element = Singleton<ItemPanelController>.Instance.elements.FirstOrDefault(e => e.item.ItemGUIDString.Equals(stages.FirstOrDefault(s => s.type == TutorialSceneTypes.SECOND_ITEM_GET_TNT).itemGUID));
            if (element != null)
            {
                Singleton<InventoryItemsController>.Instance.ShowInventoryArrow(element.transform, Vector3.zero);
            }
            InterfaceController.instance.screenArrow.gameObject.SetActive(false);
        }
    }

    public void OnCloseInventory()
    {
        if (currentTutorial != null && currentTutorial.type == TutorialSceneTypes.START_EXPLODE)
        {
            // Puts the arrow back on the bag with the same (-40, 50) offset that OnTrigger uses.
            Singleton<InventoryItemsController>.Instance.ShowInventoryArrow(Singleton<ItemPanelController>.Instance.BagTransform,
            new Vector3(-40, 50));
        }
    }

    /// <summary>
    /// Returns false when there is no instance. Otherwise it returns whether the given type was
    /// current and got finished.
    /// </summary>
    public static bool FinishTutorial(TutorialSceneTypes type, bool forceBreak = false)
    {
        Debug.Log("FinishTutorial: " + type);
        if (Singleton<TutorialSceneController>.Instance == null)
            return false;
        return Singleton<TutorialSceneController>.Instance.FinishTutorialST(type, forceBreak);
    }
    
    bool FinishTutorialST(TutorialSceneTypes key, bool forceBreak = false)
    {
        // Does nothing unless key is the current type. It then saves FINISHED, hides all three
        // stage arrows and the screen arrow, and applies type-specific cleanup.
        if (currentTutorial == null)
            return false;
        if (currentTutorial.type != key)
            return false;
        SetKey(key, TutorialState.FINISHED);
        if (currentTutorial.arrow != null)
        {
            currentTutorial.arrow.SetActive(false);
        }

        if (currentTutorial.arrowSecondStage != null)
        {
            currentTutorial.arrowSecondStage.SetActive(false);
        }

        if (currentTutorial.arrowThirdStage != null)
        {
            currentTutorial.arrowThirdStage.SetActive(false);
        }
        
        InterfaceController.instance.screenArrow.gameObject.SetActive(false);
        
        // Finishing these dialogs drops an item at the NPC: the fixed GUID for
        // SECOND_ITEM_DIALOG_TNT and the stage's itemGUID for DIALOG_MAN4.
        if (currentTutorial.type == TutorialSceneTypes.SECOND_ITEM_DIALOG_TNT)
        {
            Singleton<ItemsController>.Instance.SpawnFreeUseableItems("3e0b77f5-a475-4adb-bbe2-775be236cf06",
                currentTutorial.DialogNPC.transform.position.x, currentTutorial.DialogNPC.transform.position.y);
        }
        
        if (currentTutorial.type == TutorialSceneTypes.DIALOG_MAN4)
        {
            Singleton<ItemsController>.Instance.SpawnFreeItem(currentTutorial.itemGUID, new Vector2(currentTutorial.DialogNPC.transform.position.x,
                currentTutorial.DialogNPC.transform.position.y), 1);
        }
        
        if (currentTutorial.type == TutorialSceneTypes.DIALOG_BALL_MAN)
        {
            Singleton<BagController>.Instance.Clear();
        }

        CAN_SLEEP = true;

        if (currentTutorial.type == TutorialSceneTypes.LOW_FOOD)
        {
            InterfaceController.instance.HideBowCloud();
        }
        
        if (currentTutorial.type == TutorialSceneTypes.EXPLODE)
        {
            DogBehaviour.instance.SetTutorialIgnore(false);
        }
        
        if (currentTutorial.type == TutorialSceneTypes.GO_OUT_FROM_EXPLODE ||
            currentTutorial.type == TutorialSceneTypes.START_EXPLODE)
        {
            InterfaceController.instance.tutorialText.gameObject.SetActive(false);
        }

        if (currentTutorial.type == TutorialSceneTypes.LOW_FOOD)
        {
            foreach (var stick in Singleton<MultipleTrigger>.Instance.Animators)
            {
                if (stick != null && stick.arrow != null)
                    stick.arrow.SetActive(false);
            }
        }

        if (currentTutorial.type == TutorialSceneTypes.MINIMAP_CLICK)
        {
            ShowMiniMap = false;
        }

        InterfaceController.instance.tutorialText.gameObject.SetActive(false);
        // START_EXPLODE hands over straight to GO_OUT_FROM_EXPLODE and returns here, skipping the
        // BlockUI undo and CheckOtherTutorials.
        if (currentTutorial.type == TutorialSceneTypes.START_EXPLODE)
        {
            currentTutorial = null;
            StartTutorial(TutorialSceneTypes.GO_OUT_FROM_EXPLODE);
            return true;
        }

        if (currentTutorial.type == TutorialSceneTypes.TUTORIAL_STOP)
        {
            _tutorHandSwipe.gameObject.SetActive(false);
        }

        if (currentTutorial.BlockUI)
        {
            CAN_SLEEP = true;
            DogBehaviour.instance.SetTutorialIgnore(false);
            TouchBehaviour.Instance.ShowCircle();
        }
        
        // A normal finish clears the stage and looks for the next one at once; forceBreak only
        // clears it.
        if (!forceBreak)
        {
            FinishTutorialDelayed();
        }
        else
        {
            currentTutorial = null;
        }
        return true;
    }

    void FinishTutorialDelayed()
    {
        // Clears the stage and starts the next one within the same call, with no delay. It does
        // nothing when no stage is current.
        if (currentTutorial == null)
            return;
        currentTutorial = null;
        CheckOtherTutorials();
    }

    void CheckOtherTutorials()
    {
        // Does nothing while a stage runs or when stages is empty.
        if (currentTutorial != null)
            return;
        if (stages.Length == 0)
            return;
        // Below a food value of 0.5, the first unfinished stage in array order decides whether
        // LOW_FOOD may start. If that stage's blockFoodTutorial is set, LOW_FOOD waits. Example:
        // with stage A finished and stage B unfinished with the flag set, blocked is true.
        // LOW_FOOD starts only if it has never started, and once it starts it wins, because
        // StartTutorial below refuses while a stage runs.
        if (Singleton<FoodController>.Instance.GetValuePercent() < 0.5)
        {
            bool blocked = false;
            for (int i = 0; i < stages.Length; i++)
            {
                if (GetKey(stages[i].type) != TutorialState.FINISHED)
                {
                    blocked = stages[i].blockFoodTutorial;
                    break;
                }
            }

            if (!blocked && GetKey(TutorialSceneTypes.LOW_FOOD) == TutorialState.NOT_STARTED)
            {
                StartTutorial(TutorialSceneTypes.LOW_FOOD);
            }
        }

        // Tries each stage in order; finished keys are refused, so the first unfinished stage
        // starts. STOP_TUTORIAL1 is cleared at once while its key stays STARTED, so each later
        // pass stops there again.
        for (int i = 0; i < stages.Length; i++)
        {
            StartTutorial(stages[i].type);
            if (currentTutorial != null)
            {
                if (currentTutorial.type == TutorialSceneTypes.STOP_TUTORIAL1)
                    currentTutorial = null;
                return;
            }
        }
    }

    /// <summary>
    /// This sets the state and raises the change event; with save set, Save hands the states to the
    /// database, which writes them at its next flush.
    /// </summary>
    public static void SetKey(TutorialSceneTypes key, TutorialState value, bool save = true)
    {
        // No instance check is made here. ForceFinishTutorials calls this once per stage, and each
        // call with save set rebuilds and stores the full state string.
        if (save)
            Singleton<TutorialSceneController>.Instance.needSave = true;
        if (!Singleton<TutorialSceneController>.Instance.keys.ContainsKey(key))
            Singleton<TutorialSceneController>.Instance.keys.Add(key, value);
        Singleton<TutorialSceneController>.Instance.keys[key] = value;
        if (save)
            Singleton<TutorialSceneController>.Instance.Save();
        if (OnSceneTutorialStateChange != null)
            OnSceneTutorialStateChange(key, value);
    }

    public void OnGetItem(string itemGuidString)
    {
        if (currentTutorial != null)
        {
            // Finishes the current stage when the item received matches its itemGUID.
            if (itemGuidString != null && itemGuidString.Equals(currentTutorial.itemGUID))
            {
                FinishTutorial(currentTutorial.type);
            }
        }
    }

    public void OnTrigger(TutorialSceneTypes type)
    {
        // START_EXPLODE is not finished here. The dog ignores input and the arrow moves to the
        // bag, and OnTntUse later finishes that stage. Other types finish only when they match the
        // current stage.
        if (currentTutorial != null && type == TutorialSceneTypes.START_EXPLODE &&
            currentTutorial.type == TutorialSceneTypes.START_EXPLODE)
        {
            DogBehaviour.instance.SetTutorialIgnore(true);
            InterfaceController.instance.screenArrow.gameObject.SetActive(false);
            Singleton<InventoryItemsController>.Instance.ShowInventoryArrow(Singleton<ItemPanelController>.Instance.BagTransform,
                new Vector3(-40, 50));
            InterfaceController.instance.tutorialText.gameObject.SetActive(false);
        }
        else if(currentTutorial != null && currentTutorial.type == type)
        {
            FinishTutorial(type);
        }
    }

    public void ShowBowCloud()
    {
        // Shows the bow cloud only while LOW_FOOD is current; StartTutorialNS calls this after
        // making that stage current.
        if (GetCurrentSceneType() == TutorialSceneTypes.LOW_FOOD)
        {
            InterfaceController.instance.ShowBowCloud();
        }
    }

    public void OnSellItem()
    {
        // Any current stage with SellItem set ends when an item is sold.
        if (currentTutorial != null && currentTutorial.SellItem)
        {
            FinishTutorial(currentTutorial.type);
        }

    }

    public void OnTntBuy()
    {
    }

    public void OnTntUse()
    {
        // Finishing START_EXPLODE chains straight into GO_OUT_FROM_EXPLODE.
        if (currentTutorial == null || currentTutorial.type != TutorialSceneTypes.START_EXPLODE)
            return;
        DogBehaviour.instance.SetTutorialIgnore(false);
        Singleton<InventoryItemsController>.Instance.HideInventoryArrow();
           FinishTutorial(TutorialSceneTypes.START_EXPLODE);
    }

    public void OnExplodeTNT()
    {
        if (currentTutorial != null && currentTutorial.type == TutorialSceneTypes.EXPLODE)
        {
            FinishTutorial(TutorialSceneTypes.EXPLODE);
        }
        // This check sees the stage that is current after any chaining. If finishing EXPLODE made
        // GO_OUT_FROM_EXPLODE current, the same explosion finishes it too.
        if (currentTutorial != null && currentTutorial.type == TutorialSceneTypes.GO_OUT_FROM_EXPLODE)
        {
            FinishTutorial(TutorialSceneTypes.GO_OUT_FROM_EXPLODE);
        }
    }

    public bool CanOpenInventory()
    {
        // The inventory may open only when the stage does not block it and no NPC cloud is
        // showing.
        return (currentTutorial == null || !currentTutorial.BlockedInventory) && !npcCloud.gameObject.activeInHierarchy;
    }

    public void OnStartGetItem()
    {
        // Hides the stage arrow and the screen arrow once an item pickup begins, provided the
        // stage tracks an item and has an arrow.
        if (currentTutorial != null && currentTutorial.itemGUID != null)
        {
            if (currentTutorial.arrow != null)
            {
                currentTutorial.arrow.SetActive(false);
                InterfaceController.instance.screenArrow.gameObject.SetActive(false);
            }
        }
    }

    public static void OffKennel()
    {
        if (Singleton<TutorialSceneController>.Instance != null && Singleton<TutorialSceneController>.Instance.currentTutorial != null && Singleton<TutorialSceneController>.Instance.currentTutorial.type == TutorialSceneTypes.LOW_FOOD)
        {
            // Shows LOW_FOOD's arrows again; OnKennel hides only the screen arrow.
            Singleton<TutorialSceneController>.Instance.currentTutorial.arrow.SetActive(true);
            InterfaceController.instance.screenArrow.gameObject.SetActive(true);
        }
    }
    
    public static void OnKennel()
    {
        if (Singleton<TutorialSceneController>.Instance != null && Singleton<TutorialSceneController>.Instance.currentTutorial != null && Singleton<TutorialSceneController>.Instance.currentTutorial.type == TutorialSceneTypes.LOW_FOOD)
        {
            InterfaceController.instance.screenArrow.gameObject.SetActive(false);
        }
    }

    public void ActiveMagnetArrow(GameObject target)
    {
        // Does nothing when no magnet arrow is assigned.
        if (_magnetArrow == null)
            return;
        _magnetArrow.gameObject.SetActive(true);
        _magnetArrow.Parent = target;
    }
    
    public void PassiveMagnetArrow()
    {
        if (_magnetArrow != null)
        {
            _magnetArrow.gameObject.SetActive(false);
        }
    }

    public static TutorialSceneTypes GetCurrentSceneType()
    {
        // NONE covers both the case with no instance and the case with no running stage.
        if (Singleton<TutorialSceneController>.Instance == null
            || Singleton<TutorialSceneController>.Instance._currentTutorial == null)
            return TutorialSceneTypes.NONE;
        return Singleton<TutorialSceneController>.Instance._currentTutorial.type;
    }

    void ForceFinishTutorials()
    {
        InterfaceController.instance.screenArrow.gameObject.SetActive(false);
        // Hides the current stage's arrows and marks every stage FINISHED, saving on each call;
        // _currentTutorial itself is left unchanged.
        if (_currentTutorial != null)
        {
            if (currentTutorial.arrow != null)
            {
                currentTutorial.arrow.SetActive(false);
            }

            if (currentTutorial.arrowSecondStage != null)
            {
                currentTutorial.arrowSecondStage.SetActive(false);
            }

            if (currentTutorial.arrowThirdStage != null)
            {
                currentTutorial.arrowThirdStage.SetActive(false);
            }
        }
            
        for (int i = 0; i < stages.Length; i++)
        {
            TutorialSceneController.SetKey(stages[i].type, TutorialSceneController.TutorialState.FINISHED);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static sleep flag, which outlasts this object.
        CAN_SLEEP = false;
    }
}
