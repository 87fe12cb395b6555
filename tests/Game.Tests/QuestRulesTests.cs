// The rules the quest list rests on: the main groups newest first with the hard ones apart, the event tab's list
// feeding each kind; a chapter's AE cost after a campaign, at least one, shown red when the player has less.
using System;
using System.Collections.Generic;
using System.Linq;
using AW_GameDefine;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Exercises the quest models and ChapterElement directly from hand-built dictionaries, with no
    /// boot, server or screen navigation.
    /// </summary>
    [Collection("EngineLoop")]
    public class QuestRulesTests
    {
        /// <summary>
        /// Ids are stored as long, as parsed JSON numbers are. The group key is passed in because
        /// each list kind names its group field differently.
        /// </summary>
        private static Dictionary<string, object> Mission(int id, string groupKey, int group)
        {
            var mission = new Dictionary<string, object> { { "id", (long)id }, { groupKey, (long)group }, { "name", "m" + id }, { "description_detail", "" },
                                                            { "open_datetime", "2017-01-01 00:00:00" } };
            // Each listed field is set to 1, so the record carries all of them.
            foreach (string key in new[] { "within_number", "difficulty", "stage_masters_id", "wave_total_number", "limit_turn_number", "spend_stamina",
                                           "first_clear_reward_masters_group_id", "task_masters_group_id", "grant_exp", "grant_friendship_point",
                                           "opening_scenario_masters_id", "ending_scenario_masters_id", "enemy_appearance_masters_group_id", "attribute_masters_id" })
            {
                mission[key] = 1L;
            }
            return mission;
        }

        /// <summary>
        /// The window from 2020 to 2099 keeps the group open now. The extra keys are written after
        /// the defaults, so a duplicate key replaces the default value.
        /// </summary>
        private static Dictionary<string, object> Group(string name, Dictionary<string, object> extra, params Dictionary<string, object>[] missions)
        {
            var group = new Dictionary<string, object> { { "group_name", name }, { "open_datetime", "2020-01-01 00:00:00" }, { "close_datetime", "2099-01-01 00:00:00" },
                                                         { "mission_list", missions.Cast<object>().ToList() } };
            foreach (var pair in extra)
            {
                group[pair.Key] = pair.Value;
            }
            return group;
        }

        [Fact]
        public void MainGroupsComeNewestFirstWithTheHardOnesApartAndTheEventListFeedsEachKind()
        {
            // Mode 1 groups are main groups and mode 2 groups are hard ones. Both mode 1 groups
            // have the same open times, so "two" coming before "one" depends only on their ids or
            // list order.
            var main = new QuestListModel { category = QuestListModel.Category.MAIN };
            var mode = new Func<long, Dictionary<string, object>>(m => new Dictionary<string, object> { { "mission_mode_type_masters_id", m } });
            main.init(new Dictionary<string, object> { { "main_mission_group_list", new List<object> {
                Group("one", mode(1), Mission(101, "main_mission_group_masters_id", 1)), Group("two", mode(1), Mission(201, "main_mission_group_masters_id", 2)),
                Group("one hard", mode(2), Mission(151, "main_mission_group_masters_id", 3)) } } });
            Assert.Equal(new[] { "two", "one" }, main.quest_models.Cast<MainQuestModel>().Select(q => q.title));
            Assert.Equal("one hard", ((MainQuestModel)main.hard_quest_models.Single()).title);
            // The chapter list's group id (2) is read from the mission's
            // main_mission_group_masters_id, which shows that "two" came first.
            Assert.Equal(2, ((MainQuestModel)main.quest_models[0]).chapterListModel.main_mission_group_masters_id);

            // Each event kind has its own list key and mission group key. Only the time-limited
            // group carries a term id and a start and end window.
            var events = new Dictionary<string, object>
            {
                { "weekday_mission_group_list", new List<object> { Group("daily", new Dictionary<string, object>(), Mission(2001, "weekday_mission_group_masters_id", 7)) } },
                { "time_limited_mission_group_list", new List<object> { Group("festival", new Dictionary<string, object> {
                    { "time_limited_mission_group_masters_id", 4L }, { "time_limited_mission_term_masters_id", 9L },
                    { "start_datetime", "2020-02-01 00:00:00" }, { "end_datetime", "2020-02-29 23:59:59" } }, Mission(3001, "term_mission_group_masters_id", 4)) } },
                { "event_drop_mission_group_list", new List<object> { Group("drop", new Dictionary<string, object>(), Mission(4001, "event_drop_mission_group_masters_id", 5)) } },
                { "event_point_mission_group_list", new List<object> { Group("point", new Dictionary<string, object>(), Mission(5001, "event_point_mission_group_masters_id", 6)) } },
            };
            var model = new MainQuestSelectionModel();
            model.EventMissionListInit(events);
            // questListModels is keyed by kind: "Weekday", "TimeLimit", "EventDrop" and
            // "EventPoint".
            Assert.Equal(7, ((WeekdayQuestModel)model.questListModels["Weekday"].quest_models.Single()).chapterListModel.weekday_mission_group_masters_id);
            // The group-level term id and window must be copied onto the single term chapter.
            var term = (TermChapterModel)((TermQuestModel)model.questListModels["TimeLimit"].quest_models.Single()).chapterListModel.chapterModels.Single();
            Assert.Equal(new[] { 4, 9 }, new[] { term.time_limited_mission_group_masters_id, term.time_limited_mission_term_masters_id });
            Assert.Equal(new[] { "2020-02-01 00:00:00", "2020-02-29 23:59:59" }, new[] { term.start_datetime, term.end_datetime });
            Assert.Equal(5, ((EventDropQuestModel)model.questListModels["EventDrop"].quest_models.Single()).chapterListModel.event_drop_mission_group_masters_id);
            Assert.Equal(QuestModel.type.EVENT_POINT, model.questListModels["EventPoint"].quest_models.Single().type_id);
            Assert.Equal(AW_API_PostCreate.PostCreate.MissionType.Period, term.chapter_type);
        }

        /// <summary>
        /// The cost is checked against a stamina of 10. For example, 30 at 50% gives 15, which is
        /// shown red; 8 at 50% gives 4, which is not red; 1 at 10% gives 0.1, which is raised to
        /// the minimum of 1.
        /// </summary>
        [Theory]
        [InlineData(30, 0, "消費ＡＥ30", true)]
        [InlineData(30, 50, "消費ＡＥ15", true)]
        [InlineData(8, 50, "消費ＡＥ4", false)]
        [InlineData(1, 10, "消費ＡＥ1", false)]
        public void AChaptersAeCostFollowsTheCampaignIsAtLeastOneAndIsRedWhenShort(int spend, int campaign, string shown, bool red)
        {
            // The row is built by hand, and each difficulty image gets a Text child before Display
            // runs.
            EngineLoop.Reset();
            var row = new GameObject("row").AddComponent<ChapterElement>();
            Prefabs.FillBlankReferences(row.gameObject);
            foreach (Image level in new[] { row.more_easy, row.easy, row.normal, row.hard, row.very_hard, row.extream })
            {
                new GameObject("Text", typeof(Text)).transform.SetParent(level.transform);
            }
            UserLoginManager.Instance.TutorialEnd = 1;
            // This 10 is the stamina the cost is compared with to decide the red colour.
            UserStatusManager.Instance.UserStatusModel.IngameNowStamina = 10;
            // A campaign value of 0 passes null instead of an empty dictionary, which tests
            // Display's no-campaign path.
            var campaigns = campaign == 0 ? null : new Dictionary<GameDefine.CampaignType, int> { { GameDefine.CampaignType.MissionAE, campaign } };
            row.Display(new ChapterModel { name = "quest", spend_stamina = spend }, null, true, campaigns);
            Assert.Equal(shown, row.stamina_txt.text);
            // Red must appear exactly when the shown cost is more than the stamina of 10.
            Assert.Equal(red, row.stamina_txt.color == Color.red);
        }
    }
}
