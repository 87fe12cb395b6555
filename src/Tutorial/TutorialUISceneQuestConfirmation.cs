/*
 * Builds the tutorial quest confirmation model from TutorialData and sends it to the controller.
 * On enable it first removes any "data_cookie" object left by the view.
 */
using UnityEngine;

namespace Tutorial
{
	public class TutorialUISceneQuestConfirmation : TutorialUIScene
	{
		public TutorialQuestConfirmationController controller;

		/// <summary>
		/// Clears the previous cookie before the view can create a new one in the next Display.
		/// </summary>
		void OnEnable()
		{
            GameObject _cookie = GameObject.Find("data_cookie");
            if ( _cookie != null )
            	Destroy(_cookie);
        }

		public override void Load(IModel data)
		{
			QuestConfirmationModel model = new QuestConfirmationModel();

			TutorialData tutor_data = TutorialBootManager.Instance.tutorial_data;

			// One FriendSelectCardModel per helper entry; the nested data objects are assumed to
			// be created by the model's constructor.
			FriendSelectCardModel[] helpers = new FriendSelectCardModel[tutor_data.helper_list.Length];
			for (int i = 0; i < helpers.Length; i++)
			{
				helpers[i] = new FriendSelectCardModel();
				helpers[i].user_status_data.name = tutor_data.helper_list[i].user_name;
				helpers[i].player_level = tutor_data.helper_list[i].user_level;
				helpers[i].user_card_data.card_masters_id = tutor_data.helper_list[i].card_master_id;
				helpers[i].card_master_data.name_01 = tutor_data.helper_list[i].card_name;
				helpers[i].card_level = tutor_data.helper_list[i].card_level;
				helpers[i].skill_master_data.name = tutor_data.helper_list[i].skill_name;
				helpers[i].user_card_data.card_skill_level = tutor_data.helper_list[i].skill_level;
				// An is_friend value of 1 means true, and any other value means false.
				helpers[i].is_friend = tutor_data.helper_list[i].is_friend == 1;
			}

			var fs_model = new FriendSelectModel();
			fs_model.helpers = helpers;

			// 一応サポートを反映しておいて
			model.friend_model = fs_model.helpers[0]; // 論理選択のみ

			// TutorialData からこう入れる
			MainChapterModel chapter = new MainChapterModel();
			// Only the first chapter entry is used.
			chapter.name = tutor_data.quest_data.chapter_data[0].chapter_name;
			chapter.spend_stamina = tutor_data.quest_data.chapter_data[0].stamina;
			chapter.wave_total_number = tutor_data.quest_data.chapter_data[0].wave_num;
			chapter.attribute_masters_id = tutor_data.quest_data.chapter_data[0].attribute;
			chapter.difficulty = tutor_data.quest_data.chapter_data[0].difficulty;

			model.selectedChapterModel = chapter;

			// The helper list needs at least one entry, because helpers[0] is read above.
			controller.Dispatch (model);
		}
	}

}
