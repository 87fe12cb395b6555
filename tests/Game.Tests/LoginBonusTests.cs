// The login bonus job, day by day as a returning user meets it: each day's first login shows that day's bonus and
// sends it to the present box; after a week away the comeback bonus follows it. The stand-in's clock is moved on a
// day at a time (State.Day, the switch day=N), the game started again each day.
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class LoginBonusTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        // The game started again on the same device, logged in from the title.
        private static void Restart()
        {
            EngineLoop.Reset();
            UserLoginManager.Instance.Start_Up = false;
            Start.Boot.Run();
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupFirstAttention) || Player.On(UIScene.Id.Splash)));
            if (Player.On(UIScene.Id.PopupFirstAttention))
            {
                Assert.Null(Touchscreen.Tap("OkBt"));
            }
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Splash)));
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap());
        }

        private static void TapUntil(UIScene.Id id)
        {
            Assert.True(Frames.Until(() => Touchscreen.Tap() == null && Frames.Until(() => Player.On(id), 1), 30), Touchscreen.Screen());
        }

        [Fact]
        public void EachDaysBonusShowsAndAComebackAfterAWeekAwayFollowsIt()
        {
            User user = Player.AtHome();
            State state = Start.Boot.Server.State;
            Assert.Equal(1000, (int)user.Presents.Last()["quantity"]);

            state.Day = 1;
            Restart();
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.LoginBonus) && Player.Shows("days/number: 2"), 30), Touchscreen.Screen());
            Assert.True(Frames.Until(() => Player.Shows("星屑石 ×5\\nプレゼントボックスに送りました")));
            Assert.Equal(2, (int)user.Presents.Last()["item_type_masters_id"]);
            TapUntil(UIScene.Id.News);

            // Ten days on: the third login's bonus, then the comeback bonus's first day.
            state.Day = 11;
            int presents = user.Presents.Count;
            Restart();
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.LoginBonus) && Player.Shows("days/number: 3"), 30), Touchscreen.Screen());
            TapUntil(UIScene.Id.ComebackBonus);
            Assert.True(Frames.Until(() => Player.Shows("item_template(Clone)/Text: 星屑石\\nx30")));
            TapUntil(UIScene.Id.News);
            Assert.Equal(new[] { 1, 3 }, user.Presents.Skip(presents).Select(p => (int)p["present_message_masters_id"]).ToArray());
        }

        private static JObject LogIn(State state, User user, int day)
        {
            state.Day = day;
            return Api.Call(state, "user/login.php", new Dictionary<string, string> { { "uuid", user.Uuid } });
        }

        private static int Count(JObject login, int bonus)
        {
            return (int)login["user_period_login_managers"].First(p => (int)p["login_bonus_masters_id"] == bonus)["login_count"];
        }

        // The daily bonus counts login days and starts over after its seven; the comeback bonus comes after seven days
        // away, not six, and runs three days; a second login on a day gives nothing more.
        [Fact]
        public void TheBonusDayCountsLoginDaysLoopsAndComesBackAfterAWeekAway()
        {
            State state = new Server().State;
            User user = state.CreateUser("Player", "dev");
            for (int day = 0; day < 7; day++)
            {
                Assert.Equal(day + 1, Count(LogIn(state, user, day), 1));
            }
            int presents = user.Presents.Count;
            Assert.Equal(7, Count(LogIn(state, user, 6), 1));
            Assert.Equal(presents, user.Presents.Count);
            JObject eighth = LogIn(state, user, 12);
            Assert.Equal(1, Count(eighth, 1));
            Assert.Equal(0, (int)eighth["is_comeback"]);
            Assert.Empty((JObject)eighth["comeback_bonus_master"]);
            Assert.DoesNotContain(eighth["login_bonus_masters"], b => (int)b["id"] == 2);

            JObject back = LogIn(state, user, 19);
            Assert.Equal(1, (int)back["is_comeback"]);
            Assert.Equal(1, Count(back, 2));
            Assert.Equal(3, Count(LogIn(state, user, 21), 2));
            Assert.Equal(0, (int)LogIn(state, user, 22)["is_comeback"]);
        }
    }
}
