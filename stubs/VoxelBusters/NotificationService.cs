// Stand-in for VoxelBusters Cross Platform Native Plugins' notification service
// (VoxelBusters.NativePlugins), written from its callers. Nothing reaches a device: the service
// records the local notifications scheduled and cancelled, for a test to read back through
// NPBinding.NotificationService, and remote registration answers with an error, as there is no push
// server. The service lives on a hidden object made on first use (again after the world is reset).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        static NotificationService _notificationService;

        public static NotificationService NotificationService
        {
            get
            {
                if (_notificationService == null)
                {
                    GameObject go = new GameObject("NPBinding");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    _notificationService = go.AddComponent<NotificationService>();
                }
                return _notificationService;
            }
        }
    }

    public delegate void RegisterForRemoteNotificationCompletion(string _deviceToken, string _error);

    [Flags]
    public enum NotificationType
    {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 4
    }

    public enum eNotificationRepeatInterval
    {
        NONE,
        MINUTE,
        HOUR,
        DAY,
        WEEK,
        MONTH,
        YEAR
    }

    public class NotificationService : MonoBehaviour
    {
        public static event RegisterForRemoteNotificationCompletion DidFinishRegisterForRemoteNotificationEvent;

        /// <summary>Local notifications scheduled and not cancelled, in the order scheduled.</summary>
        public readonly List<CrossPlatformNotification> ScheduledNotifications = new List<CrossPlatformNotification>();

        /// <summary>Local notifications that were cancelled, in the order scheduled.</summary>
        public readonly List<CrossPlatformNotification> CancelledNotifications = new List<CrossPlatformNotification>();

        /// <summary>The notification types last registered.</summary>
        public NotificationType RegisteredTypes { get; private set; }

        public void RegisterNotificationTypes(NotificationType notificationTypes)
        {
            RegisteredTypes = notificationTypes;
        }

        /// <summary>There is no push server: the answer comes at once, with no token and an error.</summary>
        public void RegisterForRemoteNotifications()
        {
            RegisterForRemoteNotificationCompletion handler = DidFinishRegisterForRemoteNotificationEvent;
            if (handler != null)
                handler(null, "Remote notifications are not available: no push server.");
        }

        /// <summary>Records the notification and returns its id, as the plugin does.</summary>
        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            if (notification == null)
                throw new ArgumentNullException("notification");
            ScheduledNotifications.Add(notification);
            return "notification-" + (ScheduledNotifications.Count + CancelledNotifications.Count);
        }

        public void CancelAllLocalNotification()
        {
            CancelledNotifications.AddRange(ScheduledNotifications);
            ScheduledNotifications.Clear();
        }

        /// <summary>Clears delivered notifications from the tray; none is ever delivered here.</summary>
        public void ClearNotifications()
        {
        }
    }

    public class CrossPlatformNotification
    {
        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public string SoundName { get; set; }
        public IDictionary UserInfo { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }

        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
            public string AlertAction { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
            public string TickerText { get; set; }
            public string LargeIcon { get; set; }
        }
    }
}
