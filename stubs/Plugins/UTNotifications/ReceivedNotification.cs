// Stand-in for UTNotifications' ReceivedNotification: a notification the user received or tapped.
using System.Collections.Generic;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public string title;
        public string text;
        public int id;
        public IDictionary<string, string> userData;
        public string notificationProfile;
        public int badgeNumber;
    }
}
