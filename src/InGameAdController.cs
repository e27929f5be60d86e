/*
 * Gates and shows ads through an IADSBehaviour created in Awake, tracking a cooldown per source.
 * ShowAd stores the caller's callback and starts WaitingCoroutine. WaitingCoroutine waits until
 * the backend calls the static OnFinish delegate and the app is no longer paused, then unmutes
 * sound, invokes the callback and, on success, records the current time for that source. Cooldown
 * timestamps live in the saves dictionary and in PlayerPrefs, under keys built from AD_SAVE_BASE
 * and the source number. Load restores them at start and after the database initialises. Sources
 * with 0 cooldown hours are never stored and never blocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MiriZa.SDK.ExEvent;
using UnityEngine;
using MiriZa.SDK;
using UnityEngine.Advertisements;
public class InGameAdController : EventBehaviour
{


    public enum AD_SOURCES
    {
        ROLL,
        REVIVE_SPEED_ONE,
        REVIVE_SPEED_TWO,
        DOUBLE_DAILY_BONUS,
        ENERGY,
        /// <summary>
        /// GAMEBY_AD is pinned to 6, leaving 5 unused, and the members after it continue from 7 to
        /// 10; these numbers form the PlayerPrefs keys, so renumbering would detach saved
        /// cooldowns.
        /// </summary>
        GAMEBY_AD = 6,
        TRIAL_DOG,
        STONE_TNT,
        TRIAL_GAME_FREE_ONE,
        TRIAL_GAME_FREE_TWO,
    }

    private const int AD_SAVE_BASE = 5800;

    private static  IADSBehaviour behaviour;
    
    private static DateTime DATA_MIN = DateTime.MinValue;

    private static Dictionary<AD_SOURCES, DBParametrData> saves = new Dictionary<AD_SOURCES, DBParametrData>();
    /// <summary>
    /// Cooldown in hours per source, where 0 turns off both the check and saving; ROLL and the
    /// trial games wait 1 hour and ENERGY waits 4. Every source needs an entry here, since lookups
    /// index this dictionary directly.
    /// </summary>
    private static Dictionary<AD_SOURCES, float> ColdownHoursForAd = new Dictionary<AD_SOURCES, float>()
    {
        {AD_SOURCES.ROLL, 1},
        {AD_SOURCES.REVIVE_SPEED_ONE, 0},
        {AD_SOURCES.REVIVE_SPEED_TWO, 0},
        {AD_SOURCES.DOUBLE_DAILY_BONUS, 0},
        {AD_SOURCES.ENERGY, 4},
        {AD_SOURCES.GAMEBY_AD, 0},
        {AD_SOURCES.TRIAL_DOG, 0},
        {AD_SOURCES.STONE_TNT, 0},
        {AD_SOURCES.TRIAL_GAME_FREE_ONE,1},
        {AD_SOURCES.TRIAL_GAME_FREE_TWO,1},
    };

    public delegate void OnFinishDelegate(bool elem);

    public static OnFinishDelegate OnFinish;

    private static InGameAdController Instance;

    /// <summary>
    /// waitingCallBack is true from ShowAd until OnFinish fires; waitingpause marks the app being
    /// paused while that wait is still pending.
    /// </summary>
    static bool waitingCallBack;
    static bool nextResult;

    static AD_SOURCES nextResultType;

    static bool waitingpause = false;
    private static Action<bool> nextCallback;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // Routes the backend's completion to this instance, which stores the result and clears
        // waitingCallBack.
        OnFinish = OnFinishMethod;
        behaviour = new AdMobAdsBehaviour();
    }

    IEnumerator Start()
    {
        if (behaviour != null)
        {
            behaviour.Init();
        }
        yield return null;
        Load();

    }

    void OnFinishMethod(bool elem)
    {
        nextResult = elem;
        waitingCallBack = false;
    }

    public static bool CanShowAD(AD_SOURCES type)
    {
        if (!IsReady())
        {
            return false;
        }
        return !IsColdownActive(type);
       
    }

    static bool IsReady()
    {
        if (behaviour == null)
        {
            return false;
        }
        if (SpecialActionsController.IsFullGameActive())
        {
            return false;
        }
        return behaviour.isReady();
    }

    public static void ShowAd(Action<bool> callback, AD_SOURCES type)
    {
        if (!IsReady())
        {
            InterfaceController.instance.UniversalAlertWindow.ShowAndInitNotInternet();
            return;
        }

        nextResultType = type;
        nextCallback = callback;
        waitingCallBack = true;
        var res = behaviour.ShowAD();
        // Sound stays muted until WaitingCoroutine finishes.
        SoundsController.instance.ADMute(true);
        
        Instance.StartCoroutine(Instance.WaitingCoroutine());
    }

    IEnumerator WaitingCoroutine()
    {
        waitingpause = false;
        // Also waits out a pause that began during the ad, so the callback runs only after the app
        // resumes.
        while (waitingCallBack || waitingpause)
        {
            yield return null;
            if (VegetableAutoSleepController.instance)
            {
                VegetableAutoSleepController.instance.RegisterAction(false);
            }
        }
        yield return null;
        SoundsController.instance.ADMute(false);
        if (VegetableAutoSleepController.instance)
        {
            VegetableAutoSleepController.instance.RegisterAction(false);
        }
        nextCallback(nextResult);
        if (nextResult)
        {
            SaveTime(nextResultType);
        }
    }

    public static bool IsADShowing()
    {
        return (waitingCallBack || waitingpause);
    }

    void OnApplicationPause(bool b)
    {
        if (!b)
        {
            waitingpause = false;
        }
        else
        {

            // A pause only counts while an ad result is still pending.
            if (waitingCallBack)
            {
                waitingpause = true;
            }
        }
    }

    public static bool IsColdownActive(AD_SOURCES type)
    {
        if (ColdownHoursForAd[type]==0)
        {
            return false;
        }
        // Abs makes a saved time in the future count as recent too. With no saved time,
        // DateTime.MinValue makes the gap huge, so no cooldown applies.
        return Mathf.Abs((float)(UnbiasedTime.UtcNow() - GetDateTime(type)).TotalHours) < ColdownHoursForAd[type];
    }

    public static double GetLeftTime(AD_SOURCES type)
    {
        if (ColdownHoursForAd[type] == 0)
        {
            return 0;
        }
        // Remaining seconds: for example, ENERGY (4 h) watched 1 h ago gives 14400 - 3600 = 10800.
        // The value turns negative once the cooldown has passed.
        return ColdownHoursForAd[type]*60*60 - Mathf.Abs((float)(UnbiasedTime.UtcNow() - GetDateTime(type)).TotalSeconds);
    }

    static DateTime GetDateTime(AD_SOURCES type)
    {
        DBParametrData a;
        if (!saves.TryGetValue(type,out a))
        {
            return DATA_MIN;
        }
        return a.DateTimeValue;
    }

    public static void Save()
    {

    }

    static void SaveTime(AD_SOURCES type)
    {
        if (ColdownHoursForAd[type] == 0)
        {
            return;
        }
        if (saves.ContainsKey(type))
        {
            saves[type].DateTimeValue = UnbiasedTime.UtcNow();
        }
        else
        {
            saves.Add(type,new DBParametrData(AD_SAVE_BASE + (int)type, 0){DateTimeValue = UnbiasedTime.UtcNow()});

        }
        // The round-trip "o" format lets Load parse the value back with
        // DateTimeStyles.RoundtripKind.
        PlayerPrefs.SetString(AD_SAVE_BASE + "_" + (int)type, UnbiasedTime.UtcNow().ToString("o", CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    static void SaveTime(AD_SOURCES type, DateTime time)
    {
        if (ColdownHoursForAd[type] == 0)
        {
            return;
        }
        if (saves.ContainsKey(type))
        {
            saves[type].DateTimeValue = time;
        }
        else
        {
            saves.Add(type, new DBParametrData(AD_SAVE_BASE + (int)type, 0) { DateTimeValue = time });

        }
        PlayerPrefs.SetString(AD_SAVE_BASE + "_" + (int)type, time.ToString("o", CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    public static void Load()
    {
        // Only sources with a positive cooldown have keys, and entries already in saves are kept,
        // so times recorded this session are not overwritten.
        foreach (var VARIABLE in ColdownHoursForAd.Where(pair => pair.Value > 0))
        {
            if (PlayerPrefs.HasKey(AD_SAVE_BASE + "_" + (int)VARIABLE.Key) && !saves.ContainsKey(VARIABLE.Key))
            {
                saves.Add(VARIABLE.Key, new DBParametrData(AD_SAVE_BASE + (int)VARIABLE.Key, 0){DateTimeValue = DateTime.Parse(PlayerPrefs.GetString(AD_SAVE_BASE + "_" + (int)VARIABLE.Key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)});
                UnityEngine.Debug.Log(saves[VARIABLE.Key].DateTimeValue);
            }
        }
    }

    /// <summary>
    /// Copies the more recent of the two revive timestamps onto the other whenever at least one
    /// lies within the REVIVE_SPEED_ONE cooldown; equal gaps change nothing. SaveTime stores
    /// nothing for sources whose cooldown is 0.
    /// </summary>
    public static void CheckReviveTimers()
    {
        var d = 
           (UnbiasedTime.UtcNow() - GetDateTime(AD_SOURCES.REVIVE_SPEED_ONE)).TotalHours;
        var d2 = 
            (UnbiasedTime.UtcNow() - GetDateTime(AD_SOURCES.REVIVE_SPEED_TWO)).TotalHours;

        float cold = ColdownHoursForAd[AD_SOURCES.REVIVE_SPEED_ONE];

        if ( d > cold && d2 > cold )
        {
            return;
        }
        if (d > cold)
        {
            SaveTime(AD_SOURCES.REVIVE_SPEED_ONE, 
                GetDateTime(AD_SOURCES.REVIVE_SPEED_TWO));
            return;
        }
        if (d2 > cold)
        {
            SaveTime(AD_SOURCES.REVIVE_SPEED_TWO,
                GetDateTime(AD_SOURCES.REVIVE_SPEED_ONE));
            return;
        }
        if (d < d2)
        {
            SaveTime(AD_SOURCES.REVIVE_SPEED_TWO, GetDateTime(AD_SOURCES.REVIVE_SPEED_ONE));
            return;
        }
        if (d2 < d)
        {
            SaveTime(AD_SOURCES.REVIVE_SPEED_ONE, GetDateTime(AD_SOURCES.REVIVE_SPEED_TWO));
            return;
        }
    }


    public static void InitBehaviour()
    {
    }

    /// <summary>
    /// Reloads timestamps once the database reports it has initialised.
    /// </summary>
    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        Load();
    }

}
