// The present box job, run as a returning user runs it from home: the limited and unlimited tabs, the type filter,
// one present received, then all of a box, where the one past what the player may hold stays.
using System;
using System.Linq;
using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class PresentTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static int Received(User user)
        {
            return user.Presents.Count(p => (int)p["receipt_flag"] == 1);
        }

        [Fact]
        public void PresentsAreReceivedOneAndAllWithinWhatThePlayerMayHold()
        {
            User user = Player.AtHome();
            Assert.Null(Touchscreen.Tap("Panel - Main/PresentBox"));
            // The limited box first: the item and the stones, each with its closing time.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PresentBox) && Player.Shows("PresentView#2/quantityText: ×10")));
            Assert.Contains("PresentView#1/limitText: 2099-12-31 23:59:59", Touchscreen.Screen());
            Assert.Contains("limitedBatch/count: 2", Touchscreen.Screen());
            Assert.Contains("unlimitedBatch/count: 5", Touchscreen.Screen());

            Assert.Null(Touchscreen.Tap("unlimitedToggle"));
            Assert.True(Frames.Until(() => Player.Shows("PresentView#5/messageText: Login bonus")));
            Assert.Null(Touchscreen.Tap("PresentView#1/receiveBt"));
            Assert.True(Frames.Until(() => Player.Shows("プレゼントを受け取りました。")));
            Assert.Equal(15000, (int)user.Status["money"]);
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PresentBox) && Player.Shows("unlimitedBatch/count: 4") && Player.Shows("coins: 15000")));

            // The filter shows the cards alone, then everything again.
            Assert.Null(Touchscreen.Tap("Filter"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PresentBoxPopup)));
            Assert.Null(Touchscreen.Tap("ToggleCard"));
            Assert.Null(Touchscreen.Tap("Panel - PresentBoxPopup/OK"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PresentBox) && Player.Shows("PresentView/quantityText: ×1")));
            Assert.DoesNotContain("×100", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Filter"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PresentBoxPopup)));
            Assert.Null(Touchscreen.Tap("ToggleAll"));
            Assert.Null(Touchscreen.Tap("Panel - PresentBoxPopup/OK"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PresentBox) && Player.Shows("PresentView#4/")));

            // All of the unlimited box: the 100000 stones would go past the 100000 the player may hold and stay.
            int cards = user.Cards.Count;
            Assert.Null(Touchscreen.Tap("ReceiveAll"));
            Assert.True(Frames.Until(() => Player.Shows("3通のプレゼントを受け取りました。\\n1通のプレゼントが受け取れませんでした。")));
            Assert.Equal(4, Received(user));
            Assert.Equal(cards + 1, user.Cards.Count);
            Assert.Equal(100, (int)user.Status["gacha_point"]);
            Assert.Equal(50, (int)user.Stone["possession_value_free"]);
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => Player.Shows("PresentView/quantityText: ×100000") && Player.Shows("unlimitedBatch/count: 1")));
            Assert.False(UnityEngine.GameObject.Find("PresentView/receiveBt").GetComponent<UnityEngine.UI.Button>().interactable);

            // The limited box: both fit.
            Assert.Null(Touchscreen.Tap("limitedToggle"));
            Assert.Null(Touchscreen.Tap("ReceiveAll"));
            Assert.True(Frames.Until(() => Player.Shows("2通のプレゼントを受け取りました。")));
            Assert.Equal(60, (int)user.Stone["possession_value_free"]);
            Assert.Equal(4, (int)user.Items.First(i => (int)i["item_type_masters_id"] == 6 && (int)i["masters_id"] == 1)["possession_number"]);
        }
    }
}
