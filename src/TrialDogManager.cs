/*
 * Offers a trial of one locked dog on some launches and keeps each dog's trial times in
 * PlayerPrefs as JSON. The singleton survives scene loads. It runs Init once both the database and
 * the dog list are ready, whether their init events arrive later or Start finds both done. Init
 * records an entry for each locked dog, picks at most one for this session, then points the dog
 * chooser at a trial dog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiriZa.SDK.ExEvent;
using MiriZa.Utils;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Advertisements;


/// <summary>
/// JsonUtility writes only the public long fields, not the private DateTime copies. Each setter
/// therefore updates both forms, and UpdateDateTime must run after FromJson to rebuild the
/// DateTimes.
/// </summary>
[Serializable]
public class TrialDogInfo
{
	public long NextTimeAvailableLong = 0;
	public long EndTimeTrialLong = 0;
	public long LastTimeForChoiseLong = 0;

	private DateTime _nextTimeAvailable = DateTime.MinValue;
	private DateTime _endTimeTrial = DateTime.MinValue;
	private DateTime _lastTimeForChiose = DateTime.MinValue;

	public TrialDogInfo SetNextTimeAvailable(DateTime nextTimeAvailable)
	{
		_nextTimeAvailable = nextTimeAvailable;
		NextTimeAvailableLong = _nextTimeAvailable.ToBinary();
		return this;
	}

	public TrialDogInfo SetEndTimeTrial(DateTime endTimeTrial)
	{
		_endTimeTrial = endTimeTrial;
		EndTimeTrialLong = _endTimeTrial.ToBinary();
		return this;
	}

	public TrialDogInfo SetLastTimeForChoise(DateTime lastTimeForChoise)
	{
		_lastTimeForChiose = lastTimeForChoise;
		LastTimeForChoiseLong = _lastTimeForChiose.ToBinary();
		return this;
	}

	public DateTime GetNextTimeAvailable()
	{
		return _nextTimeAvailable;
	}

	public DateTime GetLastTimeForChoise()
	{
		return _lastTimeForChiose;
	}

	public DateTime GetEndTimeTrial()
	{
		return _endTimeTrial;
	}

	public void UpdateDateTime()
	{
		_nextTimeAvailable = DateTime.FromBinary(NextTimeAvailableLong);
		_lastTimeForChiose = DateTime.FromBinary(LastTimeForChoiseLong);
		_endTimeTrial = DateTime.FromBinary(EndTimeTrialLong);
	}
}

public class TrialDogManager : EventBehaviour
{
	public static TrialDogManager Instance { get; set; }

	private const string PLAYERPREFS_PREFIX = "TrialDogManager_";
	private const int SAVE_DELAY = 60;
	private const int TRIAL_DELAY = 0;
	private const int TRIAL_TIME = 0;
	private const int BETWEEN_COUNT_LAUNCH_GAME = 4;

	private bool _isInit;
	private bool _dbInit;
	private bool _dogsInit;

	private Dictionary<string, TrialDogInfo> _dogInfo;
	private List<string> _dogNameTrialAvailable;

	protected override void Awake()
	{
		base.Awake();

		Instance = this;

		DontDestroyOnLoad(this);
	}

	private void Start()
	{

		// Covers the case where both init events fired before this object existed; when they came
		// after its Awake, Init has run already and must not offer a second dog.
		if (!_isInit && DBController.Instance != null && DBController.Instance.IsInit())
		{
			_dbInit = true;
			if (DogsController.IsInit())
			{
				_dogsInit = true;
				Init();
			}
		}
	}

	[ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
	public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
	{
		_dbInit = true;
		Init();
	}

	[ExEventHandler(typeof(ApplicationEvents.OnFinishInitDogs))]
	public void OnFinishInitDogs(ApplicationEvents.OnFinishInitDogs e)
	{
		_dogsInit = true;
		Init();
	}


	private void Init()
	{
		// Returns until both flags are set, so whichever init event arrives second does the work.
		if (!_dbInit || !_dogsInit) return;

		_dogInfo = new Dictionary<string, TrialDogInfo>();
		_dogNameTrialAvailable = new List<string>();

		// Below this version both collections stay empty and _isInit stays false, so every trial
		// query returns false.
		if (DBController.Instance.GetGameVersion() < 2284) return;

		List<DogAnimation> dogs = DogsController.GetDogs();

		foreach (DogAnimation dog in dogs)
		{
			var trialDogInfo = new TrialDogInfo();

			// Only dogs not available for use get an entry, so unlocked dogs never count as trial
			// dogs.
			if (!dog.IsAvailableForUse())
			{
				if (PlayerPrefs.HasKey(PLAYERPREFS_PREFIX + dog.DogName))
				{
					try
					{
						trialDogInfo = JsonUtility.FromJson<TrialDogInfo>(PlayerPrefs.GetString(PLAYERPREFS_PREFIX + dog.DogName));
						trialDogInfo.UpdateDateTime();
					}
					catch(Exception e)
					{
						Debug.LogException(e);
					}

				}

				_dogInfo.Add(dog.DogName, trialDogInfo);
			}
		}


		// Only on every fourth launch: a counter of 8 gives 8 % 4 = 0 and picks a dog, while 9
		// picks none, so no dog is trial-available this session.
		if (DBController.GetLaunchCounter()%BETWEEN_COUNT_LAUNCH_GAME == 0 && _dogInfo.Count > 0)
		{
			string shortTrialDogInfoName = String.Empty;

			foreach (var dogInfos in _dogInfo)
			{
				if (shortTrialDogInfoName == String.Empty)
				{
					shortTrialDogInfoName = dogInfos.Key;
				}
				else if(dogInfos.Value.GetLastTimeForChoise() < _dogInfo[shortTrialDogInfoName].GetLastTimeForChoise())
				{
					shortTrialDogInfoName = dogInfos.Key;
				}
			}

			_dogNameTrialAvailable.Add(shortTrialDogInfoName);

			_dogInfo[shortTrialDogInfoName].SetLastTimeForChoise(UnbiasedTime.UtcNow());
			PlayerPrefs.SetString(PLAYERPREFS_PREFIX + shortTrialDogInfoName, JsonUtility.ToJson(_dogInfo[shortTrialDogInfoName]));
			PlayerPrefs.Save();
		}

		_isInit = true;

		SetDogChoiserToTrialDog();

		StartCoroutine(Timer());
	}

	private IEnumerator Timer()
	{
		WaitTimerYieldInstruction waiter = new WaitTimerYieldInstruction(SAVE_DELAY);
		while (_isInit)
		{
			waiter.Reset(0);
			yield return waiter;
		}
	}

	public bool IsTrialAvailable(string dogName)
	{
		if (!_dogNameTrialAvailable.Contains(dogName)) return false;

		if (!_dogInfo.ContainsKey(dogName)) return false;

		// Needs both selection this session and a NextTimeAvailable already in the past; a fresh
		// entry's MinValue passes at once.
		return _dogInfo[dogName].GetNextTimeAvailable() < UnbiasedTime.UtcNow();
	}

	public bool IsTrialStarted(string dogName)
	{
		if (!_dogInfo.ContainsKey(dogName)) return false;

		return _dogInfo[dogName].GetEndTimeTrial() > UnbiasedTime.UtcNow();
	}

	public bool StartTrial(string dogName)
	{
		if (!IsTrialAvailable(dogName)) return false;

		_dogInfo[dogName].SetNextTimeAvailable(UnbiasedTime.UtcNow().AddMinutes(TRIAL_DELAY));
		_dogInfo[dogName].SetEndTimeTrial(UnbiasedTime.UtcNow().AddMinutes(TRIAL_TIME));
		PlayerPrefs.SetString(PLAYERPREFS_PREFIX + dogName, JsonUtility.ToJson(_dogInfo[dogName]));
		PlayerPrefs.Save();

		return true;
	}

	private void SetDogChoiserToTrialDog()
	{
		// Starting after the current dog, it checks up to one full count of dogs and selects the
		// first locked dog whose trial is available or running. If none qualifies, the chooser is
		// left unchanged.
		DogAnimation firstDog = DogsController.GetDog();
		DogAnimation dog = DogsController.GetNextDog(false, firstDog);
		for (int i = 0, len = DogsController.GetDogs().Count; i < len; i++)
		{
			if (IsTrialAvailable(dog.DogName) || IsTrialStarted(dog.DogName))
			{
				if (!dog.IsAvailableForUse())
				{
					Singleton<DogsChoiser>.Instance.SetCurrentDog(dog);
					break;
				}
			}

			dog = DogsController.GetNextDog(false, dog);
		}
	}
}
