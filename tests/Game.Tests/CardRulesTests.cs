// The rules the card and armament jobs rest on: a card's status by its level and friendship; with the constant master's corrections set apart so that each counts:
// a card fusion's exp, skill exp and cost and an armament fusion's exp and cost; the limit break's base candidates (a
// duplicate of the group, or a limit-break card of the colour and rarity, the one below for an awakened card); the
// armament fusion's recommended materials (level 1, the lowest rarity, out of the decks, within the money).
using System;
using System.Collections.Generic;
using System.Linq;
using AW_MasterManager;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class CardRulesTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static JToken Master(string table, string rows, int id)
        {
            return Start.Boot.Server.State.Masters[table][rows].First(m => (int)m["id"] == id);
        }

        private static UserCardModel Card(int master, int level, int overlap, int skillLevel = 1)
        {
            var cardModel = new CardModel(MasterManager.Instanse.CardMaster[master], master, overlap);
            return new UserCardModel { CardId = master, CardModel = cardModel, Level = level, OverlapCount = overlap, SkillLevel = skillLevel };
        }

        [Fact]
        public void StatusGrowsWithTheLevelToTheMasterMaximumAndFriendshipRaisesTheGrowth()
        {
            Player.AtHome();
            // The vanguard: HP 500 at level 1, 1500 at its maximum level 30; friendship 100 adds half the growth.
            Func<int, int, int, int> hp = (master, level, friendship) => new AW_DataClasses.UserCardList(new Dictionary<string, object> {
                { "card_info_list", new List<object> { new Dictionary<string, object> { { "user_cards_id", 1 }, { "card_masters_id", master },
                    { "name_01", "" }, { "name_02", "" }, { "exp", 0 }, { "level", level }, { "friendship_point", friendship }, { "skill_exp", 0 },
                    { "skill_level", 1 }, { "overlap_count", 0 }, { "protection_flag", 0 }, { "get_datetime", "" } } } } }).List[1].hp;
            Assert.Equal(new[] { 500, 1500, 2000, 1103, 0 }, new[] { hp(1, 1, 0), hp(1, 30, 0), hp(1, 30, 100), hp(1, 15, 50), hp(99, 30, 0) });
        }

        [Fact]
        public void FusionExpAndCostFollowLevelOverlapRaritySkillAndTheirCorrections()
        {
            Player.AtHome(u =>
            {
                JToken constant = Start.Boot.Server.State.Masters["MST_CONSTANT"]["constant_master"];
                foreach (string kind in new[] { "card", "ea" })
                {
                    constant[kind + "_combine_level_correction_value"] = 0.5;
                    constant[kind + "_combine_material_overlap_count_correction_value"] = 2.0;
                    constant[kind + "_combine_material_level_correction_value"] = 3.0;
                }
                constant["card_combine_material_evolution_correction_value"] = 1.5;
                constant["card_combine_card_skill_exp_base_value"] = 4;
                constant["card_combine_card_skill_correction_value"] = 2.0;
                Master("MST_CARD", "card_masters", 1)["combine_grant_card_skill_exp"] = 0;
            });

            // Base exp 100 (common) and 200 (its awakening, an even rarity): 100 + 100 × 2 levels × 0.5, and
            // (200 + 200 × 2 breaks × 2) × 1.5; the cost is 100 a base level and 50 × level × 3 a material.
            var materials = new List<UserCardModel> { Card(1, 3, 0, 3), Card(2, 1, 2), Card(3, 2, 0) };
            Assert.Equal(200 + 1500 + 150, UISceneFusion.GetExp(materials));
            Assert.Equal(400 + 450 + 150 + 300, UISceneFusion.GetSpendMoney(Card(1, 4, 0), materials));
            // Skill exp from materials of the base's skill alone: 4 + 2 × 2 skill levels (the master grants none), then the
            // master's own grant.
            Assert.Equal(8 + 1, UISceneFusion.GetSkillExp(Card(1, 4, 0), materials));

            // Armaments: base exp 50 and 100 by rarity, with no awakening correction.
            Func<int, int, int, UserEnhancedArmorModel> armament = (master, level, overlap) => new UserEnhancedArmorModel(
                new AW_DataClasses.UserEnhancedArmament.EquipList { equip_masters_id = master, level = level, overlap_count = overlap });
            var armaments = new[] { armament(1, 3, 0), armament(2, 1, 2) };
            Assert.Equal(100 + 500, Utils.GetEACombineBaseExp(armaments));
            Assert.Equal(400 + 450 + 150, Utils.GetEACombineSpentValue(armament(2, 4, 0), armaments));
            Assert.Equal(0, Utils.GetEACombineSpentValue(armament(2, 4, 0), new UserEnhancedArmorModel[0]));
        }

        [Fact]
        public void LimitBreakBasesHaveADuplicateOrALimitBreakCardOfTheirColourAndRoomToBreak()
        {
            Player.AtHome(u =>
            {
                // The new user's cards: 1 a common alone with the limit-break card 7 of its colour, 5 (made an awakened card
                // of that colour in a group of its own) alone, 2 and 6 of one group (2 at its last break), 3 and 8 of another,
                // 4, 9 and 10 alone of other colours.
                Master("MST_CARD", "card_masters", 2)["card_group_id"] = 20;
                u.Cards.First(c => (int)c["user_cards_id"] == 5)["card_masters_id"] = 2;
                u.Cards.First(c => (int)c["user_cards_id"] == 2)["overlap_count"] = 4;
            });
            CardLimitBreakTests.OpenBasePicker();
            var select = (PushLimitsSelectModel)typeof(PushLimitsSelectScene).GetField("model_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(UnityEngine.Object.FindObjectOfType<PushLimitsSelectScene>());
            Assert.Equal(new[] { 2, 4, 7, 9, 10 }, select.exclude.Select(c => c.UserCardId).OrderBy(id => id));
        }

        [Fact]
        public void RecommendedArmamentsAreFreeLevelOneCommonsWithinTheMoney()
        {
            Player.AtHome(u => u.EnhancedArmaments.Add(new JObject { ["user_equip_id"] = 7, ["equip_masters_id"] = 1, ["level"] = 2, ["exp"] = 100, ["overlap_count"] = 0 }));
            ArmamentTests.OpenFusionOfTheShield();
            var fusion = UnityEngine.Object.FindObjectOfType<AddArmorFusionController>();

            // The common blades 2 and 3: not 1 (in a deck), 7 (level 2), the shields and the lance (rarer).
            Assert.Null(Touchscreen.Tap("recommendButton"));
            Assert.Equal(new[] { 2, 3 }, fusion.model.EnhancedsSelected.Select(a => a.Id).OrderBy(id => id));
            Assert.True(Player.Shows("spendValue: 400"));

            // 380 coins pay the base's 300 and one blade's 50.
            UserStatusManager.Instance.UserStatusModel.Money = 380;
            Assert.Null(Touchscreen.Tap("recommendButton"));
            Assert.Single(fusion.model.EnhancedsSelected);
            UserStatusManager.Instance.UserStatusModel.Money = 340;
            Assert.Null(Touchscreen.Tap("recommendButton"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("所持金が足りません。"));
        }
    }
}
