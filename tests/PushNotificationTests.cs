/*
 * Tests the push scheduler through the native notification service. Pausing schedules the day and
 * evening pushes and resuming cancels them all. On a save from an older game version, pushes that
 * other parts queue during the RegisterPushes event are scheduled at their own delays under extra
 * rules. The device token is posted over HTTPS, and the player's on/off choice is stored in
 * PlayerPrefs. The constructor clears the static flag and the stored choice so no test sees
 * another's state. Times are compared with a few seconds of slack because delays are counted in
 * whole seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiriZa.SDK.ExEvent;
using SmartLocalization;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class PushNotificationTests : GameTest
{
    /// <summary>The game's parts that answer RegisterPushes with pushes of their own.</summary>
    class PushSource : EventBehaviour
    {
        /// <summary>
        /// Set by each test and called with the controller instance when RegisterPushes arrives. If
        /// it is left null, the handler throws.
        /// </summary>
        public Action<PushNotifyController> queue;

        [ExEventHandler(typeof(SocialEvents.RegisterPushes))]
        void OnRegisterPushes(SocialEvents.RegisterPushes e) { queue(PushNotifyController.instance); }
    }

    public PushNotificationTests()
    {
        // As in a new process: pushes off, and the player has chosen nothing yet.
        PushNotifyController.PushesEnabled = false;
        PlayerPrefs.DeleteKey("PushEnabled");
    }

    static List<CrossPlatformNotification> Scheduled
    {
        // Read live from the service on every access, so it reflects every schedule and cancel
        // made so far.
        get { return NPBinding.NotificationService.ScheduledNotifications; }
    }

    static string Text(string key)
    {
        return LanguageManager.Instance.GetTextValue(key);
    }

    /// <summary>The scene's controllers on a save of the given game version, after the first frame.</summary>
    PushNotifyController Launch(int version = DBController.GAME_VERSION)
    {
        // For an older version, a first run saves that version into the GAME_VERSION parameter.
        // The engine is then reset so the controllers below start on that save.
        if (version != DBController.GAME_VERSION)
        {
            DBController db = Create<DBController>();
            Frames(1);
            DBParametrData saved = db.GetParamData((int)ParametrID.GAME_VERSION);
            saved.IntValue = version;
            db.AddObject(saved);
            Engine.Reset();
        }
        Create<SleepController>();
        Create<DeathContoller>();
        Create<DBController>();
        PushNotifyController push = Create<PushNotifyController>();
        // With no comeback days and one fixed text per kind of push, each scheduled push can be
        // matched against a single localized text.
        push.daysForNotify = new int[0];
        push.textForComebackNotifies = push.newDayPushes = new[] { "Push.14" };
        push.newEveningPushes = new[] { "Push.13" };
        Frames(1);
        return push;
    }

    static void Pause(PushNotifyController push, bool pause)
    {
        push.gameObject.SendMessage("OnApplicationPause", pause);
    }

    /// <summary>Whole seconds from now to the given time, as the callers count a push's delay.</summary>
    static long Until(DateTime time)
    {
        // The cast truncates, so a span of 9.8 seconds becomes 9.
        return (long)(time - DateTime.Now).TotalSeconds;
    }

    static void Near(DateTime expected, DateTime actual)
    {
        Assert.InRange(actual, expected.AddSeconds(-2), expected.AddSeconds(2));
    }

    /// <summary>Fires within the hour from the given hour (the delay is counted in whole seconds).</summary>
    static bool InHour(CrossPlatformNotification n, int hour)
    {
        // The accepted offset runs from just under zero to an hour plus two seconds. For example,
        // InHour(n, 14) accepts 14:59:59, an offset of 3599 seconds.
        TimeSpan offset = n.FireDate.TimeOfDay - TimeSpan.FromHours(hour);
        return offset > TimeSpan.FromSeconds(-2) && offset < TimeSpan.FromSeconds(3602);
    }

    [Fact]
    public void PauseSchedulesTheDaysPushesAndResumeCancelsThemAll()
    {
        PushNotifyController push = Launch();
        DateTime now = DateTime.Now;
        Pause(push, true);

        List<CrossPlatformNotification> day = Scheduled.FindAll(n => InHour(n, 14));
        List<CrossPlatformNotification> evening = Scheduled.FindAll(n => InHour(n, 21));
        // Every scheduled push must be either a day push near 14:00 or an evening push near 21:00,
        // never anything else.
        Assert.Equal(Scheduled.Count, day.Count + evening.Count);
        Assert.All(Scheduled, n => Assert.True(n.FireDate > now.AddSeconds(-2)));
        Assert.All(day, n => Assert.True(n.FireDate.Date == now.Date && n.AlertBody == Text("Push.14")));
        Assert.All(evening, n => Assert.Equal(Text("Push.13"), n.AlertBody));
        // Evening pushes are expected on each of the next six days, after any that fall later
        // today.
        Assert.Equal(Enumerable.Range(1, 6).Select(i => now.Date.AddDays(i)), evening.Select(n => n.FireDate.Date).Where(d => d > now.Date));
        // The counts are skipped at exactly 14:00 or 21:00, where a push could fall on either side
        // of now. At 10:00, one day push and seven evening pushes are expected; at 22:00, none and
        // six.
        if (now.Hour != 14)
            Assert.Equal(now.Hour < 14 ? 1 : 0, day.Count);
        if (now.Hour != 21)
            Assert.Equal(now.Hour < 21 ? 7 : 6, evening.Count);

        List<CrossPlatformNotification> all = Scheduled.ToList();
        Pause(push, false);
        Assert.Empty(Scheduled);
        // Resume is expected to cancel exactly the list that was scheduled, in the same order.
        Assert.Equal(all, NPBinding.NotificationService.CancelledNotifications);
    }

    [Fact]
    public void OnAnOldSaveThePauseSendsTheQueuedPushesAtTheirDelaysAndALateOneAtNine()
    {
        PushNotifyController push = Launch(2250);
        // On an older save the pushes start switched off, so the test switches them on before
        // pausing.
        Assert.False(PushNotifyController.PushesEnabled);
        push.SetPushEnabled(true);
        // day is midnight two days ahead plus 30 seconds. The sleep, death and action pushes are
        // queued 10, 14 and 23.5 hours after it.
        DateTime now = DateTime.Now, day = now.Date.AddDays(2).AddSeconds(30);
        Create<PushSource>().queue = p =>
        {
            p.SendSleepPush(Until(day.AddHours(10)));
            p.SendDeathPush(Until(day.AddHours(14)));
            p.SendActionPush(Until(day.AddHours(23.5)));
        };
        Pause(push, true);

        Assert.Equal(new[] { "Push.14", "Push.11", "Push.12", "Push.13" }.Select(Text), Scheduled.Select(n => n.AlertBody));
        // The day push comes first, expected at 20:00 today or, from 20:00 on, at 20:00 tomorrow,
        // which is 44 hours after today's midnight.
        Near(now.Date.AddHours(now.Hour >= 20 ? 44 : 20), Scheduled[0].FireDate);
        Near(day.AddHours(10), Scheduled[1].FireDate);
        Near(day.AddHours(14), Scheduled[2].FireDate);
        // The action push queued for 23:30 is expected at 09:00 on the next day, which is day plus
        // 33 hours.
        Near(day.AddHours(33), Scheduled[3].FireDate);
    }

    [Fact]
    public void OldPathDropsShortSleepsAndPushesWithinThreeHoursAndSkipsAPastOne()
    {
        PushNotifyController push = Launch(2250);
        push.SetPushEnabled(true);
        DateTime day = DateTime.Now.Date.AddDays(2).AddSeconds(30);
        Create<PushSource>().queue = p =>
        {
            // A 600-second sleep push and an action push two hours after the death push are both
            // expected to be dropped, leaving the day push and the death push.
            p.SendSleepPush(600);
            p.SendDeathPush(Until(day.AddHours(10)));
            p.SendActionPush(Until(day.AddHours(12)));
        };
        Pause(push, true);
        Assert.Equal(new[] { "Push.14", "Push.12" }.Select(Text), Scheduled.Select(n => n.AlertBody));

        // A day in the past stays in the past, whatever the 9:00 rule adds at this hour.
        Assert.True(push.SendPushNotification(Text("Push.13"), -86400) < 0);
        Assert.Equal(2, Scheduled.Count);
    }

    [Fact]
    public void TheDeviceTokenGoesToThePushServerOverHttps()
    {
        Launch().DidFinishRegisterForRemoteNotificationEvent("token", null);
        Assert.Contains(Logs, l => l.StartsWith("Log: WWW https://"));
    }

    [Fact]
    public void ThePlayersChoiceIsKeptInPlayerPrefsAcrossStarts()
    {
        PushNotifyController push = Launch();
        // On a current save with no stored choice, the launch is expected to store 1.
        Assert.Equal(1, PlayerPrefs.GetInt("PushEnabled"));
        push.SetPushEnabled(false);
        Assert.Equal(0, PlayerPrefs.GetInt("PushEnabled"));

        // After the reset, the launch finds 0 stored, so pausing schedules nothing until the
        // player switches pushes back on.
        Engine.Reset();
        push = Launch();
        Pause(push, true);
        Assert.Empty(Scheduled);

        push.SetPushEnabled(true);
        Assert.Equal(1, PlayerPrefs.GetInt("PushEnabled"));
        Pause(push, true);
        Assert.NotEmpty(Scheduled);
    }
}
