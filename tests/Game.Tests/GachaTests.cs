// The gacha, run as a returning user runs it from the footer's Button 4: the drop rates, a free single draw of the
// normal gacha and a ten-card draw of the box gacha through the production to their results, the draw again refused
// when the stones run short and a draw refused while the card box is full, a coin gacha's confirm dialogs; then the
// rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using GalvaLin;
using GameServer;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class GachaTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        // The confirm dialog's OK, then the production: the arrow swiped up, taps until the result shows.
        private static void Draw(string button, UIScene.Id result)
        {
            Assert.Null(Touchscreen.Tap(button));
            Assert.Null(Touchscreen.Tap("Panel - Gacha/confirmDialog/OK"));
            Player.Await(() => Player.On(UIScene.Id.GachaProduction));
            Frames.Until(() => false, 3);
            Assert.Null(Touchscreen.Swipe("Arrow0", "up"));
            for (int i = 0; i < 30 && !Frames.Until(() => Player.On(result), 1); i++)
            {
                Touchscreen.Tap();
            }
            Player.Await(() => Player.On(result));
        }

        [Fact]
        public void DrawsOfTheNormalAndBoxGachasUntilStonesOrTheCardBoxRunShort()
        {
            User user = Player.AtHome(u => u.Stone["possession_value_free"] = 55);
            int cards = user.Cards.Count;
            Assert.Null(Touchscreen.Tap("Button 4"));
            Player.Await(() => Player.On(UIScene.Id.Gacha) && Player.Shows("【Paladin】 Crusader"));
            Assert.Null(Touchscreen.Tap("Rates"));
            Player.Await(() => Player.On(UIScene.Id.GachaOverview) && Player.Shows("probText: 4.000％") && Player.Shows("probText: 25.000％"));
            Assert.Null(Touchscreen.Tap("Panel - GachaOverview/Close"));
            Player.Await(() => Player.On(UIScene.Id.Gacha));

            Draw("SingleGo", UIScene.Id.GachaResult);
            Assert.Equal(cards + 1, user.Cards.Count);
            Assert.Equal(55, (int)user.Stone["possession_value_free"]);
            Assert.Null(Touchscreen.Tap("Panel - GachaResult/Close"));
            Player.Await(() => Player.On(UIScene.Id.Gacha));
            for (int i = 0; i < 3; i++)
            {
                Assert.Null(Touchscreen.Tap("rightBannerArrow"));
                Frames.Until(() => false, 1);
            }
            Player.Await(() => Player.Shows("Box_continuance_stone_value: 50"));
            // The box gacha's banner page, without a back button, closes back to it.
            Assert.Null(Touchscreen.Tap("Bunner"));
            Player.Await(() => Player.On(UIScene.Id.NewsDetails));
            Assert.Null(Touchscreen.Tap("Panel - NewsDetails/Close"));
            Player.Await(() => Player.On(UIScene.Id.Gacha) && Player.Shows("Box_continuance_stone_value: 50"));
            Draw("BoxContinueGo", UIScene.Id.GachaResult10);
            Assert.Equal(cards + 11, user.Cards.Count);
            Assert.Equal(5, (int)user.Stone["possession_value_free"]);
            Assert.Null(Touchscreen.Tap("Panel - GachaResult10/Continue"));
            Player.Await(() => Player.Shows("必要数に達していません"));
            Assert.Equal(cards + 11, user.Cards.Count);

            user.Status["card_max_number"] = cards + 11;
            Assert.Null(Touchscreen.Tap("Panel - PopupMessageQuestion/view/buttonsContainer/CancelBt"));
            Assert.Null(Touchscreen.Tap("Button 1"));
            Player.Await(() => Player.On(UIScene.Id.Main));
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap("Button 4"));
            Player.Await(() => Player.On(UIScene.Id.Gacha) && Player.Shows("Box_one_shot_stone_value"));
            Assert.Null(Touchscreen.Tap("BoxSingleGo"));
            Player.Await(() => Player.Shows("カード所持数が最大です"));
            Assert.Equal(cards + 11, user.Cards.Count);
        }

        // A normal gacha paid in link coins: the confirm dialogs of its page and of each result's draw again show the
        // coins before and after the draw.
        [Fact]
        public void ACoinGachasConfirmDialogsShowTheCoinsBeforeAndAfter()
        {
            Player.AtHome(u =>
            {
                u.Status["money"] = 1000;
                Start.Boot.Server.State.Gacha["gachas"][2]["master"]["resource_spend__item_type_masters_id"] = 1;
            });
            Assert.Null(Touchscreen.Tap("Button 4"));
            Player.Await(() => Player.On(UIScene.Id.Gacha) && Player.Shows("【Paladin】 Crusader"));
            Assert.Null(Touchscreen.Tap("rightBannerArrow"));
            Player.Await(() => Player.Shows("possessionSpendItemNum: 1000"));
            Assert.Null(Touchscreen.Tap("SingleGo"));
            Assert.True(Player.Shows("confirmSpendItem: 所持リンクコイン") && Player.Shows("confirmPossession: 1000 ⇒ 990"), Touchscreen.Screen());

            Draw("SingleGo", UIScene.Id.GachaResult);
            Assert.Null(Touchscreen.Tap("Panel - GachaResult/Continue"));
            Assert.True(Player.Shows("confirmPossession: 990 ⇒ 980"), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Panel - GachaResult/confirmDialog/Cancel"));
            Assert.Null(Touchscreen.Tap("Panel - GachaResult/Close"));
            Player.Await(() => Player.On(UIScene.Id.Gacha));
            Draw("ContinueGo", UIScene.Id.GachaResult10);
            Assert.Null(Touchscreen.Tap("Panel - GachaResult10/Continue"));
            Assert.True(Player.Shows("confirmPossession: 890 ⇒ 790"), Touchscreen.Screen());
        }

        // The drop rates: a card's share of its group's share, per rarity from the highest.
        [Fact]
        public void RatesAreTheGroupsShareOfTheCardsShareByRarity()
        {
            Func<int, int, int, object> card = (id, rarity, priority) => new Dictionary<string, object> { { "card_masters_id", (long)id }, { "name_01", "c" + id },
                { "name_02", "" }, { "rarity_type_masters_id", (long)rarity }, { "level", 1L }, { "priority", (long)priority } };
            Func<int, int, object[], object> group = (id, priority, list) => new Dictionary<string, object> { { "gacha_card_priority_masters_group_id", (long)id },
                { "priority", (long)priority }, { "card_priority_info_list", list.ToList() } };
            var rates = new GachaCardList(new Dictionary<string, object> { { "group_priority_info_list", new List<object> {
                group(1, 75, new[] { card(1, 5, 1), card(2, 5, 2) }), group(2, 25, new[] { card(3, 8, 4), card(4, 5, 1) }) } } });
            Assert.Equal(new[] { 8, 5 }, rates.RarityGroupList.Keys.ToArray());
            Assert.Equal(20f, rates.RarityGroupList[8][0].percent, 3);
            Assert.Equal(new[] { 25f, 50f, 5f }, rates.RarityGroupList[5].Select(c => (float)Math.Round(c.percent, 3)).ToArray());
        }

        // A continuous draw paid in money or gacha points draws what the player can pay for, from 2 to 10; a step-up
        // gacha past its last step ends (1), stays on the last (2) or starts again (3).
        [Fact]
        public void ContinuousDrawCountsAndStepsAfterTheLast()
        {
            var master = new GachaMasterData { resource_spend__item_type_masters_id = 1, spend_value = 300 };
            foreach (var c in new[] { Tuple.Create(10000, 10), Tuple.Create(1000, 3), Tuple.Create(100, 2) })
            {
                UserStatusManager.Instance.UserStatusModel.Money = c.Item1;
                master.UpdateSpendValueCount();
                Assert.Equal(c.Item2, master.continuity_lottery_count);
                Assert.Equal(c.Item2 * 300, master.continuity_spend_value);
            }

            var steps = new List<object>(Enumerable.Range(1, 3).Select(n => new Dictionary<string, object> { { "id", (long)n }, { "gacha_count", (long)n },
                { "group_id", 1L }, { "spend_value", 5L * n }, { "continuity_lottery_count", (long)n }, { "description_text", "" } }));
            Func<int, int, int?> step = (after, played) =>
            {
                var stepUp = new StepUpGachaMasterData();
                stepUp.init(new Dictionary<string, object> { { "id", 1L }, { "name", "s" }, { "resource_spend__item_type_masters_id", 2L }, { "event_point_masters_id", 0L },
                    { "spend_value", 5L }, { "step_up_gacha_group_masters_group_id", 1L }, { "after_final_step_type", (long)after } }, steps);
                var data = stepUp.getGachaGroupData(played);
                return data == null ? (int?)null : data.gacha_count;
            };
            Assert.Equal(2, step(1, 1));
            Assert.Null(step(1, 3));
            Assert.Equal(3, step(2, 5));
            Assert.Equal(1, step(3, 3));
            Assert.Equal(3, step(3, 5));
        }

        // The banner arrows stay where they stand when the view shows before its first Display has saved them.
        [Fact]
        public void TheBannerArrowsStayPutUntilTheFirstDisplay()
        {
            EngineLoop.Reset();
            var root = new UnityEngine.GameObject("view");
            root.SetActive(false);
            var view = root.AddComponent<GachaTopView>();
            view.leftBannerArrow = new UnityEngine.GameObject("leftBannerArrow");
            view.rightBannerArrow = new UnityEngine.GameObject("rightBannerArrow");
            view.leftBannerArrow.transform.position = new UnityEngine.Vector3(-3f, 0f, 0f);
            view.rightBannerArrow.transform.position = new UnityEngine.Vector3(3f, 0f, 0f);
            root.SetActive(true);
            Assert.Equal(new[] { -3f, 3f }, new[] { view.leftBannerArrow.transform.position.x, view.rightBannerArrow.transform.position.x });
        }
    }
}
