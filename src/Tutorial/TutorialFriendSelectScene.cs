/*
 * Builds the friend-selection screen from tutorial_data instead of live data. Each helper_list
 * entry becomes a FriendSelectCardModel carrying user name, levels, card id and skill data, with
 * the card's two names looked up in the card master by card_master_id. The incoming data is stored
 * as the selected chapter, and the finished model goes to the controller.
 */
using DG.Tweening;
using GameCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using AssetBundles;

namespace Tutorial
{
    // フレンド選択画面のシーン
    class TutorialFriendSelectScene : TutorialUIScene
    {
        public TutorialFriendSelectController controller;

        public override void Load(IModel data)
        {
            TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;
            FriendSelectCardModel[] helpers = new FriendSelectCardModel[tutorial_data.helper_list.Length];
            for (int i = 0; i < helpers.Length; i++)
            {
                AW_MasterManager.CardMaster card_master = AW_MasterManager.MasterManager.Instanse.CardMaster[tutorial_data.helper_list[i].card_master_id];
                helpers[i] = new FriendSelectCardModel();
                helpers[i].user_status_data.name = tutorial_data.helper_list[i].user_name;
                helpers[i].player_level = tutorial_data.helper_list[i].user_level;
                helpers[i].user_card_data.card_masters_id = tutorial_data.helper_list[i].card_master_id;
                helpers[i].card_master_data.name_01 = card_master.name01;
                helpers[i].card_master_data.name_02 = card_master.name02;
                helpers[i].card_level = tutorial_data.helper_list[i].card_level;
                helpers[i].skill_master_data.name = tutorial_data.helper_list[i].skill_name;
                helpers[i].user_card_data.card_skill_level = tutorial_data.helper_list[i].skill_level;
                // Stored as an int; only 1 counts as a friend, and any other value gives false.
                helpers[i].is_friend = (tutorial_data.helper_list[i].is_friend == 1) ? true : false;
                // Tutorial helpers carry no armor data.
                helpers[i].user_ea_data = null;
            }

            FriendSelectModel model = new FriendSelectModel();
            model.helpers = helpers;
            // The cast throws InvalidCastException unless data is a ChapterModel or null.
            model.selectedChapterModel = (ChapterModel)data;
            controller.Dispatch(model);
        }
    }
}
