/*
 * Tracks which of ten pyramid parts the player has placed on main level 2 and plays their reveal
 * on a set of sprites. OnLoad marks the controller inactive on other levels; otherwise Load reads
 * the saved portal record, hides the ground pieces and replays each saved part instantly. MoveArm
 * records a new part, marks the data for saving and starts a camera zoom whose coroutine animates
 * that part. Save writes the list back when the mark is set, including on app pause. Part ids are
 * stored as number strings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class PyramidController : Singleton<PyramidController>
{
	[SerializeField] private SpriteRenderer[] _crystals;
	[SerializeField] private SpriteRenderer[] _finalCrystals;
    [SerializeField] private Transform _quest1;
    [SerializeField] private Transform _quest2;
    [SerializeField] private Transform _quest31;
    [SerializeField] private Transform _quest32;
    [SerializeField] private SpriteRenderer _quest4;
    [SerializeField] private SpriteRenderer _quest5;
    [SerializeField] private Transform _quest61;
    [SerializeField] private Transform _quest62;
    [SerializeField] private SpriteRenderer _quest6Crystal;
    [SerializeField] private Transform _questF1;
    [SerializeField] private Transform _questF2;

    /// <summary>
    /// Ids 1 to 5 use _crystals and ids 7 to 10 use _finalCrystals; id 6 has only its quest
    /// animation.
    /// </summary>
    private const int NUM_PARTS = 10;
    
    private List<string> collectedParts;

    private bool loaded;

    private DBParametrData paramData;

    private bool save;

    private DBDataPortal data;

    private bool _notActive;


    public PyramidController()
    {
        Singleton<PyramidController>.Instance = this;
    }

    public void MoveArm(int numPart)
    {
        // This only marks the data dirty; nothing is written until Save runs, for instance on
        // pause.
        save = true;

        collectedParts.Add(numPart + "");
        ShowPyramid(numPart);
    }

    private void ShowPyramid(int numPart)
    {
        Debug.Log("ShowPyramid: " + collectedParts.Count);
        // The dog is woken, stopped and shielded from tutorial input, and the touch circle is
        // hidden, so the zoom can play. The completion callback reverses these after the part
        // animation.
        if (Singleton<SleepController>.Instance.IsSleeping)
        {
            Singleton<SleepController>.Instance.WakeUp();
        }

        DogBehaviour.instance.JustStopDog();
        DogBehaviour.instance.SetTutorialIgnore(true);
        TouchBehaviour.Instance.HideCircle();

        // First throws if no place of type PORTAL_CLOUD is registered.
        var portalPos = Singleton<TopObjectRegistrator>.Instance.places.First(p => p.type == TopObjectTypes.PORTAL_CLOUD).transform.position;

        var x = Mathf.Abs((portalPos - DogBehaviour.DOG_POS_IN_CURRENT_FRAME).x) / 2;
        x = 0.75f;
        // The zoom target sits 0.75 units from the portal, on the side facing the dog.
        if (portalPos.x > DogBehaviour.DOG_POS_IN_CURRENT_FRAME.x)
        {
            x = portalPos.x - x;
        }
        else
        {
            x = x + portalPos.x;
        }

        Singleton<LightController>.Instance.VisibleMainShadow(false);

        Singleton<TutorialSceneCameraScaler>.Instance.StartZoom(
            x,
            ShowPartCoroutine(numPart),
            () =>
            {
                DogBehaviour.instance.SetTutorialIgnore(false);
                TouchBehaviour.Instance.ShowCircle();
                Singleton<LightController>.Instance.VisibleMainShadow(true);
            }
        );
    }

    private IEnumerator ShowPartCoroutine(int numPart)
    {
        // Real-time waits keep the sequence timed even if the time scale changes.
        yield return new WaitForSecondsRealtime(0.5f);

        yield return ShowPart(numPart);
        
        yield return new WaitForSecondsRealtime(2f);
    }
    
	[ExEventHandler(typeof(ApplicationEvents.OnLoad))]
	public void OnLoad(ApplicationEvents.OnLoad e)
	{
		if (LevelController.currentMainLevel != 2)
		{
			_notActive = true;
			return;
		}
		_notActive = false;
		Load();
	}

    public void Load()
    {
        if (_notActive)
        {
            return;
        }

        paramData = Singleton<DBController>.Instance.GetParamData(4900, LevelController.currentMainLevel);
        // A stored record is reused; a new parameter object is created only when none exists.
        if (paramData == null)
        {
            paramData = new DBParametrData(4900, LevelController.currentMainLevel);
        }
        else
        {
            data = (DBDataPortal) paramData.ObjectValue;
        }
        
		if (Singleton<LevelPortalBehaviour>.Instance != null)
		{
			// Every ground piece is hidden, whatever has been collected.
			Singleton<LevelPortalBehaviour>.Instance.PartsOnGround.ToList().ForEach(o => o.SetActive(false));
		}
        
        if (data == null)
        {
            data = new DBDataPortal();
            collectedParts = new List<string>();
            paramData.SetObjectContinedObject(data, typeof (DBDataPortal).ToString());
        }
        else
        {
            if (data.COLLECTED_PARTS_PARAM_ID != null)
            {
                collectedParts = data.COLLECTED_PARTS_PARAM_ID.ToList();
            }
            else
            {
                collectedParts = new List<string>();
            }
            foreach (string part in collectedParts)
            {
                // Each saved part replays with isAnimate false, so all durations are zero and it
                // snaps to its final state.
                StartCoroutine(ShowPart(int.Parse(part), false));
            }
        }

        loaded = true;
    }

    public void Save()
    {
        // The dirty flag is cleared first, so a save requested while inactive is discarded.
        if (!save)
        {
            return;
        }
        save = false;

        if (_notActive)
        {
            return;
        }

        if (paramData == null)
        {
            paramData = new DBParametrData(4900, LevelController.currentMainLevel);
        }
        if (paramData.ObjectValue == null)
        {
            collectedParts = new List<string>();
            
			if (Singleton<LevelPortalBehaviour>.Instance != null)
			{
				Singleton<LevelPortalBehaviour>.Instance.PartsOnGround.ToList().ForEach(o => o.SetActive(false));
			}
            paramData.SetObjectContinedObject(data, typeof (DBDataPortal).ToString());
        }
        if (data == null)
        {
            data = new DBDataPortal();
        }
        if (collectedParts == null)
        {
            collectedParts = new List<string>();
        }
        // The list is copied into an array and stored, then the record is handed to DBController.
        data.COLLECTED_PARTS_PARAM_ID = collectedParts.ToArray();
        paramData.SetObjectContinedObject(data, typeof (DBDataPortal).ToString());

        Singleton<DBController>.Instance.AddObject(paramData, false);
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            Save();
    }


    public bool AllPartsCollected()
    {
        // Compares against the current level's part prefab count. The result is false when nothing
        // is collected, even if that count is zero.
        return ((collectedParts.Count == LevelController.currentLevelData.partsPrefabs.Count) && collectedParts.Count > 0);
    }
	
	public bool AllPartsHave()
	{
		// Unlike AllPartsCollected, this checks for all ten parts and ignores the level data.
		return collectedParts.Count == NUM_PARTS;
	}

	public void SetFullPyramid()
	{
		// Adds any missing ids from 1 to 10 without playing any animation.
		for (int i = 1; i <= NUM_PARTS; i++)
		{
			if (!collectedParts.Contains(i.ToString()))
			{
				collectedParts.Add(i.ToString());
			}
		}
		save = true;
	}
	
	public void SetOnePartPyramid()
	{
		// Only the lowest missing id is added, through MoveArm, so its reveal plays.
		for (int i = 1; i <= NUM_PARTS; i++)
		{
			if (!collectedParts.Contains(i.ToString()))
			{
				MoveArm(i);
				break;
			}
		}
		save = true;
	}

    private IEnumerator ShowPart(int partNum, bool isAnimate = true)
    {
        // timeCoeff scales every duration: 1 plays the full animation, and 0 makes tweens and
        // waits finish at once.
        var timeCoeff = isAnimate ? 1 : 0;
        if (partNum <= 5)
        {
            // For example, id 3 enables _crystals[2] and id 8 enables _finalCrystals[1].
            _crystals[partNum - 1].gameObject.SetActive(true);
            if (isAnimate)
            {
                _crystals[partNum - 1].color = new Color(1, 1, 1, 0);
                _crystals[partNum - 1].DOFade(1, 1 * timeCoeff);
                // Scaling to 2 with four yoyo loops pulses the crystal up and back twice, after a
                // 0.5-second delay.
                _crystals[partNum - 1].transform.DOScale(2 * Vector3.one, 0.2f * timeCoeff).SetDelay(0.5f * timeCoeff).SetLoops(4, LoopType.Yoyo);
            }

            yield return new WaitForSecondsRealtime(1.8f * timeCoeff);
        }

        if (partNum >= 7 && partNum <= 10)
        {
            _finalCrystals[partNum - 7].gameObject.SetActive(true);
            if (isAnimate)
            {
                _finalCrystals[partNum - 7].color = new Color(1, 1, 1, 0);
                _finalCrystals[partNum - 7].DOFade(1, 1);
                _finalCrystals[partNum - 7].transform.DOScale(2 * Vector3.one, 0.2f * timeCoeff).SetDelay(0.5f * timeCoeff).SetLoops(4, LoopType.Yoyo);
            }

            yield return new WaitForSecondsRealtime(1.8f * timeCoeff);
        }

        switch (partNum)
        {
            case 1: _quest1.DOLocalMove(new Vector3(1.289f, -0.57f, 0f), 4 * timeCoeff); yield return new WaitForSecondsRealtime(4 * timeCoeff); break;
            case 2: _quest2.DOLocalMove(new Vector3(0.303f, -3.832f, 0f), 4 * timeCoeff); yield return new WaitForSecondsRealtime(4 * timeCoeff); break;
            case 3: _quest31.DOLocalMove(new Vector3(0.369f, -2.186f, 0f), 4 * timeCoeff); _quest32.DOLocalMove(new Vector3(-2.483f, -1.97f, 0f), 4 * timeCoeff); yield return new WaitForSecondsRealtime(4 * timeCoeff); break;
            case 4: _quest4.DOFade(0, 2 * timeCoeff); yield return new WaitForSecondsRealtime(2 * timeCoeff); break;
            case 5: _quest5.DOFade(0, 2 * timeCoeff); yield return new WaitForSecondsRealtime(2 * timeCoeff); break;
            // Part 6 fades its crystal over 2 seconds while both pieces wait 2 seconds and then
            // move for 4, so the wait is 6 seconds.
            case 6: _quest61.DOLocalMove(new Vector3(0.07f, -2.7f, 0f), 4 * timeCoeff).SetDelay(2 * timeCoeff); _quest62.DOLocalMove(new Vector3(-2.54f, -2.59f, 0f), 4 * timeCoeff).SetDelay(2 * timeCoeff); _quest6Crystal.DOFade(0, 2 * timeCoeff); yield return new WaitForSecondsRealtime(6 * timeCoeff); break;
            case 10: _questF1.DOLocalMove(new Vector3(0.42f, -1.86f, 0f), 4 * timeCoeff).SetDelay(2 * timeCoeff); _questF2.DOLocalMove(new Vector3(-2.17f, -1.81f, 0f), 4 * timeCoeff).SetDelay(2 * timeCoeff);
                // Part 10 fades all four final crystals, so _finalCrystals must hold at least four
                // entries.
                _finalCrystals[0].DOFade(0, 2*timeCoeff);
                _finalCrystals[1].DOFade(0, 2*timeCoeff);
                _finalCrystals[2].DOFade(0, 2*timeCoeff);
                _finalCrystals[3].DOFade(0, 2*timeCoeff);
                yield return new WaitForSecondsRealtime(6 * timeCoeff);
                break;
        }
    }
}
