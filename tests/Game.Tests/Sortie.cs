// A quest battle started as the quest confirmation screen starts it (QuestConfirmationController: the mission start's
// post data, the ending scenario and clear flag, then the transition to the battle load with its model), with a
// helper who is another user of the start's own server.
using System.Linq;
using AW_API_PostCreate;
using GameServer;
using Newtonsoft.Json.Linq;

namespace Game.Tests
{
    public static class Sortie
    {
        public static User Helper()
        {
            User helper = global::Start.Boot.Server.State.CreateUser("Helper", "helper-device");
            helper.TutorialStep = 100;
            return helper;
        }

        public static void Begin(User helper, int missionId, int deckNo = 1)
        {
            JObject mission = (JObject)global::Start.Boot.Server.State.Battles["missions"].First(m => (int)m["id"] == missionId);
            var chapter = new MainChapterModel
            {
                chapter_type = PostCreate.MissionType.Main, id = missionId, name = (string)mission["name"], questID = "Quest " + missionId,
                stage_masters_id = (int)mission["stage_masters_id"], wave_total_number = (int)mission["wave_total_number"], spend_stamina = (int)mission["spend_stamina"],
            };
            JToken card = helper.Cards.First();
            JObject master = (JObject)global::Start.Boot.Server.State.Masters["MST_CARD"]["card_masters"].First(m => (int)m["id"] == (int)card["card_masters_id"]);
            var friend = new FriendSelectCardModel { user_masters_id = helper.Id, player_level = 1, is_friend = false };
            friend.user_card_data.id = (int)card["user_cards_id"];
            friend.user_card_data.card_masters_id = (int)card["card_masters_id"];
            friend.user_status_data.user_masters_id = helper.Id;
            friend.user_status_data.name = helper.Name;
            friend.user_status_data.select_deck_no = 1;
            friend.card_master_data.name_01 = (string)master["name_01"];
            friend.card_master_data.name_02 = (string)master["name_02"];

            var post = BattleConnectManager.Instance.mission_start_post_data;
            post.mission_type = chapter.chapter_type;
            post.mission_masters_id = chapter.id;
            post.deck_no = deckNo;
            post.helper_user_cards_id = friend.user_card_data.id;
            post.resume_wave_no = 1;
            post.helper_user_master_id = friend.user_status_data.user_masters_id;
            post.helper_user_select_deck = friend.user_status_data.select_deck_no;
            post.helper_user_level = friend.player_level;
            BattleConnectManager.Instance.ending_scenario_masters_id = string.Empty;
            BattleConnectManager.Instance.chapter_clear_flag = chapter.is_clear;
            var model = new BattleLoadModel { select_deck_no = deckNo, quest_confirmation_model = new QuestConfirmationModel(chapter, friend) };
            UISceneManager.Instance.LocalTransition(UIScene.Id.BattleLoad, model, true, string.Empty);
        }
    }
}
