// The novel player and the scenario album, run as their users run them: a quest's opening scenario played in
// the novel player (the typewriter, a tap to show a line whole and one to go on, the log, a skip to the next
// marker and past the last one, fast forward) to its end and on to the battle load; the album lists a seen
// scenario as new, replays its opening and ending (a character scenario's from its tab, then the main tab again),
// and refuses the replay during maintenance.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class NovelTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static string Line(string field)
        {
            return Touchscreen.Screen().Split('\n').FirstOrDefault(l => l.Contains("/DigitalNovelPlayer/" + field)) ?? string.Empty;
        }

        [Fact]
        public void AQuestsOpeningScenarioPlaysToItsEndAndTheAlbumReplaysIt()
        {
            var user = Player.AtHome();
            Assert.Null(Touchscreen.Tap("MainQuestSelection"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection) && Player.Shows("1-2 The Old Road")));
            Assert.Null(Touchscreen.Tap("ChapterElement#1"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendSelect) && Player.Shows("friend_name: Aoi")));
            Assert.Null(Touchscreen.Tap("FriendSelectCardView#1"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.QuestConfirmation) && Player.Shows("quest_title: 1-2 The Old Road")));
            Assert.Null(Touchscreen.Tap("StartBattleButton"));

            // The first line types itself out letter by letter, with its speaker; a tap shows it whole, the next goes on.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Scenario) && Player.Shows("NovelDialogue#3: The old\n")));
            Assert.Null(Touchscreen.Tap());
            Assert.True(Frames.Until(() => Player.Shows("NovelDialogue#3: The old road starts here."), 0.3));
            Assert.Contains("nameplate: Aoi", Touchscreen.Screen());
            Assert.DoesNotContain("Top bar/", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("LogButton"));
            Assert.Contains("contentTemplate: Aoi\\n「The old road starts here.」\\n", Touchscreen.Screen());
            Frames.Until(() => false, 0.6);   // the log and the skipper take a tap each half second
            Assert.Null(Touchscreen.Tap("logPopup/Close"));
            Assert.True(Frames.Until(() => !Player.Shows("contentTemplate"), 1));
            Assert.Null(Touchscreen.Tap());
            Assert.True(Frames.Until(() => Player.Shows("NovelDialogue#2: A")));

            // Skip to the next marker while the second line types: the events before it are done at once (the line
            // goes to the log), and the last line comes in.
            Assert.Null(Touchscreen.Tap("SkipToMarker"));
            Assert.True(Frames.Until(() => Player.Shows("NovelDialogue#1: Then let us go.")));
            Assert.Null(Touchscreen.Tap("LogButton"));
            Assert.Contains("contentTemplate#2: A door slams somewhere\\ndown the street.\\n", Touchscreen.Screen());
            // No marker is left: the skip does nothing.
            Assert.Null(Touchscreen.Tap("SkipToMarker"));
            Assert.Contains("nameplate: Ren", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("FastForward"));
            Assert.Equal(4f, Time.timeScale);
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.BattleLoad)));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1, (int)user.Album["1_101_op"]);
            Assert.Equal("main_001_ed", BattleConnectManager.Instance.ending_scenario_masters_id);

        }

        [Fact]
        public void TheAlbumListsASeenScenarioAsNewAndReplaysItsOpeningAndEnding()
        {
            // Scenario 101 seen from its quest (the first view adds it to the album as new).
            var user = Player.AtHome();
            user.Album["1_101_op"] = 1;
            user.Album["2_201_op"] = 0;
            Assert.Null(Touchscreen.Tap("Menu"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Menu)));
            Assert.Null(Touchscreen.Tap("Album"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Album)));
            Assert.Null(Touchscreen.Tap("ScenarioSelection"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ScenarioSelection) && Player.Shows("quest_name: 1-2 The Old Road")));
            Assert.Contains("Title: チュートリアル", Touchscreen.Screen());
            Assert.DoesNotContain("1-1 The Gate", Touchscreen.Screen());
            var row = UnityEngine.Object.FindObjectsOfType<ScenarioChapterElement>().Single(e => e.quest_name.text == "1-2 The Old Road");
            Assert.True(row.IsNew());
            Assert.Equal(new[] { row.more_easy, row.att_atk }, new[] { row.more_easy, row.easy, row.normal, row.hard, row.very_hard, row.extream, row.att_all,
                row.att_atk, row.att_bar, row.att_def, row.att_jam, row.att_sup, row.att_tec, row.mission_clear_1, row.mission_clear_2, row.mission_clear_3 }
                .Where(i => i.gameObject.activeSelf));
            Assert.Null(Touchscreen.Tap("MainQuestListView/origin/DropDown(Clone)#1/Chapters/origin/ScenarioChapterElement"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("question: を再生しますか？")));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Scenario) && Player.Shows("NovelDialogue#3: The old")));
            Assert.Null(Touchscreen.Tap("FastForward"));
            Assert.True(Frames.Until(() => Player.Shows("NovelDialogue: The watchtower is in sight.")));
            Assert.Null(Touchscreen.Tap());
            Assert.Null(Touchscreen.Tap());
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ScenarioSelection), 30));
            Assert.False(row.IsNew());
            Assert.Equal(0, (int)user.Album["1_101_op"]);

            // One replayed from the character tab: back in the album, the list opens on the main tab again.
            Assert.Null(Touchscreen.Tap("CharQuestTab"));
            Assert.Null(Touchscreen.Tap("CharQuestListView/origin/DropDown(Clone)/Chapters/origin/ScenarioChapterElement"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("question: を再生しますか？")));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Scenario) && Player.Shows("NovelDialogue: A vanguard keeps every oath.")));
            Assert.Null(Touchscreen.Tap("FastForward"));
            Frames.Until(() => false, 5);
            Assert.Null(Touchscreen.Tap());
            Assert.Null(Touchscreen.Tap());
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ScenarioSelection), 30));
            Assert.True(Player.Shows("MainQuestTab: [on]") && Player.Shows("CharQuestTab: [off]"), Touchscreen.Screen());

            // During maintenance the replay is refused with the server's message.
            Start.Boot.Server.State.Maintenance = true;
            Assert.Null(Touchscreen.Tap("MainQuestListView/origin/DropDown(Clone)#1/Chapters/origin/ScenarioChapterElement"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage)));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Maintenance)));
            Assert.Contains("The server is under maintenance.", Touchscreen.Screen());
        }
    }
}
