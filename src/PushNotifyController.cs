/*
 * Schedules local reminder notifications when the app pauses and registers the device for remote
 * pushes. Start reads the saved enabled flag and may force it on for some game versions; after a
 * 900-second delay it asks the plugin for remote registration, and the device-token event then
 * posts the token to a web endpoint. On pause, older game versions gather queued entries, drop
 * those earlier than the sleep or respawn time, sort them and send only those at least three hours
 * apart. Versions 2256 and up schedule a week of randomized afternoon and evening messages. On
 * resume all notifications are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using VoxelBusters.NativePlugins;
using NotificationService = VoxelBusters.NativePlugins.NotificationService;

public class PushNotifyController : MonoBehaviour
{
	private string api_key_ = "YOUR_PUSH_API_KEY";
	
	private string url_ = "https://api.pushhub.example";

	public int[] daysForNotify;

	public static PushNotifyController instance = null;
	
	private static bool _PushesEnabled;
	
	private static bool loaded;
	
	private static bool PushesREmoteEnabled;
	
	private bool registered;

	private string push_token;

	private bool wasRegistr;

	public string[] textForComebackNotifies;
	
	public string[] textForSleepNotifies;
	
	public string[] textForDeathNotifies;

	private List<PushNotifyController.PushEntry> pushes = new List<PushNotifyController.PushEntry>();

	private const int hourOfEveningPush = 20;
	
	[UnityEngine.HeaderAttribute("Пуши для 2255 и выше")]
	public string[] newDayPushes;
	
	public string[] newEveningPushes;

	public static bool PushesEnabled
	{
		get
		{
			return PushNotifyController._PushesEnabled;
		}
		set
		{
			// Setting true while already true skips the write; any other assignment is saved to
			// PlayerPrefs as 1 or 0.
			if (value && PushNotifyController._PushesEnabled)
			{
				return;
			}
			PushNotifyController._PushesEnabled = value;
			PlayerPrefs.SetInt("PushEnabled", (!value) ? 0 : 1);
			PlayerPrefs.Save();
		}
	}

	private void Start()
	{
		instance = this;
		// With no saved key the static keeps its current value, which is false on a first run.
		_PushesEnabled = PlayerPrefs.HasKey("PushEnabled") ? (PlayerPrefs.GetInt("PushEnabled") == 1) : _PushesEnabled;
		// Because && binds tighter than ||, pushes are forced on in two cases: already enabled
		// with a game version below 2252, or version 2256 or above with no saved choice.
		if (_PushesEnabled && Singleton<DBController>.Instance.GetGameVersion() < 2252 || Singleton<DBController>.Instance.GetGameVersion() >= 2256 && !PlayerPrefs.HasKey("PushEnabled"))
		{
			PushesEnabled = true;
		}
		if (PushesEnabled)
		{
			StartCoroutine(RegisterAllCoroutine());
		}
		// Local notifications left over from an earlier session are cancelled on every launch.
		NPBinding.NotificationService.CancelAllLocalNotification();
	}
	
	IEnumerator RegisterAllCoroutine()
	{
		yield return new WaitForSeconds(900.0f);
		RegisterAll ();
	}

	public void RegisterAll()
	{
		// The registered flag makes this run once per instance, so the event handler is never
		// attached twice.
		if (registered)
		{
			return;
		}
		registered = true;
		NotificationService.DidFinishRegisterForRemoteNotificationEvent += (DidFinishRegisterForRemoteNotificationEvent);
		try
		{
			try
			{
				// A failure while registering types is swallowed on its own, so remote
				// registration is still attempted.
				NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert);
			}
			catch (Exception) { }
			NPBinding.NotificationService.RegisterForRemoteNotifications();
		}
		catch (Exception) { }
	}
	
	public void DidFinishRegisterForRemoteNotificationEvent(string _deviceToken, string _error)
	{
		if (String.IsNullOrEmpty(_deviceToken))
			return;

		push_token = _deviceToken;
		StartCoroutine(RegistrPushIOS());
	}
	
	public void Registr()
	{
		StartCoroutine(RegistrPushIOS());
	}
	
	private IEnumerator RegistrPushIOS()
	{
		// wasRegistr stops overlapping uploads. It is reset only on a request error so that a
		// later call can retry; after success it stays set.
		if (!wasRegistr)
		{
			wasRegistr = true;
			WWWForm form = new WWWForm();

			form.AddField("token", push_token);
			form.AddField("platform", "ios");
			form.AddField("api_key", api_key_);
			
			WWW w = new WWW(url_ + "/v1.1/push?action=subscribe", form);

			yield return w;

			if (!String.IsNullOrEmpty(w.error))
			{
				wasRegistr = false;
				yield break;
			}
			PlayerPrefs.SetInt("PushRemoteEnabled", 1);
			PlayerPrefs.Save();
		}
	}

	void OnDisable()
	{
		NotificationService.DidFinishRegisterForRemoteNotificationEvent -= (DidFinishRegisterForRemoteNotificationEvent);
	}
	
	string GetRandomTextForComebackNotifies()
	{
		return LanguageManager.Instance.GetTextValue(textForComebackNotifies[UnityEngine.Random.Range(0, textForComebackNotifies.Length)]);
	}
	
	void OnApplicationPause(bool pause)
	{
		try
		{
			if (!PushesEnabled)
				return;
			
			// Resuming clears shown and pending notifications, and pausing rebuilds the schedule
			// from scratch.
			pushes.Clear();
			if (!pause)
			{
				NPBinding.NotificationService.ClearNotifications();
				NPBinding.NotificationService.CancelAllLocalNotification();
				return;
			}
			if (Singleton<DBController>.Instance.GetGameVersion() >= 2256)
			{
				RegisterAllPushesNew();
			}
			else
			{
				RegisterAllPushesOld();
			}
		}
		catch (Exception)
		{
		}
	}

	private float sleepPushTime;

	private void RegisterAllPushesOld()
	{
		// The threshold is in seconds from now: the sleep time minus one or, when not alive, the
		// later respawn time. Queued entries due before it are dropped below.
		sleepPushTime = Singleton<SleepController>.Instance.GetSleepTime() - 1;
		if (!Singleton<DeathContoller>.Instance.IsAlive)
		{
			int respTime = Singleton<DeathContoller>.Instance.GetRespTime();
			if (respTime > sleepPushTime)
			{
				sleepPushTime = respTime;
			}
		}
		for (int i = 0; i < daysForNotify.Length; i++)
		{
			// Days become seconds; for example 3 days gives 259200.
			long time = daysForNotify[i]*24*60*60;
			QueuePush(GetRandomTextForComebackNotifies(), time);
		}
		DateTime comebackTime = UnbiasedTime.Now();
		// Picks 20:00 today, or tomorrow if it is already past 20:00. At 21:30 the push fires 22.5
		// hours later.
		if (comebackTime.TimeOfDay.TotalHours > hourOfEveningPush) comebackTime = comebackTime.AddDays(1);
		comebackTime = comebackTime.Date.AddHours(hourOfEveningPush);
		QueuePush(LanguageManager.Instance.GetTextValue("Push.14"), (long) (comebackTime - UnbiasedTime.Now()).TotalSeconds);
		SocialEvents.RegisterPushes.Call();
		pushes.RemoveAll(entry => entry.seconds < sleepPushTime);
		pushes.Sort((entry, pushEntry) => entry.seconds.CompareTo(pushEntry.seconds));
		// Starting at float.MinValue lets the first entry through. Each later entry is sent only
		// if it falls more than 10800 seconds after the last sent time, which SendPushNotification
		// may have shifted.
		var lastTime = float.MinValue;
		for (int i = 0; i < pushes.Count; i++)
		{
			if (pushes[i].seconds - lastTime > 60*60*3)
			{
				lastTime = SendPushNotification(pushes[i].text, pushes[i].seconds);
			}
		}
	}
	
	private void RegisterAllPushesNew()
	{
		// The base times are 14:00 and 21:00 today, each moved later by a random 0 to 1 hour. Only
		// day zero gets the afternoon message, and CreateNotification drops times already past.
		DateTime morningTime = DateTime.Now.Date.AddHours(14);
		DateTime eveningTime = DateTime.Now.Date.AddHours(21);
		for (int i = 0; i < 7; i++)
		{
			CrossPlatformNotification crossPlatformNotification;
			if (i==0)
			{
				long morningSec = (long) (morningTime.AddDays(i).AddHours(UnityEngine.Random.Range(0, 1f)) - DateTime.Now).TotalSeconds;
				crossPlatformNotification = CreateNotification(morningSec, 
				                                               eNotificationRepeatInterval.NONE, 
				                                               string.Empty, 
				                                               LanguageManager.Instance.GetTextValue(newDayPushes[UnityEngine.Random.Range(0, newDayPushes.Length)]));
				if (crossPlatformNotification != null)
				{
					NPBinding.NotificationService.ScheduleLocalNotification(crossPlatformNotification);
				}
			}
			long eveningSec = (long) (eveningTime.AddDays(i).AddHours(UnityEngine.Random.Range(0, 1f)) - DateTime.Now).TotalSeconds;
			crossPlatformNotification =  CreateNotification(eveningSec, 
			                                                eNotificationRepeatInterval.NONE, 
			                                                string.Empty, 
			                                                LanguageManager.Instance.GetTextValue(newEveningPushes[UnityEngine.Random.Range(0, newEveningPushes.Length)]));
			if (crossPlatformNotification != null)
			{
				NPBinding.NotificationService.ScheduleLocalNotification(crossPlatformNotification);
			}
		}
	}
	
	public void SendSleepPush(long time)
	{
		// Sleep times of 900 seconds or less queue nothing.
		if (!(time <= 900L))
		{
			QueuePush(GetSleepText(), time);
		}
	}
	
	private string GetSleepText()
	{
		return LanguageManager.Instance.GetTextValue("Push.11");
	}
	
	public void SendDeathPush(long time)
	{
		QueuePush(GetDeathText(), time);
	}
	
	private string GetDeathText()
	{
		return LanguageManager.Instance.GetTextValue("Push.12");
	}

	public void QueuePush(string text, long time)
	{
		if (!PushesEnabled)
			return;

		pushes.Add(new PushEntry() {text = text, seconds = time});
	}
	
	public float SendPushNotification(string text, long time)
	{
		if (!PushesEnabled)
		{
			return time;
		}
		DateTime dateTime = UnbiasedTime.Now().AddSeconds(time);
		// Both checks use the unshifted dateTime. After 23:00, 540 minutes plus the rest of the
		// hour are added, so 23:20 gains 580 minutes and lands on 09:00. Before 09:00 the time
		// moves up to 09:00, so 02:30 gains 6.5 hours.
		if (dateTime.TimeOfDay.TotalHours > 23.0)
		{
			time += 60 * (540 + (60 - dateTime.TimeOfDay.Minutes));
		}
		if (dateTime.TimeOfDay.TotalHours < 9.0)
		{
			time += (int)(3600.0 * (9.0 - dateTime.TimeOfDay.TotalHours));
		}
		
		CrossPlatformNotification _crossPlatformNotification = CreateNotification(time, eNotificationRepeatInterval.NONE, string.Empty, text);
		
		if (_crossPlatformNotification != null)
			NPBinding.NotificationService.ScheduleLocalNotification(_crossPlatformNotification);
		
		// The shifted delay it returns becomes lastTime for the three-hour spacing check.
		return time;
	}
	
	private CrossPlatformNotification CreateNotification(long _fireAfterSec, eNotificationRepeatInterval _repeatInterval, string title, string text)
	{
		// A negative delay means the moment has passed; callers skip the null result.
		if (_fireAfterSec < 0)
			return null;
		
		IDictionary _userInfo = new Dictionary<string, string>() { { "data", "custom data" }};
		CrossPlatformNotification.iOSSpecificProperties _iOSProperties = new CrossPlatformNotification.iOSSpecificProperties()
		{
			HasAction  = true,
			AlertAction= "alert action"
		};
		CrossPlatformNotification.AndroidSpecificProperties _androidProperties = new CrossPlatformNotification.AndroidSpecificProperties()
		{
			ContentTitle= title,
			TickerText	=	text,
			LargeIcon = "icon.png",
		};
		return new CrossPlatformNotification()
		{
			AlertBody	= text,
			FireDate	= UnbiasedTime.Now().AddSeconds(_fireAfterSec),
			RepeatInterval = _repeatInterval,
			SoundName	= "NotificationSound.mp3",
			UserInfo	= _userInfo,
			iOSProperties	= _iOSProperties,
			AndroidProperties	= _androidProperties,
		};
	}
	
	public void SetPushEnabled(bool b)
	{
		// Enabling also starts remote registration right away, without the startup delay.
		if (b)
			RegisterAll();
		
		PushesEnabled = b;
	}
	
	public void SendActionPush(long time)
	{
		QueuePush(LanguageManager.Instance.GetTextValue("Push.13"), time);
	}

	private class PushEntry
	{
		public string text;
		public long seconds;
	}
}
