/*
 * Runs a countdown trial of the full game that survives scene loads, keeps the remaining seconds
 * in PlayerPrefs and shows the trial or buy window. Init proceeds only when the database is ready,
 * block_init holds 1, the game version is high enough and the full game is not owned. It then
 * loads any saved time and restarts Timer, which counts down while _isTimerStarted is set.
 * FinishBuyFullGame records ownership in the database, which stops later Init and window calls.
 */
using System;
using System.Collections;
using MiriZa.SDK.ExEvent;
using MiriZa.Utils;
using SmartLocalization;
using UnityEngine;


public class TrialGameManager : EventBehaviour
{
	public static TrialGameManager Instance { get; set; }

	private const int BLOCKED_COUNT_PARTS = 4;
	private const int VIDEO_ADD_TIME = 600;
	private const string PLAYERPREFS_PREFIX = "TrialGameManager_";
	private const int SAVE_DELAY = 10;
	private const int TRIAL_TIME = 1500;
	private const float START_INIT_DELAY = 10f;

	[SerializeField] private FullGameTrialBehaviour _fullGameTrialBehaviour;

	private bool _isInit;
	private bool _isTimerStarted;
	private int _currentTimer;
	private Coroutine _timerCoroutine;
	private bool _dbInit;
	private bool _isTrialStarted;
	private Action _buyCallback;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		DontDestroyOnLoad(this);
	}

	private void Start()
	{
		if (DBController.Instance != null && DBController.Instance.IsInit())
		{
			_dbInit = true;
			Init();
		}
	}

	void OnApplicationPause(bool status)
	{
		if (status)
		{
			SaveTime();
		}
	}

	[ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
	public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
	{
		// Only sets the flag; Init then waits for OnStartMainMenu, OnCheckTrialStarted or the
		// delayed call from UnBlockInit.
		_dbInit = true;
	}

	[ExEventHandler(typeof(ApplicationEvents.OnStartMainMenu))]
	public void OnStartMainMenu(ApplicationEvents.OnStartMainMenu e)
	{
		Init();
	}

	[ExEventHandler(typeof(TrialGameEvents.OnVideoAddTime))]
	public void OnVideoAddTime(TrialGameEvents.OnVideoAddTime e)
	{
		// Sets the remaining time to 600, replacing whatever was left rather than adding to it.
		StartTrialGame(VIDEO_ADD_TIME);
	}

	[ExEventHandler(typeof(TrialGameEvents.OnCheckTrialStarted))]
	public void OnCheckTrialStarted(TrialGameEvents.OnCheckTrialStarted e)
	{
		Init();
	}

	private void Init()
	{
		if (!_dbInit) return;

		if (IsBlockInit()) return;

		if (DBController.Instance.GetGameVersion() < 2290) return;

		if (IsFullGameActive()) return;

		_isInit = true;
		_isTrialStarted = PlayerPrefs.HasKey(PLAYERPREFS_PREFIX + "datetime");
		if (_isTrialStarted)
		{
			_currentTimer = PlayerPrefs.GetInt(PLAYERPREFS_PREFIX + "datetime");
		}
		else
		{
			_currentTimer = 0;
		}

		// Stopping the old coroutine keeps repeated Init calls from running two countdowns.
		if (_timerCoroutine != null)
		{
			StopCoroutine(_timerCoroutine);
		}
		_timerCoroutine = StartCoroutine(Timer());

		if (_currentTimer < 0)
		{
			ShowTrialWindow(true);
			return;
		}

		if (!_isTrialStarted)
		{
			ShowTrialWindow(false);
		}
		else
		{
			_isTimerStarted = true;
		}

	}

	private IEnumerator Timer()
	{
		WaitTimerYieldInstruction waiter = new WaitTimerYieldInstruction(START_INIT_DELAY);

		while (_isInit)
		{
			waiter.Reset(0);
			yield return waiter;


			if (_isTimerStarted)
			{
				// Each pass subtracts SAVE_DELAY, so the default 1500 reaches 0 after 150 passes.
				// Once the time is at zero, every later running pass clamps it again, shows the
				// buy-only window again and saves 0.
				_currentTimer -= SAVE_DELAY;
				if (_currentTimer <= 0)
				{
					_currentTimer = 0;
					ShowTrialWindow(true);
					SaveTime();
				}
				else
				{
					SaveTime();
				}


			}

		}

	}

	private void SaveTime()
	{
		// Before Init has passed its gates, or while the countdown is stopped, nothing is written,
		// so StartTrialGame called then keeps its time only in memory.
		if (!_isInit) return;
		if (!_isTimerStarted) return;

		PlayerPrefs.SetInt(PLAYERPREFS_PREFIX + "datetime", _currentTimer);
		PlayerPrefs.Save();
		Debug.Log("SaveTime: " + _currentTimer);
	}

	public bool IsTrialStarted()
	{
		return _isTrialStarted;
	}

	public void StartTrialGame(int trialTime = TRIAL_TIME)
	{
		_currentTimer = trialTime;
		_isTrialStarted = true;
		StartTimer();
		SaveTime();
	}

	public void StartTimer()
	{
		_isTimerStarted = true;
	}

	public void StopTimer()
	{
		_isTimerStarted = false;
	}

	public void ShowTrialWindow(bool onlyBuy)
	{
		if (IsFullGameActive()) return;

		StartCoroutine(ShowTrialWindowCoroutine(onlyBuy));
	}

	private IEnumerator ShowTrialWindowCoroutine(bool onlyBuy)
	{
		// Shows the window one frame later, and only if TrialGameWindow.Instance exists at that
		// point.
		yield return null;
		if (TrialGameWindow.Instance != null)
		{
			TrialGameWindow.Instance.Show(onlyBuy);
		}
	}

	public string GetPriceText()
	{
		return "<color=#D7EB2C>" + BillingController.GetPrice(_fullGameTrialBehaviour.storeID) + "</color> " + LanguageManager.Instance.GetTextValue("UI.Donat.UnlimFull");
	}

	public void BuyFullGame(Action callback)
	{
		_buyCallback = callback;
		BillingController.instance.BuyItem(_fullGameTrialBehaviour.storeID);
	}

	public FullGameTrialBehaviour GetFullGameTrialBehaviour()
	{
		return _fullGameTrialBehaviour;
	}

	public void FinishBuyFullGame()
	{
		DBParametrData dbParam = DBController.Instance.GetParamData(5403, 0);
		if (dbParam == null) dbParam = new DBParametrData(5403, 0);
		dbParam.BoolValue = true;
		DBController.Instance.AddObject(dbParam, false);
		BillingEvents.BuyFullGame.Call();

		_fullGameTrialBehaviour.OnBuy(false);
		StopTimer();

		// Invokes the callback stored by BuyFullGame, so BuyFullGame must have run first.
		_buyCallback();
	}

	public bool IsFullGameActive()
	{
		DBParametrData dbParam = DBController.Instance.GetParamData(5403, 0);
		if (dbParam == null) return false;
		return dbParam.BoolValue;
	}

	public void BlockTrial(int countParts)
	{
		// The first call sets block_init and schedules Init after 10 real seconds. After that, a
		// started, unowned trial with 4 or more parts gets its timer zeroed and the buy-only
		// window shown.
		if (IsBlockInit()) UnBlockInit();
		if (!IsTrialStarted()) return;
		if (countParts < BLOCKED_COUNT_PARTS) return;
		if (IsFullGameActive()) return;

		ShowTrialWindow(true);
		_currentTimer = 0;
		SaveTime();
	}

	private bool IsBlockInit()
	{
		// A missing key counts as blocked, so Init stays off until UnBlockInit writes 1.
		if (!PlayerPrefs.HasKey(PLAYERPREFS_PREFIX + "block_init")) return true;
		return (PlayerPrefs.GetInt(PLAYERPREFS_PREFIX + "block_init") == 0);
	}

	public void UnBlockInit()
	{
		PlayerPrefs.SetInt(PLAYERPREFS_PREFIX + "block_init", 1);
		PlayerPrefs.Save();
		StartCoroutine(StartDelayInit());
	}

	private IEnumerator StartDelayInit()
	{
		yield return new WaitForSecondsRealtime(START_INIT_DELAY);
		Init();
	}
}
