/*
 * Runs the in-game tutorial from a serialized table of lessons, an in-memory state per lesson type
 * and at most one current lesson. Lessons are started through StartTutorialNS, called from event
 * handlers, from static hooks used by gameplay code, or from CheckOtherTutorials, which tries
 * pending lessons in a fixed priority order. Starting marks a type STARTED, shows the grandfather
 * screen and label, and places arrows as the mode flags ask. FinishTutorialST removes them,
 * records FINISHED through SetKey, which also writes a PlayerPrefs flag, and looks for the next
 * lesson. Start loads those flags before GetKey can report them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdavio;
using ExEvent = MiriZa.SDK.ExEvent;
using SmartLocalization.Editor;
using UnityEngine;

public class IngameTutorial : Singleton<IngameTutorial>
{
    /// <summary>
    /// Bit flags tested with "&amp;", so an entry can combine them; for example FinishAction |
    /// OneAction (6) places an arrow at start and shows finishText at the end. A JustShow entry is
    /// marked finished as soon as it is shown and does not become the current lesson.
    /// </summary>
    [Flags]
    public enum IngameTutorialModes
    {
        JustShow = 1,
        FinishAction = 2,
        OneAction = 4,
        KennelAction = 8,
        ActionInInventory = 16,
    }
    
    [Serializable]
    public class IngameTutorailEntry
    {
        /// <summary>
        /// The lookup key: GetTutorialByKey and StartTutorialNS take the first entry with a
        /// matching type, so a later duplicate is ignored.
        /// </summary>
        public IngameTutorialTypes type;
        public IngameTutorialModes mode;
        /// <summary>
        /// A localization key, handed both to LocalizedText.SetKey and to the grandfather screen.
        /// </summary>
        public string text;
        /// <summary>
        /// Shown on the grandfather screen when the lesson finishes, and only if its mode has
        /// FinishAction.
        /// </summary>
        public string finishText;
        /// <summary>
        /// Lets OnKennel and OffKennel move this lesson between STARTED and SECOND_STAGE.
        /// </summary>
        public bool isKennelTutorial;
        public Sprite characterSprite;
        /// <summary>
        /// Used for the finish screen; when null, characterSprite is shown instead.
        /// </summary>
        public Sprite FinishCharacterSprite;
    }

    /// <summary>
    /// Every type passed to StartTutorialNS or FinishTutorialST needs an entry here, because its
    /// mode is read without a null check.
    /// </summary>
    public IngameTutorailEntry[] tutorials;

    /// <summary>
    /// The one active lesson, or null. StartTutorialNS refuses a non-JustShow lesson while it is
    /// set, and CheckOtherTutorials does nothing until it is cleared.
    /// </summary>
    private IngameTutorailEntry _currentTutorial;


    public IngameTutorialScreenArrow tutorialArrowForScreen;
    public TutorialText text;


    public LocalizedText _localizedText;

    /// <summary>
    /// Adds a LocalizedText to the label's GameObject the first time this is read if none was
    /// assigned, then keeps returning that component.
    /// </summary>
    public LocalizedText localizedText
    {
        get
        {
            if (_localizedText == null)
            {
                _localizedText = text.text.gameObject.AddComponent<LocalizedText>();
            }

            return _localizedText;
        }
    }


    /// <summary>
    /// Moved onto the inventory slot holding TNT while the inventory is open during an
    /// ActionInInventory lesson.
    /// </summary>
    public GameObject inventoryArrow;

    /// <summary>
    /// Shown during either TNT lesson and hidden while the inventory is open.
    /// </summary>
    public GameObject dogArrow;

    /// <summary>
    /// Instantiated by EnableArrow only when no pooled or current arrow can be reused.
    /// </summary>
    public GameObject arrowPrefab;

    /// <summary>
    /// The world arrow currently shown; SetActiveArrow with false moves it into disabledArrows and
    /// clears this.
    /// </summary>
    private GameObject currentArrow;

    /// <summary>
    /// Shows the TNT icon once STONE_TNT is over, together with tnt below, which grants one TNT at
    /// the dog.
    /// </summary>
    public RollAwardScreen awardScreen;

    public TNTBehaviour tnt;

    /// <summary>
    /// Once true, GetKey reports FINISHED for every type while this instance exists, so no lesson
    /// can start; nothing here sets it back to false.
    /// </summary>
    private bool TutorialBlocked;


    /// <summary>
    /// Registers as the singleton when constructed; OnDestroy clears the registration only if it
    /// still points to this object, so a newer instance keeps its place.
    /// </summary>
    public IngameTutorial()
    {
        Singleton<IngameTutorial>.Instance = this;
    }
    

    protected override void OnDestroy()
    {
        base.OnDestroy();
        currentTutorial = null;
        if (Singleton<IngameTutorial>.Instance == this)
        {
            Singleton<IngameTutorial>.Instance = null;
        }

        // Exceptions from removing the inventory handler are swallowed, so a missing inventory
        // controller at teardown does not abort OnDestroy.
        try
        {
            Singleton<InventoryItemsController>.Instance.OnInventoryItemsChange -= InstanceOnOnInventoryItemsChange;
        }
        catch (Exception)
        {
            
        }
    }

    private IngameTutorailEntry currentTutorial
    {
        get { return _currentTutorial; }
        set { _currentTutorial = value; }
    }

    

    
    /// <summary>
    /// On each finished load, one of the two TNT lessons is marked finished so only the other can
    /// run, then the first lesson is tried; ignoreLoading lets it through even while
    /// LoadingScreen.IS_LOADING_NOW is set.
    /// </summary>
    [ExEvent.ExEventHandler(typeof(ApplicationEvents.OnFinishLoad))]
    public void InitByLocation(ApplicationEvents.OnFinishLoad e)
    {
        // From version 2256 the block is set here, before the first lesson below is tried.
        if (Singleton<DBController>.Instance.GetGameVersion() >= 2256) TutorialBlocked = true;
        // Game version 2100 marks TNT_EXPLODE finished and leaves TNT_EXPLODE_NEW open; 1900 does
        // the reverse. When no lesson is active, saving FINISHED here also makes SetKey schedule
        // CheckOtherTutorials.
        if (Singleton<DBController>.Instance.GetGameVersion() > 2000)
        {
            SetKey(IngameTutorialTypes.TNT_EXPLODE,IngameTutorialState.FINISHED,true);
        }
        else
        {
            SetKey(IngameTutorialTypes.TNT_EXPLODE_NEW,IngameTutorialState.FINISHED,true);
        }
        StartTutorialNS(IngameTutorialTypes.FIND_FIRST_ITEM,true);
    }

    /// <summary>
    /// Paired with the removals in OnDisable so the static events stop calling a disabled instance.
    /// </summary>
    void OnEnable()
    {
        SleepController.OnWakeUpStatic += OnWakeUp;
        SleepController.OnSleep += OnSleep;
        DeathContoller.onDeath += ResetTutorialST;
    }

    /// <summary>
    /// When a chest window closes during TNT_EXPLODE_NEW with no TNT left in the inventory, the
    /// lesson goes back to NOT_STARTED so it can start again; ResetTutorialST clears the current
    /// lesson, so the code below then looks for another one.
    /// </summary>
    [ExEvent.ExEventHandler(typeof(UIEvents.OnWindowHide))]
    protected void OnWindowHide(UIEvents.OnWindowHide e)
    {
        if (currentTutorial != null && currentTutorial.type == IngameTutorialTypes.TNT_EXPLODE_NEW && e.type is ChestWindowController && !Singleton<InventoryItemsController>.Instance.IsHaveTntInInventory())
        {
            ResetTutorialST();
        }

        // Brings back the label that OnWindowShow hid, unless the dog is asleep, in which case
        // OnWakeUp does it.
        if (currentTutorial != null)
        {
            if (!Singleton<SleepController>.Instance.IsSleeping)
            {
                text.gameObject.SetActive(true);
                text.StartScale();
            }
        }
        else
        {
            CheckOtherTutorials();
        }
    }
    /// <summary>
    /// The label shrinks away while any window is open and returns in OnWindowHide.
    /// </summary>
    [ExEvent.ExEventHandler(typeof(UIEvents.OnWindowShow))]
    protected void OnWindowShow(UIEvents.OnWindowShow e)
    {
        if (currentTutorial != null)
        {
            text.StartReverseScale();
        }
    }
    void OnDisable()
    {
        SleepController.OnWakeUpStatic -= OnWakeUp;
        SleepController.OnSleep -= OnSleep;
        DeathContoller.onDeath -= ResetTutorialST;
    }

    /// <summary>
    /// OnSleep and OnWakeUp mirror the window handlers: sleeping hides the label, waking shows it
    /// again or, with no lesson active, looks for the next one.
    /// </summary>
    void OnSleep()
    {
        if (currentTutorial != null)
        {
            text.StartReverseScale();
        }
    }

    void OnWakeUp()
    {

        // A forced death skips both the re-show and the search.
        if (PlayerController.IsForceDie) return;
        if (currentTutorial != null)
        {
            text.gameObject.SetActive(true);
            text.StartScale();
        }
        else
        {
            CheckOtherTutorials();
        }
    }


    /// <summary>
    /// With no instance, only the PlayerPrefs flag is consulted, so any saved key reads FINISHED
    /// and everything else NOT_STARTED; STARTED and SECOND_STAGE exist only in memory. With an
    /// instance, the block, then the level checks, then the dictionary decide. Example: on
    /// currentMainLevel 2 every type except TNT_EXPLODE reads FINISHED, TNT_EXPLODE_NEW included.
    /// </summary>
    public static IngameTutorialState GetKey(IngameTutorialTypes key)
    {
        if (Singleton<IngameTutorial>.Instance == null)
        {
            if (PlayerPrefs.HasKey(key.ToString()))
            {
                return IngameTutorialState.FINISHED;
            }
            return IngameTutorialState.NOT_STARTED;
        }

        if (Singleton<IngameTutorial>.Instance.TutorialBlocked) return IngameTutorialState.FINISHED;
        if (LevelController.currentMainLevel != 0 && key != IngameTutorialTypes.TNT_EXPLODE)
        {
            return IngameTutorialState.FINISHED;
        }
        // On a non-zero current level an entry without JustShow reads FINISHED, again except
        // TNT_EXPLODE; entries with JustShow fall through to their stored state.
        if (
            LevelController.currentLevel != 0 && 
            (Singleton<IngameTutorial>.Instance.GetTutorialByKey(key).mode & IngameTutorialModes.JustShow) !=
            IngameTutorialModes.JustShow && key != IngameTutorialTypes.TNT_EXPLODE)
        {
            return IngameTutorialState.FINISHED;
        }

        return Singleton<IngameTutorial>.Instance.GetKeyNonStatic(key);
    }

    /// <summary>
    /// Repeats GetKey's level checks but not the block, then falls back to the dictionary, where an
    /// absent type means NOT_STARTED.
    /// </summary>
    IngameTutorialState GetKeyNonStatic(IngameTutorialTypes key)
    {
        
        if (LevelController.currentMainLevel != 0 && key != IngameTutorialTypes.TNT_EXPLODE)
        {
            return IngameTutorialState.FINISHED;
        }
        if (
            LevelController.currentLevel != 0 && 
            (Singleton<IngameTutorial>.Instance.GetTutorialByKey(key).mode & IngameTutorialModes.JustShow) !=
            IngameTutorialModes.JustShow && key != IngameTutorialTypes.TNT_EXPLODE)
        {
            return IngameTutorialState.FINISHED;
        }
        if (keys.ContainsKey(key)) return keys[key];
        return IngameTutorialState.NOT_STARTED;
    }
    /// <summary>
    /// Requires a live instance. ChangeStateTutorial is called first, with the old state
    /// (NOT_STARTED if absent) and the new one. Only FINISHED is persisted, as PlayerPrefs int 1
    /// under the type's name; other states live in keys alone.
    /// </summary>
    public static void SetKey(IngameTutorialTypes key, IngameTutorialState value, bool save = true)
    {
        IngameTutorialEvents.ChangeStateTutorial.Call(key, Singleton<IngameTutorial>.Instance.keys.ContainsKey(key) ? Singleton<IngameTutorial>.Instance.keys[key]:IngameTutorialState.NOT_STARTED, value);
        
        if (!Singleton<IngameTutorial>.Instance.keys.ContainsKey(key)) Singleton<IngameTutorial>.Instance.keys.Add(key, value);
        Singleton<IngameTutorial>.Instance.keys[key] = value;
        if (value == IngameTutorialState.FINISHED)
        {
            PlayerPrefs.SetInt(key.ToString(), 1);
            // With save, PlayerPrefs is flushed, and if no lesson is active CheckOtherTutorials
            // runs 0.01 s later. Invoke finds that method by its name string, so renaming it
            // silently stops this chain.
            if (save)
            {
                PlayerPrefs.Save();
                if (Singleton<IngameTutorial>.Instance.currentTutorial == null)
                {
                    Singleton<IngameTutorial>.Instance.Invoke("CheckOtherTutorials",0.01f);
                }
                    
            }
        }
    }
    /// <summary>
    /// If the grandfather screen is already up, nothing happens and the lesson stays unfinished, so
    /// a later trigger can show it. Otherwise it is marked FINISHED before the screen opens; the
    /// local currentTutorial shadows the property, and the current lesson is left alone.
    /// FIRST_DEATH passes true for withoutChangeInterface.
    /// </summary>
    private void StartAndFinishJustShowTutorial(IngameTutorialTypes key)
    {

    

        if (Singleton<IngameTutorialGrandfatherScreen>.Instance.gameObject.activeSelf) return;
        SetKey(key,IngameTutorialState.FINISHED);
        var currentTutorial = GetTutorialByKey(key);
        ShowGFScreen(currentTutorial, key == IngameTutorialTypes.FIRST_DEATH,currentTutorial.characterSprite);
        
        
     
    }

    /// <summary>
    /// Only ActionInInventory lessons react. TNT_EXPLODE first puts the item panel into its
    /// tutorial setup, then the inventory arrow is parented to the slot holding TNT, if any, and
    /// the on-screen arrow is hidden.
    /// </summary>
    public void OnOpenInventory()
    {
        if (currentTutorial != null && (currentTutorial.mode & IngameTutorialModes.ActionInInventory) == IngameTutorialModes.ActionInInventory)
        {
            dogArrow.SetActive(false);
            if (currentTutorial.type == IngameTutorialTypes.TNT_EXPLODE)
            {
                Singleton<ItemPanelController>.Instance.InitAstutorial();
            }
            var element = Singleton<ItemPanelController>.Instance.GetElementWithTnt();
            if (element != null)
            {
                inventoryArrow.SetActive(true);
                inventoryArrow.transform.SetParent(element.transform);
                inventoryArrow.transform.localPosition = Vector3.zero;
                // The arrow is zeroed onto the slot, doubled in scale and lifted to anchored y 50
                // within it; its child starts at scale zero before the UpArrowShow animation is
                // played.
                Vector2 p = (inventoryArrow.transform as RectTransform).anchoredPosition;
                p.y = 50f;
                
                inventoryArrow.transform.localScale = Vector2.one*2f;
                (inventoryArrow.transform as RectTransform).anchoredPosition = p;
                inventoryArrow.transform.GetChild(0).localScale = Vector3.zero;
                inventoryArrow.transform.GetChild(0).GetComponent<Animator>().Play("UpArrowShow");
            }
            
            tutorialArrowForScreen.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Undoes OnOpenInventory's arrows; the on-screen arrow is not shown again here.
    /// </summary>
    public void OnCloseInventory()
    {
        if (currentTutorial != null && (currentTutorial.mode & IngameTutorialModes.ActionInInventory) == IngameTutorialModes.ActionInInventory)
        {
            dogArrow.SetActive(true);
            inventoryArrow.SetActive(false);
        }
    }

    /// <summary>
    /// Either TNT lesson ends when TNT is used while it is current.
    /// </summary>
    public void OnUseTnt()
    {
        if (currentTutorial != null)
        {
            if (currentTutorial.type == IngameTutorialTypes.TNT_EXPLODE || currentTutorial.type == IngameTutorialTypes.TNT_EXPLODE_NEW)
            {
                Singleton<IngameTutorial>.Instance.FinishTutorialST(currentTutorial.type);
            }
        }
    }

    /// <summary>
    /// Called on death and from OnWindowHide. A lesson not yet FINISHED goes back to NOT_STARTED in
    /// memory, so triggers can start it again; a saved flag stays. currentArrow is only
    /// deactivated, not pooled, so the next EnableArrow with an empty pool reactivates that same
    /// object.
    /// </summary>
    void ResetTutorialST()
    {
        
        if (currentTutorial == null) return;
        if (GetKey(currentTutorial.type) != IngameTutorialState.FINISHED)
        {
            SetKey(currentTutorial.type, IngameTutorialState.NOT_STARTED);
        }
        dogArrow.SetActive(false);
        inventoryArrow.SetActive(false);
        
        if (tutorialArrowForScreen != null)
        {
            tutorialArrowForScreen.gameObject.SetActive(false);
        }
        if (currentArrow != null)
        {
            currentArrow.SetActive(false);
        }
        if (text != null)
        {
            text.StartReverseScale();
        }
        // ResetTutorial is raised before currentTutorial is cleared, carrying the type of the
        // lesson being dropped.
        IngameTutorialEvents.ResetTutorial.Call(currentTutorial.type);
        currentTutorial = null;

    }
    
    /// <summary>
    /// JustShow lessons are handled before the other guards, so they can appear while another
    /// lesson is current, a popup or window is open or the game is paused; only loading, a FINISHED
    /// state or an already visible grandfather screen stops them. Every other lesson must pass each
    /// check below.
    /// </summary>
    void StartTutorialNS(IngameTutorialTypes key,bool ignoreLoading = false)
    {
        if (LoadingScreen.IS_LOADING_NOW && !ignoreLoading) return;
        if ((GetTutorialByKey(key).mode & IngameTutorialModes.JustShow) == IngameTutorialModes.JustShow)
        {
            if (GetKey(key) == IngameTutorialState.FINISHED) return;
            StartAndFinishJustShowTutorial(key);
            return;
        }

        if (Singleton<DonatPopup>.Instance.isActiveAndEnabled) return;

        if (currentTutorial != null) return;

        if (GetKey(key) == IngameTutorialState.FINISHED) return;
        if (PausePanel.Instance.pauseGO.activeSelf) return;

        if (Singleton<DeathContoller>.Instance != null && !Singleton<DeathContoller>.Instance.IsAlive) return;
        if (Singleton<SleepController>.Instance != null && Singleton<SleepController>.Instance.IsSleeping) return;
        if (InterfaceController.instance.IsAnyWindowsOpened()) return;
        if (ComicsController.IsComicsActive()) return;
        // The state is written straight into keys, not through SetKey, so nothing is saved and no
        // check is scheduled; the event reports NOT_STARTED as the old state whatever keys held.
        keys[key] = IngameTutorialState.STARTED;
        IngameTutorialEvents.ChangeStateTutorial.Call(key, IngameTutorialState.NOT_STARTED, keys[key]);
        currentTutorial = tutorials.FirstOrDefault(entry => { return entry.type == key; });
        
        ShowGFScreen(currentTutorial, key == IngameTutorialTypes.FIND_FIRST_ITEM,currentTutorial.characterSprite);
        text.gameObject.SetActive(true);
        localizedText.SetKey(currentTutorial.text, true);
        text.StartScale();
        // With a frame tutorial window active, the label text is made fully transparent, leaving
        // the label active but invisible.
        if (FrameTutorialWindow.Instance != null && FrameTutorialWindow.Instance.gameObject.activeInHierarchy)
        {
            text.text.color = new Color(0,0,0,0);
        }
        // FIND_FIRST_ITEM needs a magnet to aim at: one is attached to the nearest item unless a
        // magnet for this type and STARTED already exists. With no item at all the lesson finishes
        // at once, which also chains to the next one.
        if (key == IngameTutorialTypes.FIND_FIRST_ITEM && IngameTutorialArrowMagnet.GetMagnet(key,IngameTutorialState.STARTED)==null)
        {

            var item = Singleton<ItemsController>.Instance.GetNearestItem();
            if (item == null)
            {
                FinishTutorialST(key);
                return;
            }
            
            var mag = item.gameObject.AddComponent<IngameTutorialArrowMagnet>();
            mag.Register();
            mag.type = key;
            mag.state = IngameTutorialState.STARTED;

        }

        // The mode flags are tested one after another, so an entry with several flags gets each
        // effect.
        if ((GetTutorialByKey(key).mode & IngameTutorialModes.OneAction) == IngameTutorialModes.OneAction)
        {
            SetActiveArrow(key, IngameTutorialState.STARTED, true);
        }
        if (key == IngameTutorialTypes.TNT_EXPLODE || key == IngameTutorialTypes.TNT_EXPLODE_NEW)
        {
            dogArrow.SetActive(true);
        }
        // KennelAction aims at the SECOND_STAGE magnet if the MultipleTrigger has already been
        // shown; the stored state stays STARTED either way.
        if ((GetTutorialByKey(key).mode & IngameTutorialModes.KennelAction) == IngameTutorialModes.KennelAction)
        {
            if (Singleton<MultipleTrigger>.Instance.isShowed)
            {
                SetActiveArrow(key, IngameTutorialState.SECOND_STAGE, true);
            }
            else
            {
                SetActiveArrow(key, IngameTutorialState.STARTED, true);    
            }
        }
        if ((GetTutorialByKey(key).mode & IngameTutorialModes.JustShow) == IngameTutorialModes.JustShow)
        {
            FinishTutorialST(key);
        }
    }
    //вызвать эту функцию, если нужно обозначить прогресс для этапа колища в обучении
    public static void OnKennel()
    {
        // Acts only for a kennel lesson whose state is STARTED; the state change itself waits in
        // KennelWaitEnumerator for the kennel animations, and each qualifying call starts another
        // coroutine.
        if (Singleton<IngameTutorial>.Instance == null) return;
        if (Singleton<IngameTutorial>.Instance.currentTutorial != null && Singleton<IngameTutorial>.Instance.currentTutorial.isKennelTutorial && GetKey(Singleton<IngameTutorial>.Instance.currentTutorial.type) == IngameTutorialState.STARTED)
        {
            Singleton<IngameTutorial>.Instance.StartCoroutine(Singleton<IngameTutorial>.Instance.KennelWaitEnumerator());
        }
    }

    /// <summary>
    /// Skips three frames before polling, then waits while animators 3, 0 or 1 are playing. A
    /// lesson still current becomes SECOND_STAGE: the arrow moves from the STARTED magnet to the
    /// SECOND_STAGE magnet, and the on-screen arrow that SetActiveArrow just showed is hidden
    /// again.
    /// </summary>
    IEnumerator<object> KennelWaitEnumerator()
    {
        yield return null;
        yield return null;
        yield return null;
        
        while (Singleton<MultipleTrigger>.Instance.Animators[3].animation.isPlaying
               || Singleton<MultipleTrigger>.Instance.Animators[0].animation.isPlaying
               || Singleton<MultipleTrigger>.Instance.Animators[1].animation.isPlaying)
        {
            yield return null;
        }
        // The lesson may have been reset or finished while the kennel animated.
        if (Singleton<IngameTutorial>.Instance.currentTutorial == null) yield break;

        SetKey(Singleton<IngameTutorial>.Instance.currentTutorial.type, IngameTutorialState.SECOND_STAGE);

        Singleton<IngameTutorial>.Instance.SetActiveArrow(Singleton<IngameTutorial>.Instance.currentTutorial.type, IngameTutorialState.STARTED, false);
        Singleton<IngameTutorial>.Instance.SetActiveArrow(Singleton<IngameTutorial>.Instance.currentTutorial.type, IngameTutorialState.SECOND_STAGE, true);
        Singleton<IngameTutorial>.Instance.tutorialArrowForScreen.Hide();

    }
    
    //вызвать эту функцию, если нужно скрыть этап колища в обучении
    public static void OffKennel()
    {
        //если был текущий этап, начать с начала колища, либо убрать текущий progress
        
        if (Singleton<IngameTutorial>.Instance == null) return;
        // Cancels a pending KennelWaitEnumerator, and any other coroutine on this component, so a
        // late one cannot move the lesson forward afterwards.
        Singleton<IngameTutorial>.Instance.StopAllCoroutines();
        // Only a lesson that already reached SECOND_STAGE is rolled back: state STARTED, arrow
        // back to the STARTED magnet, which shows the on-screen arrow again. If the coroutine had
        // not finished, the state is still STARTED and nothing changes.
        if (Singleton<IngameTutorial>.Instance.currentTutorial != null && 
            Singleton<IngameTutorial>.Instance.currentTutorial.isKennelTutorial && 
            GetKey(Singleton<IngameTutorial>.Instance.currentTutorial.type) == IngameTutorialState.SECOND_STAGE)
        {
            SetKey(Singleton<IngameTutorial>.Instance.currentTutorial.type, IngameTutorialState.STARTED);
            Singleton<IngameTutorial>.Instance.SetActiveArrow(Singleton<IngameTutorial>.Instance.currentTutorial.type, IngameTutorialState.SECOND_STAGE, false);
            Singleton<IngameTutorial>.Instance.SetActiveArrow(Singleton<IngameTutorial>.Instance.currentTutorial.type, IngameTutorialState.STARTED, true);
        }
        
    }

    /// <summary>
    /// Prefers the first pooled arrow; with an empty pool it keeps a currentArrow that is still
    /// set, and instantiates arrowPrefab only when there is none.
    /// </summary>
    void EnableArrow()
    {
        if (disabledArrows.Any())
        {
            currentArrow = disabledArrows.FirstOrDefault();
            disabledArrows.Remove(currentArrow);
        }
        if (currentArrow == null)
        {
            currentArrow = Instantiate(arrowPrefab);
        }
        
        currentArrow.SetActive(true);
    }
    /// <summary>
    /// Pool of deactivated arrows, kept as children of this object for reuse.
    /// </summary>
    List<GameObject> disabledArrows = new List<GameObject>();
    /// <summary>
    /// Showing needs a magnet registered for this type and state, since its transform is read
    /// without a null check. The arrow goes to the magnet's position shifted only by its x offset,
    /// with no rotation and unit scale, and the on-screen arrow follows it. Hiding pools the arrow
    /// and does nothing if none is shown.
    /// </summary>
    void SetActiveArrow(IngameTutorialTypes type, IngameTutorialState state, bool value)
    {
        if (value)
        {
            EnableArrow();
            var mag = IngameTutorialArrowMagnet.GetMagnet(type, state);
            currentArrow.transform.SetParent(transform);
            currentArrow.transform.localScale = Vector3.one;
            currentArrow.transform.position = mag.transform.position + new Vector3(mag.offset.x, 0, 0);
            currentArrow.transform.rotation = Quaternion.Euler(0,0,0);
            tutorialArrowForScreen.Show(currentArrow.transform);

        }
        else
        {
            if (currentArrow == null) return;
            currentArrow.transform.SetParent(transform);
            currentArrow.SetActive(false);
            disabledArrows.Add(currentArrow);
            currentArrow = null;
            tutorialArrowForScreen.Hide();
            
        }
    }

    /// <summary>
    /// The grandfather screen gets the entry's text key here, not finishText.
    /// </summary>
    void ShowGFScreen(IngameTutorailEntry entry,bool withoutChangeInterface, Sprite sprite = null)
    {
        Singleton<IngameTutorialGrandfatherScreen>.Instance.Show(entry.text, withoutChangeInterface, sprite);
              
    }

    /// <summary>
    /// On a failed stone dig, STONE_TNT is tried first; if it becomes current, the TNT_EXPLODE_NEW
    /// attempt right after is refused, so that lesson can follow only once STONE_TNT is over and
    /// TNT is in the inventory.
    /// </summary>
    [ExEvent.ExEventHandler(typeof(DogEvents.OnFailDigStone))]
    public void OnFailDigStone(DogEvents.OnFailDigStone e)
    {
        
        StartTutorialNS(IngameTutorialTypes.STONE_TNT);
        StartTntExplodeNewTutorial();
    }

    [ExEvent.ExEventHandler(typeof(IngameTutorialEvents.OnCloseGFScreen))]
    public void OnFinishCloseScreen(IngameTutorialEvents.OnCloseGFScreen e)
    {
        // Must run before the FinishTutorial call. When STONE_TNT's intro screen closes, its state
        // is STARTED, so this does nothing and the call finishes it. When the finish screen
        // closes, it is FINISHED and still current, so the TNT is granted, the lesson cleared and
        // the call finds nothing. Reversed, the TNT would come on the first close.
        FinishCurrentTutorialDelayed();
        // STONE_TNT's own screen, closed, ends it: its finish screen shows, whose close gives the TNT above.
        IngameTutorialEvents.FinishTutorial.Call(IngameTutorialTypes.STONE_TNT);
    }

    /// <summary>
    /// Grants one TNT at the dog through the roll path and shows it on the award screen; no next
    /// lesson is looked up here.
    /// </summary>
    void FinishCurrentTutorialDelayed()
    {
            if (currentTutorial != null && currentTutorial.type == IngameTutorialTypes.STONE_TNT && GetKey(IngameTutorialTypes.STONE_TNT) == IngameTutorialState.FINISHED)
            {

                tnt.OnGetByRoll(1, false, DogBehaviour.instance.transform.position);
                awardScreen.Show(tnt.IconForPanel);
                text.StartReverseScale();
                currentTutorial = null;

            }
    }

    /// <summary>
    /// The event finishes the current lesson only when its type matches.
    /// </summary>
    [ExEvent.ExEventHandler(typeof(IngameTutorialEvents.FinishTutorial))]
    public void FinishTutorial(IngameTutorialEvents.FinishTutorial e)
    {
        
        if (currentTutorial == null) return;
        if (currentTutorial != null && currentTutorial.type == e.tutorial)
        {
            FinishTutorialST(e.tutorial);
        }
    }

    /// <summary>
    /// Returns false, changing nothing, unless key is the current lesson. Arrows placed by
    /// OneAction and KennelAction are removed and the FinishAction screen shown before the state is
    /// saved.
    /// </summary>
    bool FinishTutorialST(IngameTutorialTypes key)
    {
        if (currentTutorial == null) return false;
        if (currentTutorial.type != key) return false;
        if ((GetTutorialByKey(key).mode & IngameTutorialModes.OneAction) == IngameTutorialModes.OneAction)
        {
            SetActiveArrow(key, IngameTutorialState.STARTED, false);
        }
        if ((GetTutorialByKey(key).mode & IngameTutorialModes.KennelAction) == IngameTutorialModes.KennelAction)
        {
            SetActiveArrow(key, IngameTutorialState.SECOND_STAGE, false);
        }
        if ((GetTutorialByKey(key).mode & IngameTutorialModes.FinishAction) == IngameTutorialModes.FinishAction)
        {
            Singleton<IngameTutorialGrandfatherScreen>.Instance.Show(
                GetTutorialByKey(key).finishText,false,
                currentTutorial.FinishCharacterSprite ?? currentTutorial.characterSprite);
            
        }
        // STONE_TNT stays current so FinishCurrentTutorialDelayed can grant its TNT when the
        // finish screen closes. Because current is cleared before SetKey for other types, SetKey
        // also schedules CheckOtherTutorials; for STONE_TNT neither that nor the direct check
        // below happens.
        if (GetTutorialByKey(key).type != IngameTutorialTypes.STONE_TNT)
        {
            currentTutorial = null;
        }

        SetKey(key,IngameTutorialState.FINISHED);
        text.StartReverseScale();
        dogArrow.SetActive(false);
        inventoryArrow.SetActive(false);
        if (GetTutorialByKey(key).type != IngameTutorialTypes.STONE_TNT)
        {
            CheckOtherTutorials();
        }

        return true;
    }
    void FinishTutorialDelayed()
    {
        if (currentTutorial == null) return;
        currentTutorial = null;
    }
    /// <summary>
    /// Null when no entry has this type.
    /// </summary>
    IngameTutorailEntry GetTutorialByKey(IngameTutorialTypes type)
    {
        return tutorials.FirstOrDefault(entry => { return entry.type == type; });
    }

    /// <summary>
    /// At game version 2256 or above this only sets the block. Otherwise, after the window, alert,
    /// loading, forced-death and active-lesson checks, TNT_EXPLODE is tried, then the other lessons
    /// in fixed priority, each only when NOT_STARTED and its game condition holds; a JustShow
    /// lesson does not set currentTutorial, so the search goes on after it.
    /// </summary>
    public void CheckOtherTutorials()
    {
        if (Singleton<DBController>.Instance.GetGameVersion() >= 2256)
        {
            TutorialBlocked = true;
            return;
        }
        if (InterfaceController.instance.IsAnyWindowsOpened()) return;
        if (UniversalAlertWindow.instance.gameObject.activeInHierarchy) return;
        if (LoadingScreen.IS_LOADING_NOW) return; // loading levels
        if (PlayerController.IsForceDie) return;
        if (currentTutorial != null) return;

        Singleton<IngameTutorial>.Instance.StartTutorialNS(IngameTutorialTypes.TNT_EXPLODE,true);
        
        // Examples of the conditions: FOOD is tried when the food value is 0 or below, FEAR when
        // digging is impossible and the scare upgrade is at level 0, PORTAL when parts are in the
        // bag but none are set.
        if (GetKey(IngameTutorialTypes.FIND_FIRST_ITEM) == IngameTutorialState.NOT_STARTED) StartTutorial(IngameTutorialTypes.FIND_FIRST_ITEM);
        if (currentTutorial != null) return;
        if (GetKey(IngameTutorialTypes.SELL_FIRST_ITEM) == IngameTutorialState.NOT_STARTED && Singleton<BagController>.Instance.HaveItems()) StartTutorial(IngameTutorialTypes.SELL_FIRST_ITEM);
        if (currentTutorial != null) return;
        if (GetKey(IngameTutorialTypes.FOOD) == IngameTutorialState.NOT_STARTED && Singleton<FoodController>.Instance.Value <= 0) StartTutorial(IngameTutorialTypes.FOOD);
        if (currentTutorial != null) return;
        if (GetKey(IngameTutorialTypes.FAIL_PICK_ITEM) == IngameTutorialState.NOT_STARTED && !Singleton<InventoryItemsController>.Instance.IsHaveEmptySlotInInventory()) StartTutorial(IngameTutorialTypes.FAIL_PICK_ITEM);
        if (currentTutorial != null) return;
        if (GetKey(IngameTutorialTypes.FEAR) == IngameTutorialState.NOT_STARTED && !Singleton<ScareController>.Instance.CanDig() && Singleton<ScareController>.Instance.Upgrader.GetUpgradeLevel() == 0) StartTutorial(IngameTutorialTypes.FEAR);
        if (currentTutorial != null) return;
        if (GetKey(IngameTutorialTypes.GRANDMA) == IngameTutorialState.NOT_STARTED && AchievementsController.instance.HaveCompletedAchievements()) StartTutorial(IngameTutorialTypes.GRANDMA);
        if (currentTutorial != null) return;

        if (GetKey(IngameTutorialTypes.FIRST_ROLL_BALL) == IngameTutorialState.NOT_STARTED && RollController.instance.GetBallsCount() > 0)
            StartTutorial(IngameTutorialTypes.FIRST_ROLL_BALL);
        if (currentTutorial != null) return;
        if (GetKey(IngameTutorialTypes.PORTAL) == IngameTutorialState.NOT_STARTED && Singleton<PortalController>.Instance.IsHavePartsInBag() && !Singleton<PortalController>.Instance.HaveSettedParts())
            StartTutorial(IngameTutorialTypes.PORTAL);

    }

    /// <summary>
    /// States by type; an absent type means NOT_STARTED. Start fills it from the saved FINISHED
    /// flags.
    /// </summary>
    Dictionary<IngameTutorialTypes, IngameTutorialState> keys = new Dictionary<IngameTutorialTypes, IngameTutorialState>();

    /// <summary>
    /// Tutorial Type
    /// </summary>
    public enum IngameTutorialTypes
    {
        /// <summary>
        /// Member names are the PlayerPrefs keys via ToString, so renaming a member loses its saved
        /// FINISHED flag, while reordering members keeps it.
        /// </summary>
        FIND_FIRST_ITEM
        , SELL_FIRST_ITEM
        , FOOD
        , STONE_TNT
        , FEAR
        , FAIL_PICK_ITEM
        , FIRST_ENEMY
        , FIRST_DEATH
        , FIRST_ROLL_BALL
        , ENERGY
        , FIRST_DAMAGE_FROM_FALL
        , GRANDMA
        , PORTAL

        , TNT_EXPLODE
        , TNT_EXPLODE_NEW
    }
    /// <summary>
    /// With the TutorialCompleted pref present, every type is set FINISHED with save off, so no
    /// per-key flush or check is scheduled, then a single Save runs and the inventory hook is
    /// skipped. Otherwise each saved flag becomes FINISHED in keys.
    /// </summary>
    private void Start()
    {
        
        if (PlayerPrefs.HasKey("TutorialCompleted"))
        {
            foreach (var key in Enum.GetValues(typeof(IngameTutorialTypes)).Cast<IngameTutorialTypes>()) SetKey(key, IngameTutorialState.FINISHED,false);
            PlayerPrefs.Save();
            
            return;
        }
        
        foreach (var key in Enum.GetValues(typeof (IngameTutorialTypes)).Cast<IngameTutorialTypes>())
        {
            if (PlayerPrefs.HasKey(key.ToString()))
            {
                keys.Add(key, IngameTutorialState.FINISHED);

            }
        }
        // The inventory hook is needed only while FAIL_PICK_ITEM can still run; OnDestroy removes
        // it.
        if (GetKey(IngameTutorialTypes.FAIL_PICK_ITEM) != IngameTutorialState.FINISHED)
        {
            Singleton<InventoryItemsController>.Instance.OnInventoryItemsChange += InstanceOnOnInventoryItemsChange;
        }
        
    }

    /// <summary>
    /// Runs on every inventory change and calls OnNoSpaceInBag only when no slot is empty.
    /// </summary>
    private void InstanceOnOnInventoryItemsChange(int i, ItemData itemData)
    {
        if (!Singleton<InventoryItemsController>.Instance.IsHaveEmptySlotInInventory())
        {
            OnNoSpaceInBag();
        }
    }

    /// <summary>
    /// Goes through StartTutorialNS with the loading check in force.
    /// </summary>
    public void StartTutorial(IngameTutorialTypes key)
    {
        StartTutorialNS(key);
        
    }

    #region EventsMethods
    //вызов эвентов
    public static void OnFearStart()
    {
        // FEAR starts only while the scare upgrade is still at level 0.
        if (Singleton<ScareController>.Instance.Upgrader.GetUpgradeLevel() == 0) Singleton<IngameTutorial>.Instance.StartTutorialNS(IngameTutorialTypes.FEAR);
    }

    public static void OnEnergyStart()
    {
        // This pause check also covers a JustShow entry, which StartTutorialNS lets through while
        // paused.
        if (PausePanel.Instance.pauseGO.activeSelf) return;
        Singleton<IngameTutorial>.Instance.StartTutorialNS(IngameTutorialTypes.ENERGY);
    }

    public static void OnGetBall()
    {
        Singleton<IngameTutorial>.Instance.StartTutorialNS(IngameTutorialTypes.FIRST_ROLL_BALL);
    }

    [ExEvent.ExEventHandler(typeof(DogEvents.OnDeath))]
    public void OnDogDeath(DogEvents.OnDeath e)
    {
        // Death also triggers ResetTutorialST through DeathContoller.onDeath. If DeathContoller
        // already reports the dog not alive, only a JustShow FIRST_DEATH entry gets past
        // StartTutorialNS.
        StartTutorialNS(IngameTutorialTypes.FIRST_DEATH);
    }

    public static void OnFirstEnemy()
    {
        Singleton<IngameTutorial>.Instance.StartTutorialNS(IngameTutorialTypes.FIRST_ENEMY);
    }

    public static void OnFoodStart()
    {
        Singleton<IngameTutorial>.Instance.StartTutorialNS(IngameTutorialTypes.FOOD);
    }

    public static void OnNoSpaceInBag()
    {
    }
    public static void OnAchievementComplete()
    {
        Singleton<IngameTutorial>.Instance.StartTutorialNS(IngameTutorialTypes.GRANDMA);
    }


    public static void FinishFear()
    {
        Singleton<IngameTutorial>.Instance.FinishTutorialST(IngameTutorialTypes.FEAR);
    }
    public static void FinishFindItemAfterPIckup()
    {
        // Waits while the dog is digging; the extra CheckOtherTutorials returns early if
        // FinishTutorialST already started a lesson.
        if (Singleton<IngameTutorial>.Instance.currentTutorial == null) return;
        if (Singleton<IngameTutorial>.Instance.currentTutorial.type != IngameTutorialTypes.FIND_FIRST_ITEM) return;
        if (DogBehaviour.instance.state == MovementState.Dig) return;
        Singleton<IngameTutorial>.Instance.FinishTutorialST(IngameTutorialTypes.FIND_FIRST_ITEM);
        Singleton<IngameTutorial>.Instance.CheckOtherTutorials();
    }

    /// <summary>
    /// Returns true only when the current FIND_FIRST_ITEM lesson was finished, which needs items in
    /// the bag.
    /// </summary>
    public static bool FinishFindItem()
    {
        if (Singleton<IngameTutorial>.Instance.currentTutorial == null) return false;
        if (Singleton<IngameTutorial>.Instance.currentTutorial.type != IngameTutorialTypes.FIND_FIRST_ITEM) return false;
        if (Singleton<BagController>.Instance.HaveItems())
        {
            var finished = Singleton<IngameTutorial>.Instance.FinishTutorialST(IngameTutorialTypes.FIND_FIRST_ITEM);
            Singleton<IngameTutorial>.Instance.CheckOtherTutorials();
            return finished;
        }
        return false;
    }

    public static void TryStartNewTutorial()
    {
        // Null-safe entry point for callers that may run without a tutorial object.
        if (Singleton<IngameTutorial>.Instance  != null)
        {
            Singleton<IngameTutorial>.Instance.CheckOtherTutorials();
        }
    }

    public bool IsTutorialActive()
    {
        if (currentTutorial != null) return true;

        return false;
    }

    public void FinishFoodTutorial()
    {
        if (Singleton<IngameTutorial>.Instance.currentTutorial == null) return;
        if (Singleton<IngameTutorial>.Instance.currentTutorial.type != IngameTutorialTypes.FOOD) return;
        Singleton<IngameTutorial>.Instance.FinishTutorialST(IngameTutorialTypes.FOOD);
        Singleton<IngameTutorial>.Instance.CheckOtherTutorials();
    }

    public static void StartPortalTutorial()
    {
        // Uses the same PORTAL condition as CheckOtherTutorials, but runs whenever it is called,
        // without the window, loading or active-lesson checks there.
        if (Singleton<IngameTutorial>.Instance == null) return;
        if (GetKey(IngameTutorialTypes.PORTAL) == IngameTutorialState.NOT_STARTED && Singleton<PortalController>.Instance.IsHavePartsInBag() && !Singleton<PortalController>.Instance.HaveSettedParts())
            Singleton<IngameTutorial>.Instance.StartTutorial(IngameTutorialTypes.PORTAL);
    }

    public static bool IsMovingBlocked()
    {
        return false;
    }

    #endregion

    #region

    /// <summary>
    /// Проверка центральным триггером вокруг на камни
    /// </summary>
    /// <returns></returns>
    public static bool CheckStoneAround()
    {
        // True only with an instance, no current lesson and TNT_EXPLODE NOT_STARTED. Since
        // TNT_EXPLODE is exempt from GetKey's level checks, this can be true on any main level,
        // unlike CheckStoneNewAround.
        return Singleton<IngameTutorial>.Instance != null && Singleton<IngameTutorial>.Instance.currentTutorial == null 
        && GetKey(IngameTutorialTypes.TNT_EXPLODE) == IngameTutorialState.NOT_STARTED;
    }

   

    public static void StartTntExplodeTutorial()
    {
        Singleton<IngameTutorial>.Instance.StartTutorialNS(IngameTutorialTypes.TNT_EXPLODE);
    }

    /// <summary>
    /// Covers only the old TNT lesson; TntTutorialInProgress covers both.
    /// </summary>
    public bool IsTntTuroailActive()
    {
        return currentTutorial != null && currentTutorial.type == IngameTutorialTypes.TNT_EXPLODE;
    }
    
    
    public static void StartTntExplodeNewTutorial()
    {
        // TNT_EXPLODE_NEW is tried only when the inventory already holds TNT.
        if (Singleton<InventoryItemsController>.Instance.IsHaveTntInInventory())
        {
            Singleton<IngameTutorial>.Instance.StartTutorialNS(IngameTutorialTypes.TNT_EXPLODE_NEW);
        }        
    }
    
    public static bool CheckStoneNewAround()
    {
        // TNT_EXPLODE_NEW reads FINISHED on a non-zero main level, so this is false there.
        return Singleton<IngameTutorial>.Instance != null && Singleton<IngameTutorial>.Instance.currentTutorial == null 
                                                          && GetKey(IngameTutorialTypes.TNT_EXPLODE_NEW) == IngameTutorialState.NOT_STARTED;
    }
    
    public static bool TntTutorialInProgress()
    {
        // Null-safe: false without an instance or a current lesson.
        if (Singleton<IngameTutorial>.Instance == null
            || Singleton<IngameTutorial>.Instance.currentTutorial == null)
        {
            return false;
        }
        
        return Singleton<IngameTutorial>.Instance.currentTutorial.type == IngameTutorialTypes.TNT_EXPLODE
                                                          || Singleton<IngameTutorial>.Instance.currentTutorial.type == IngameTutorialTypes.TNT_EXPLODE_NEW;
    }

    #endregion
}
