// Stand-in for UTNotifications' Manager (local and push notifications): nothing is shown; scheduled
// notifications are kept (with their trigger time) until cancelled, so that a test can see them.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class Manager
    {
        public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);

        public delegate void OnNotificationClickHandler(ReceivedNotification notification);

        public delegate void OnNotificationsReceivedHandler(IList<ReceivedNotification> receivedNotifications);

        public class ScheduledNotification
        {
            public int id;
            public int triggerInSeconds;
            public DateTime triggerAt;
            public string title;
            public string text;
            public IDictionary<string, string> userData;
            public string notificationProfile;
            public int badgeNumber;
        }

        static readonly Manager instance = new Manager();

        /// <summary>
        /// These three events are never raised in this stub, unlike UTNotifications, which raises
        /// them when a registration id arrives, when a notification is tapped and when
        /// notifications are received.
        /// </summary>
        public event OnSendRegistrationIdHandler OnSendRegistrationId;
        public event OnNotificationClickHandler OnNotificationClicked;
        public event OnNotificationsReceivedHandler OnNotificationsReceived;

        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
        public bool Initialized { get; private set; }
        public int Badge { get; private set; }

        public static Manager Instance
        {
            get { return instance; }
        }

        // Push is never available here; local notifications are.
        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            return true;
        }

        /// <summary>
        /// The number is only stored here, unlike UTNotifications, which sets the badge on the app
        /// icon.
        /// </summary>
        public void SetBadge(int bandgeNumber)
        {
            Badge = bandgeNumber;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            CancelNotification(id);
            Scheduled.Add(new ScheduledNotification
            {
                id = id,
                triggerInSeconds = triggerInSeconds,
                triggerAt = DateTime.Now.AddSeconds(triggerInSeconds),
                title = title,
                text = text,
                userData = userData,
                notificationProfile = notificationProfile,
                badgeNumber = badgeNumber
            });
        }

        public void CancelNotification(int id)
        {
            Scheduled.RemoveAll(n => n.id == id);
        }

        public void CancelAllNotifications()
        {
            Scheduled.Clear();
        }

        // Hiding only takes shown notifications off the screen; nothing is shown here.
        public void HideNotification(int id)
        {
        }

        public void HideAllNotifications()
        {
        }
    }
}
