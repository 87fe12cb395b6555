// The local notifications, as a returning player meets them: home's user status, with both staminas short of their
// maximum, schedules the full-stamina and full-battle-stamina notices for when each is full; the settings cancel the
// one they switch off.
using System;
using System.Linq;
using UnityEngine.StandIn;
using UTNotifications;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class NotificationTests : IDisposable
    {
        public void Dispose()
        {
            Manager.Instance.CancelAllNotifications();
            Start.Boot.Stop();
        }

        private static Manager.ScheduledNotification Notice(LocalNotificationManager.NOTIFICATION_ID id)
        {
            return Manager.Instance.Scheduled.FirstOrDefault(n => n.id == (int)id);
        }

        [Fact]
        public void StaminaNoticesAreScheduledForWhenEachIsFullAndCancelledBySettings()
        {
            Manager.Instance.CancelAllNotifications();
            Player.AtHome(user =>
            {
                user.Status["now_stamina"] = 12;
                user.Status["now_battle_stamina"] = 3;
            });
            var stamina = Notice(LocalNotificationManager.NOTIFICATION_ID.RECOVER_AE);
            var battle = Notice(LocalNotificationManager.NOTIFICATION_ID.RECOVER_BE);
            Assert.NotNull(stamina);
            // Counted from the status's recovery time, set when the user was made: the login and download take up to a minute.
            Assert.InRange(stamina.triggerInSeconds, 8 * 300 - 60, 8 * 300 + 10);
            Assert.Equal("AEが満タンになりました。", stamina.text);
            Assert.NotNull(battle);
            Assert.InRange(battle.triggerInSeconds, 2 * 600 - 60, 2 * 600 + 10);
            Assert.Equal("BEが満タンになりました。", battle.text);
            Assert.Equal("st_icon", battle.notificationProfile);

            // The settings switch the full-stamina notice off: it is cancelled, the other one stays.
            Assert.Null(Touchscreen.Tap("Menu"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Menu)));
            Assert.Null(Touchscreen.Tap("Settings"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Settings)));
            Assert.Null(Touchscreen.Tap("ae_toggle_off"));
            Assert.Null(Touchscreen.Tap("Panel - Settings/OK"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage)));
            Assert.Null(Notice(LocalNotificationManager.NOTIFICATION_ID.RECOVER_AE));
            Assert.NotNull(Notice(LocalNotificationManager.NOTIFICATION_ID.RECOVER_BE));
        }
    }
}
