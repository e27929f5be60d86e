/*
 * Runs the tutorial's portal map window in two stages: a first screen with a stage icon and a
 * fading background, then a second showing the portal's parts around a circle. Init stores the
 * type and callback, and ContinueShow opens the light controller's collection window. Its
 * FinishShow callback activates the window and calls Show. Show either opens the first stage or
 * goes straight to Click, which fills the part slots and then spins the circle or flies bag parts
 * into place. SecondClick ends the step, runs the callback and calls Hide, which the closing flag
 * guards and the light controller finishes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSceneMapScreen : AbstractWindow<TutorialSceneMapScreen>
{
    public Image bg;
    public Image icon;
    public Animator animator;

    [SerializeField]
    private Sprite[] _modeStageSprite;

    [SerializeField] private GameObject _firstContainer;
    [SerializeField] private GameObject _secondContainer;

    [SerializeField]
    private Transform _circleContainer;

    [SerializeField]
    private GameObject _closeButton;

    [SerializeField]
    private GameObject _secondClickButton;

    [SerializeField]
    private Image[] _partsPortal;

    [SerializeField]
    private CanvasScaler _scaler;

    private TutorialSceneTypes _tutorialSceneType;
    /// <summary>
    /// Run by SecondClick before the window hides; Init and Show both overwrite it.
    /// </summary>
    private System.Action _showCallback;

    /// <summary>
    /// Parts the portal controller reports as in the bag; StartSetPartsAnimation empties this list
    /// one part at a time.
    /// </summary>
    private System.Collections.Generic.List<string> _partsInBag;
    /// <summary>
    /// Objects spawned by the part animation, destroyed at the start of the next run.
    /// </summary>
    private System.Collections.Generic.List<GameObject> _listPartsForDestroy = new System.Collections.Generic.List<GameObject>();

    private bool waitClose = true;
    private TutorialSceneTypes _type;
    /// <summary>
    /// While true, Hide returns at once. Show sets it in the first-stage path, Hide sets it itself,
    /// and ChangeClosing and OnDisable clear it.
    /// </summary>
    private bool _closing;

    public TutorialSceneMapScreen()
    {
        // Registers this object as the singleton instance when it is constructed.
        Singleton<TutorialSceneMapScreen>.Instance = this;
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // The endless spin ends with the window, however it closed; Click starts it again.
        _circleContainer.DOKill();
        closing = false;
    }

    public void Init(TutorialSceneTypes type, System.Action callback = null)
    {
        _type = type;
        _showCallback = callback;
    }

    protected override void ContinueShow()
    {
        Singleton<LightController>.Instance.ShowCollectionWindow(FinishShow);
    }

    public void Show(TutorialSceneTypes type, System.Action callback = null)
    {
        this.gameObject.SetActive(true);
        _tutorialSceneType = type;
        _showCallback = callback;

        if (_tutorialSceneType == TutorialSceneTypes.ONLY_SHOW_PORTAL ||
             _tutorialSceneType == TutorialSceneTypes.SEE_PORTAL_PARTS)
        {
            _closeButton.SetActive(true);
            _secondClickButton.SetActive(false);
        }
        else
        {
            _closeButton.SetActive(true);
            _secondClickButton.SetActive(false);
        }

        // These types skip the first stage entirely; GIVE_PART_PORTAL also skips it below, after
        // the award sound.
        if (type == TutorialSceneTypes.ONLY_SHOW_PORTAL ||
            _tutorialSceneType == TutorialSceneTypes.SEE_PORTAL_PARTS)
        {
            Click();
            return;
        }

        SoundsController.instance.PlaySoundUI(AudioTypes.ROULETTE_AWARD);
        if (type == TutorialSceneTypes.GIVE_PART_PORTAL)
        {
            Click();
            return;
        }

        icon.sprite = _modeStageSprite[type == TutorialSceneTypes.SECOND_ITEM_MAN_DIALOG ? 0 : 1];
        // Blocks Hide while the first stage is showing, until ChangeClosing or a disable clears
        // the flag.
        closing = true;
        animator.SetTrigger("open");
        StartCoroutine(ColorEnumerator(true));
        _firstContainer.SetActive(true);
        _secondContainer.SetActive(false);
    }

    public void FinishShow()
    {
        this.gameObject.SetActive(true);
        _scaler.matchWidthOrHeight = 0;
        Show(_type, _showCallback);
    }

    private IEnumerator ColorEnumerator(bool up)
    {
        // Alpha moves one unit per second of scaled time. Fading up from 0, it stops once alpha
        // passes 0.7, after about 0.7 s.
        while (true)
        {
            var color = bg.color;
            if (up)
            {
                if (bg.color.a > 0.7f)
                {
                    break;
                }
                color.a += Time.deltaTime;
            }
            else
            {
                if (bg.color.a <= 0)
                {
                    break;
                }
                color.a -= Time.deltaTime;
            }
            bg.color = color;
            yield return null;
        }
    }

    public void ChangeClosing()
    {
        closing = false;
    }

    bool closing
    {
        get { return _closing; }
        set { _closing = value; }
    }

    public void Open()
    {
        Show();
    }

    public void Close()
    {
        Hide();
        animator.Play("Out");
    }

    public void CloseWindow()
    {
        _circleContainer.DOKill();
    }

    public void Click()
    {
        bg.color = new Color(0, 0, 0, 0.9f);

        // For this type the second stage is never shown; the location window opens instead.
        if (_tutorialSceneType == TutorialSceneTypes.SECOND_ITEM_MAN_DIALOG)
        {
            Singleton<LocationChoiseWindow>.Instance.Show();
            return;
        }

        _firstContainer.SetActive(false);
        _secondContainer.SetActive(true);
        // Resets the circle so the spin and the part positions start from its rest angle.
        _circleContainer.transform.localRotation = Quaternion.identity;
        ShowPartsPortal();
        if (_tutorialSceneType == TutorialSceneTypes.GIVE_PART_PORTAL)
        {
            StartCoroutine(StartSetPartsAnimation());
        }
        else
        {
            // Swings to 180 degrees and back, 10 s each way, forever, until DOKill in SecondClick,
            // CloseWindow or OnDisable.
            _circleContainer.DOLocalRotate(new Vector3(0.0f, 0.0f, 180.0f), 10.0f, RotateMode.FastBeyond360)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutCubic);
        }
    }

    public void SecondClick()
    {
        _circleContainer.DOKill();

        DogBehaviour.instance.SetTutorialIgnore(false);
        TouchBehaviour.Instance.ShowCircle();

        // Notifies the tutorial controller and the caller before the window starts closing.
        TutorialSceneController.NPC_HIDE = true;
        if (Singleton<TutorialSceneController>.Instance != null)
        {
            Singleton<TutorialSceneController>.Instance.OnMapClick();
        }

        if (_showCallback != null)
        {
            _showCallback();
        }

        Hide();
    }

    public override void Hide()
    {
        // Makes Hide run once per close: repeated calls, and calls during the first stage, are
        // ignored.
        if (closing)
        {
            return;
        }

        closing = true;
        if (Singleton<TutorialSceneController>.Instance != null)
        {
            // Every close reports SEE_PORTAL_PARTS to the tutorial controller, whatever type the
            // window was opened with.
            Singleton<TutorialSceneController>.Instance.OnTrigger(
                TutorialSceneTypes.SEE_PORTAL_PARTS);
        }

        SoundsController.instance.PlaySoundUI(AudioTypes.CLICK);
        Singleton<LightController>.Instance.HideCollectionWindow(FinishHide);
    }

    public void FinishHide()
    {
        this.gameObject.SetActive(false);
        _scaler.matchWidthOrHeight = 1;
        // Runs only after the light controller's hide finishes, with the window already inactive.
        OnHide();
    }

    void ShowPartsPortal()
    {
        _partsInBag = Singleton<PortalController>.Instance.GetPartsInBag(
            _tutorialSceneType == TutorialSceneTypes.GIVE_PART_PORTAL);

        // Slot i shows prefab i, so _partsPortal needs at least as many entries as the level has
        // part prefabs.
        for (int i = 0; i < LevelController.currentLevelData.partsPrefabs.Count; i++)
        {
            _partsPortal[i].sprite =
                LevelController.currentLevelData.partsPrefabs[i].GetComponent<ItemBehaviour>().SpriteRenderer.sprite;
            _partsPortal[i].SetNativeSize();
            _partsPortal[i].transform.localScale = Vector3.one * 2;
            string guid = LevelController.currentLevelData.partsPrefabs[i].ItemGUIDString;
            // White marks a part that is collected and no longer in the bag; parts still in the
            // bag, or not collected, are gray.
            if (Singleton<PortalController>.Instance.CheckCollectedPart(guid) && !_partsInBag.Contains(guid))
            {
                _partsPortal[i].color = Color.white;
            }
            else
            {
                _partsPortal[i].color = Color.gray;
            }
        }
    }

    IEnumerator StartSetPartsAnimation()
    {
        while (_listPartsForDestroy.Count > 0)
        {
            Destroy(_listPartsForDestroy[0]);
            _listPartsForDestroy.RemoveAt(0);
        }

        yield return new WaitForSeconds(1);

        Debug.Log(_partsInBag.Count);

        while (_partsInBag.Count > 0)
        {
            var part = _partsInBag[0];
            _partsInBag.RemoveAt(0);
            // Each bag entry must match a prefab's GUID; the index picks both the sprite and the
            // target slot.
            int index =
                LevelController.currentLevelData.partsPrefabs.FindIndex((behaviour =>
                {
                    return behaviour.ItemGUIDString.Equals(part);
                }));
            GameObject go = new GameObject(part,
                new System.Type[] { typeof(RectTransform), typeof(Image) });
            go.transform.SetParent(_circleContainer.transform);
            _listPartsForDestroy.Add(go);

            go.GetComponent<Image>().sprite = LevelController.currentLevelData.partsPrefabs[index].SpriteRenderer.sprite;
            go.GetComponent<Image>().SetNativeSize();
            go.transform.localScale = Vector3.one*2;
            go.transform.localPosition = Vector3.zero;
            // Ten 0.1 s yoyo loops make the part shake in place for about the one second waited
            // below.
            go.transform.DOLocalMove(new Vector3(0, 3, 0), 0.1f, false).SetEase(Ease.Linear).SetLoops(10, LoopType.Yoyo);
            go.transform.DOLocalRotate(new Vector3(0, 0, 5), 0.1f, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(10, LoopType.Yoyo);
            
            yield return new WaitForSeconds(1);
            
            // The part then flies to its slot over 0.5 s. With the final wait, each part takes
            // about 2 s, so three parts take about 7 s including the opening one-second wait.
            go.transform.DOLocalMove(_partsPortal[index].transform.localPosition, 0.5f, false);
            go.transform.DOLocalRotateQuaternion(_partsPortal[index].transform.rotation, 0.5f);

            yield return new WaitForSeconds(1);
        }

        StartCoroutine(AutoCloseWindow());
    }

    private const float AUTO_CLOSE_SECOND_WINDOW_DELAY = 2f;
    IEnumerator AutoCloseWindow()
    {
        // Uses a realtime wait, so SecondClick closes the window 2 s later even if the game's time
        // scale is paused or slowed.
        yield return new WaitForSecondsRealtime(AUTO_CLOSE_SECOND_WINDOW_DELAY);
        SecondClick();
    }
}
