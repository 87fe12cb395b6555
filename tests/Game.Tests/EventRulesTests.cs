// The rules the events rest on: an event's button while it is announced, home opening it by itself while it is held,
// once a day; the point event's ranking rewards grouped by rank band in rank order, gold, silver, then copper; a raid
// boss's timer counting down to its limit, then stopped.
using System;
using System.Collections.Generic;
using System.Linq;
using AW_GameTimeManager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class EventRulesTests
    {
        /// <summary>
        /// Builds one event term row shaped like a server row, with ids as longs and every date at
        /// midnight; id and masters_id share one value.
        /// </summary>
        private static Dictionary<string, object> Term(int type, int id, string announceOpen, string open, string close, string announceClose)
        {
            return new Dictionary<string, object> { { "id", (long)id }, { "event_type_masters_id", (long)type }, { "masters_id", (long)id },
                { "announce_open_datetime", announceOpen + " 00:00:00" }, { "event_open_datetime", open + " 00:00:00" },
                { "event_close_datetime", close + " 00:00:00" }, { "announce_close_datetime", announceClose + " 00:00:00" } };
        }

        [Fact]
        public void AnEventIsAnnouncedInItsAnnouncementAndOpensFromHomeWhileHeldOnceADay()
        {
            EngineLoop.Reset();
            // Points the game's data directory at a new temporary folder, so nothing stored by an
            // earlier run is read here.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            // 2030-06-15 12:00 in Japan.
            GameTimeManager.Instance.SaverTime = new DateTimeOffset(2030, 6, 15, 3, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
            // At noon on the 15th, 901 is held, 902 is only announced, 903 closed at midnight but
            // is still announced, 904's announcement closed at midnight, and 905's announcement
            // starts on the 17th.
            EventTermManager.Instance.Init(new List<object>
            {
                Term(1, 901, "2030-06-01", "2030-06-01", "2030-06-30", "2030-07-05"),  // held
                Term(2, 902, "2030-06-10", "2030-06-20", "2030-06-30", "2030-07-05"),  // announced, not yet held
                Term(3, 903, "2030-06-01", "2030-06-01", "2030-06-15", "2030-06-20"),  // closed at midnight, still announced
                Term(4, 904, "2030-05-01", "2030-05-01", "2030-05-31", "2030-06-15"),  // announcement closed at midnight
                Term(1, 905, "2030-06-17", "2030-06-17", "2030-06-30", "2030-07-05"),  // announced from the day after tomorrow
            });
            // Only terms whose announcement spans the current time are listed, so 904 and 905 drop
            // out; the other three come in the order the sort gives.
            Assert.Equal(new[] { 902, 901, 903 }, EventTermManager.Instance.GetAnounceSortData().Select(t => t.masters_id).ToArray());
            // GetFirstShow maps event type to the held events not yet opened today. Only type 1
            // with 901 qualifies: 902 opens on the 20th, 903 closed at midnight, and 905 has not
            // begun.
            Assert.Equal(new[] { 1 }, EventTermManager.Instance.GetFirstShow().Keys.ToArray());
            Assert.Equal(new[] { 901 }, EventTermManager.Instance.GetFirstShow()[1].ToArray());
            // Marking 901 as shown today removes it, and with it the only type, from GetFirstShow.
            EventTermManager.Instance.setFirstShow(1, 901);
            Assert.Empty(EventTermManager.Instance.GetFirstShow());
            // The game's day turns at four in the morning: at 03:00 the next day it is still the same day, at 05:00 not.
            GameTimeManager.Instance.SaverTime = new DateTimeOffset(2030, 6, 15, 18, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
            Assert.Empty(EventTermManager.Instance.GetFirstShow());
            // 20:00 UTC is 05:00 in Japan, past the turn, so 901 is offered again.
            GameTimeManager.Instance.SaverTime = new DateTimeOffset(2030, 6, 15, 20, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
            Assert.Equal(new[] { 901 }, EventTermManager.Instance.GetFirstShow()[1].ToArray());
        }

        /// <summary>
        /// One ranking band from rank_num_upper down to rank_num_lower, rewarding an item of type 2
        /// in the given quantity.
        /// </summary>
        private static Dictionary<string, object> Band(int upper, int lower, int quantity)
        {
            var reward = new Dictionary<string, object> { { "item_type_masters_id", 2L }, { "masters_id", 0L }, { "quantity", (long)quantity },
                                                          { "card_level", 0L }, { "card_skill_level", 0L } };
            return new Dictionary<string, object> { { "rank_num_upper", (long)upper }, { "rank_num_lower", (long)lower }, { "achieved_flag", 0L }, { "reward", reward } };
        }

        [Fact]
        public void RankingRewardsAreGroupedByBandInRankOrderGoldSilverThenCopper()
        {
            EngineLoop.Reset();
            var controller = new GameObject("rewards").AddComponent<PointEventRankingRewardController>();
            Prefabs.FillBlankReferences(controller.gameObject);
            PointEventRankingRewardView template = controller.itemTemplate;
            template.rewardItemList = new List<PointEventRankingRewardView.RewardItemInfo>();
            // Each font is named for its style, so a row's font name shows which of the three
            // styles it got.
            template.pointLankAFont = new Font("gold");
            template.pointLankBFont = new Font("silver");
            template.pointLankCFont = new Font("copper");
            var model = new PointEventRankingRewardListModel();
            // Five bands are given out of order, two of them for rank 1 alone (quantities 50 and
            // 1). The rows come out as 1, 2, 4, 11: sorted by upper rank, with both rank-1 bands
            // in one row.
            model.init(new Dictionary<string, object> { { "rank_num", 7L }, { "ranking_rewards", new List<object> {
                Band(11, 50, 5), Band(4, 10, 10), Band(1, 1, 50), Band(2, 3, 30), Band(1, 1, 1) } } });
            controller.Dispatch(model);

            var rows = controller.itemOrigin.Cast<Transform>().Select(t => t.GetComponent<PointEventRankingRewardView>()).ToList();
            Assert.Equal(new[] { "1", "2", "4", "11" }, rows.Select(r => r.rankNumUpper.text).ToArray());
            // The first row takes gold, the second silver, and the rows for 4 and 11 both take
            // copper.
            Assert.Equal(new[] { "gold", "silver", "copper", "copper" }, rows.Select(r => r.rankNumUpper.font.name).ToArray());
            // A band of one rank shows no lower end.
            Assert.Equal(new[] { false, true, true, true }, rows.Select(r => r.rankNumLower.gameObject.activeSelf).ToArray());
            // The user's own rank, 7, from rank_num, is shown apart from the bands.
            Assert.Equal("7", controller.eventRanking.text);
        }
    

        /// <summary>
        /// Builds a row with each space-separated key set to 0L, for fields whose values the test
        /// does not check.
        /// </summary>
        private static Dictionary<string, object> Zeros(string keys)
        {
            return keys.Split(' ').ToDictionary(k => k, k => (object)0L);
        }

        [Fact]
        public void ARaidBossesTimerCountsDownToItsLimitThenStops()
        {
            EngineLoop.Reset();
            // Switched on only for this test and switched back off in finally, so it does not
            // carry into other tests in the collection.
            AssetBundles.AssetBundleManager.LoadingDataResources = true;
            try
            {
                new GameObject("assets").AddComponent<AssetBundles.AssetBundleManager>();
                var row = new GameObject("row").AddComponent<RaidEventTopListItemView>();
                Prefabs.FillBlankReferences(row.gameObject);
                var summary = Zeros("id event_raid_masters_id event_raid_boss_masters_id user_masters_id now_hp withdrawal_flag");
                summary["discover_datetime"] = "2030-06-15 11:00:00";
                summary["limit_datetime"] = "2030-06-15 13:30:05";
                var group = Zeros("id group_id avatar_type_masters_id attribute_type_masters_id event_raid_stage_masters_group_id time_limit_seconds effective_seconds priority");
                group["name"] = "Boss";
                var model = new RaidEventTopListModel();
                model.init(new Dictionary<string, object> { ["event_raid_boss_summary"] = summary, ["event_raid_boss_group_master"] = group, ["attack_count"] = 0L,
                    ["discover_user_name"] = "Aoi", ["event_raid_boss_master"] = Zeros("id group_id level hp attack defense agility attack_wait normal_attack_add_wait "
                        + "add_wait_correction_value skill_store_turn_number target_type_masters_id skill_store_rate defense_rate card_skill_masters_id card_ability_masters_id "
                        + "event_raid_join_reward_masters_group_id event_raid_discover_reward_masters_group_id event_raid_mvp_reward_masters_group_id") });
                // Now is 12:00 and the limit is 13:30:05, so 1 h 30 min 5 s remain, shown as
                // 01:30:05.
                model.Now_Date = new DateTime(2030, 6, 15, 12, 0, 0);
                row.Display(model);
                Assert.Equal("01:30:05", row.time_.text);
                // One second before the limit the row shows 00:00:01 and is still active.
                row.UpdateRemainsTime(new DateTime(2030, 6, 15, 13, 30, 4));
                Assert.Equal("00:00:01", row.time_.text);
                Assert.False(row.Inactive_Flag);
                // Past its limit the row is done: its timer stays and counts no more.
                row.UpdateRemainsTime(new DateTime(2030, 6, 15, 13, 30, 6));
                // One second past the limit the row becomes inactive.
                Assert.True(row.Inactive_Flag);
                // A counting timer would show 01:30:05 again for this earlier time; it keeps
                // 00:00:01, so it has stopped.
                row.UpdateRemainsTime(new DateTime(2030, 6, 15, 12, 0, 0));
                Assert.Equal("00:00:01", row.time_.text);
            }
            finally
            {
                AssetBundles.AssetBundleManager.LoadingDataResources = false;
            }
        }
    }
}
