// The quests, run as their users run them: from home to the quest list (its tabs, the hard mode, the groups
// opened so far with their cleared and new chapters), a chapter's details, a helper, the confirmation's decks,
// the start refused while AE is short, and a start handed on to the battle load.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class QuestTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static ChapterElement Chapter(int id)
        {
            return UnityEngine.Object.FindObjectsOfType<ChapterElement>().Single(e => e.model.id == id);
        }

        [Fact]
        public void AQuestIsChosenWithAHelperAndADeckAndHandedOnToTheBattleLoad()
        {
            Player.AtHome();
            Assert.Null(Touchscreen.Tap("MainQuestSelection"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection) && Player.Shows("quest_name: 1-2 The Old Road")));
            // The first group is listed up to its first uncleared chapter; the second opens once the first is cleared.
            Assert.True(Chapter(101).clear_icon.gameObject.activeSelf);
            Assert.True(Chapter(102).new_icon.gameObject.activeSelf);
            // A row shows its own difficulty and attribute and the server's mission marks only (1-1: all attributes, [1,1,0]).
            ChapterElement gate = Chapter(101);
            Assert.Equal(new[] { gate.more_easy, gate.att_all, gate.mission_clear_1, gate.mission_clear_2 }, new[] { gate.more_easy, gate.easy, gate.normal, gate.hard,
                gate.very_hard, gate.extream, gate.att_all, gate.att_atk, gate.att_bar, gate.att_def, gate.att_jam, gate.att_sup, gate.att_tec, gate.mission_clear_1,
                gate.mission_clear_2, gate.mission_clear_3 }.Where(i => i.gameObject.activeSelf));
            Assert.False(Player.Shows("1-3 The Watchtower"));
            Assert.False(Player.Shows("Chapter 2"));
            Assert.Contains("Subtitle: 1/3", Touchscreen.Screen());
            // The login data's campaign halves the first group's AE.
            Assert.Contains("Camp: ＡＥ消費半減中", Touchscreen.Screen());
            Assert.Equal("消費ＡＥ2", Chapter(101).stamina_txt.text);
            Assert.Null(Touchscreen.Tap("button_image"));
            Assert.True(Frames.Until(() => Player.Shows("Title: Chapter 1: Departure (Hard)")));
            Assert.Equal(1, UserLoginManager.Instance.MissionMode);
            Assert.Null(Touchscreen.Tap("button_image"));
            Assert.True(Frames.Until(() => Player.Shows("quest_name: 1-2 The Old Road")));

            Assert.Null(Touchscreen.Tap("ChapterElement#1/Details"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ChapterDetailsPopup)));
            Assert.Contains("ChapterDetailsPopupView#3/description: Keep\\nevery member alive", Touchscreen.Screen());
            Assert.Contains("ChapterDetailsPopupView#4/title: Training Ground:", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Close"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection)));

            // The character tab groups its quests by character; the event tab holds the groups open now.
            Assert.Null(Touchscreen.Tap("CharQuestTab"));
            Assert.True(Frames.Until(() => Player.Shows("quest_name: A Quiet Promise") && !Player.Shows("1-2 The Old Road")));
            Assert.Null(Touchscreen.Tap("EventQuestTab"));
            Assert.True(Frames.Until(() => Player.Shows("Title: Point Rush") && Player.Shows("Title: Spring Festival") && Player.Shows("Title: Daily Training")));
            Assert.False(Player.Shows("Winter Festival"));

            // A quest that costs more AE than the player has: the helper list, the confirmation, then the refusal.
            Assert.Equal(Color.red, Chapter(5001).stamina_txt.color);
            Assert.Null(Touchscreen.Tap("EventQuestListView/origin/DropDown(Clone)#1/Chapters/origin/ChapterElement"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendSelect) && Player.Shows("FriendSelectCardView#2/friend_name: Ren")));
            Assert.Contains("FriendSelectCardView#1/card_name: 【Vanguard】Veteran", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("FriendSelectCardView#2"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.QuestConfirmation) && Player.Shows("quest_title: Score Attack")));
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessageClose) && Player.Shows("ＡＥが不足しています。")));
            Assert.Null(Touchscreen.Tap("CloseBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendSelect)));
            Assert.Null(Touchscreen.Tap("Back"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection)));

            // A cleared quest has no opening scenario to play: decks 1 to 5 round the arrows, then the start.
            Assert.Null(Touchscreen.Tap("MainQuestTab"));
            Assert.Null(Touchscreen.Tap("ChapterElement#2"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendSelect) && Player.Shows("friend_name: Aoi")));
            Assert.Null(Touchscreen.Tap("FriendSelectCardView#1"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.QuestConfirmation) && Player.Shows("quest_title: 1-1 The Gate")));
            Assert.Contains("DeckName: Party 1", Touchscreen.Screen());
            Assert.Contains("frined_stats/lv: 6", Touchscreen.Screen());
            // The abilities of the deck's main cards and the helper's.
            Assert.Null(Touchscreen.Tap("AbilityButton"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupAbility)));
            Assert.Contains("abilityNames 0: Courage", Touchscreen.Screen());
            Assert.Contains("abilityNames 2: なし", Touchscreen.Screen());
            Assert.Contains("abilityDescriptions 3: Attack up by 10%.", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Panel - PopupAbility/Close"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.QuestConfirmation)));
            Button start = GameObject.Find("Panel - QuestConfirmation/StartBattleButton").GetComponent<Button>();
            Assert.Null(Touchscreen.Tap("Right"));
            Assert.Null(Touchscreen.Tap("Right"));
            Assert.Contains("DeckNumber: 3/5", Touchscreen.Screen());
            Assert.Contains("DeckName: Party 3", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Left"));
            Assert.Null(Touchscreen.Tap("Left"));
            Assert.Null(Touchscreen.Tap("Left"));
            Assert.Contains("DeckNumber: 5/5", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Right"));
            Assert.Contains("DeckName: Party 1", Touchscreen.Screen());
            Assert.True(start.interactable);
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.BattleLoad)));
            var post = BattleConnectManager.Instance.mission_start_post_data;
            Assert.Equal(101, post.mission_masters_id);
            Assert.Equal(1, post.deck_no);
            Assert.Equal(9001, post.helper_user_master_id);
            Assert.Equal(900101, post.helper_user_cards_id);
        }
    }
}
