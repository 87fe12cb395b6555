// The shop's stone uses, run as a returning user runs them from the footer's shop: stamina and battle stamina
// recovered with stones (refused while full), the card and armament boxes extended (refused when stones are short;
// free stones are spent first).
using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class StoneShopTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        // A button's question popup answered OK, then the popup that follows.
        private static void Buy(string button, string answer)
        {
            Assert.Null(Touchscreen.Tap(button));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessageQuestion)));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => Player.Shows(answer)), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap(answer.Contains("しました") ? "CloseBt" : "OkBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Shop)));
        }

        // A screen that reads the player's stones afresh (the gacha top), then the footer's shop (the footer takes no
        // second tap within half a second).
        private static void ToShopThroughTheGacha()
        {
            foreach (var step in new[] { Tuple.Create("Button 4", UIScene.Id.Gacha), Tuple.Create("Button 5", UIScene.Id.Shop) })
            {
                Frames.Until(() => false, 1);
                Assert.Null(Touchscreen.Tap(step.Item1));
                Assert.True(Frames.Until(() => Player.On(step.Item2)));
            }
        }

        [Fact]
        public void StonesRecoverStaminaAndExtendTheBoxesUntilTheyRunShort()
        {
            User user = Player.AtHome(u => { u.Status["now_stamina"] = 3; u.Status["now_battle_stamina"] = 1; u.Status["card_max_number"] = 297; });
            Assert.Null(Touchscreen.Tap("Button 5"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Shop)));
            Buy("StaminaRecovery", "AE最大値の100％分を回復しました。");
            Assert.Equal(23, (int)user.Status["now_stamina"]);
            Assert.Equal(45, (int)user.Stone["possession_value_free"]);
            Assert.True(Frames.Until(() => Player.Shows("aeCurrent: 23") && Player.Shows("premiumCoins: 45")));
            Buy("StaminaRecovery", "AEが最大のため、\\n回復できませんでした。");
            Assert.Equal(45, (int)user.Stone["possession_value_free"]);
            Buy("BattleStaminaRecovery", "BE最大値の100％分を回復しました。");
            Assert.Equal(6, (int)user.Status["now_battle_stamina"]);

            int cards = (int)user.Status["card_max_number"], armaments = (int)user.Status["enhanced_armament_max_number"];
            Buy("CardExtension", "星屑石が不足しています");
            Assert.Equal(cards, (int)user.Status["card_max_number"]);
            user.Stone["possession_value"] = 80;
            ToShopThroughTheGacha();
            // The card box was three short of the constant master's largest: the popup says three were added.
            Buy("CardExtension", "カード枠の上限を3つ拡張しました。");
            Assert.Equal(300, (int)user.Status["card_max_number"]);
            Buy("AddArmorExtension", "強化外装枠の上限を5つ拡張しました。");
            Assert.Equal(armaments + 5, (int)user.Status["enhanced_armament_max_number"]);
            Assert.Equal(0, (int)user.Stone["possession_value_free"] + (int)user.Stone["possession_value"]);
            Buy("AddArmorExtension", "星屑石が不足しています");
            Assert.Equal(armaments + 5, (int)user.Status["enhanced_armament_max_number"]);
        }

        // The server's own refusals: a full gauge, short stones, a box at the constant master's largest.
        [Fact]
        public void TheServerRefusesAFullGaugeShortStonesAndABoxAtItsLargest()
        {
            State state = new Server().State;
            User user = state.CreateUser("Player", "dev");
            Func<string, int> buy = path => (int)Api.Call(state, path, new Dictionary<string, string> { { "uuid", user.Uuid } })["res"];
            Assert.Equal(-1, buy("shop/recover_stamina.php"));
            user.Status["now_stamina"] = 0;
            user.Stone["possession_value_free"] = 4;
            Assert.Equal(-3, buy("shop/recover_stamina.php"));
            Assert.Equal(0, (int)user.Status["now_stamina"]);
            user.Stone["possession_value_free"] = 1000;
            user.Status["card_max_number"] = 298;
            Assert.Equal(0, buy("shop/extend_card_max.php"));
            Assert.Equal(300, (int)user.Status["card_max_number"]);
            Assert.Equal(-1, buy("shop/extend_card_max.php"));
            Assert.Equal(940, (int)user.Stone["possession_value_free"]);
        }
    }
}
