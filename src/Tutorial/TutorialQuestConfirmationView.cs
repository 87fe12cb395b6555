/*
 * Renders the tutorial quest confirmation screen. It mostly uses the fixed TutorialData rather
 * than the model. From the model it takes the level, chapter title, mission flags, stamina, wave
 * count and attribute icon. It also leaves a "data_cookie" GameObject carrying the chapter and
 * helper for a later scene. Card and armor sprites are requested from AssetBundleManager with
 * callbacks that fill the images when loading completes. The level and stats for the main card,
 * the two party slots and the friend are written as plain numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

namespace Tutorial
{
	public class TutorialQuestConfirmationView : MonoBehaviour, IView<QuestConfirmationModel>
	{
		public NavigateToScene navigateScript;
		public Button startBattleButton;

		public Image[] buttafly_images;
		public Image[] chapter_attribute_icons;

		public Text quest_title;
		public Text quest_stamina;
		public Text quest_wave;
		public Text stage_title;
		public Text stage_info;

		public Image[]		party_image;
		public Image[]		armor_image;
		public Image		friend_party_image;
		public Image		friend_armor_image;

		public Text 		lv_main;
		public Text 		hp_main;
		public Text 		atk_main;
		public Text 		def_main;
		public Text 		apd_main;

		public Text 		lv_sub1;
		public Text 		hp_sub1;
		public Text 		atk_sub1;
		public Text 		def_sub1;
		public Text 		apd_sub1;

		public Text 		lv_sub2;
		public Text 		hp_sub2;
		public Text 		atk_sub2;
		public Text 		def_sub2;
		public Text 		apd_sub2;

		public Text 		lv_friend;
		public Text 		hp_friend;
		public Text 		atk_friend;
		public Text 		def_friend;
		public Text 		apd_friend;

		public void Display(QuestConfirmationModel data)
		{
			navigateScript.levelData = data.level;

			// 左を見て動けないんじゃ別のスクリプトにいったん投げて右で渡したり・・・
			var data_cookie = new GameObject();
			// The cookie object is created without a parent, and TutorialUISceneQuestConfirmation
			// destroys any object with this name when it is enabled.
			data_cookie.name = "data_cookie";
			QuestCookie cookie = data_cookie.AddComponent<QuestCookie>();

			cookie.chapter = data.selectedChapterModel;
			cookie.helperModel = data.friendCardModel;

			startBattleButton.interactable = true;


			quest_title.text = data.selectedChapterModel.name;

			// Flags equal to 1 switch on the matching image; other values leave the image as it
			// was and never turn it off.
			if (data.selectedChapterModel.mission_info != null) {
				if (data.selectedChapterModel.mission_info.mission_info_ssv1 == 1) {
					buttafly_images [0].gameObject.SetActive (true);
				}
				if (data.selectedChapterModel.mission_info.mission_info_ssv2 == 1) {
					buttafly_images [1].gameObject.SetActive (true);
				}
				if (data.selectedChapterModel.mission_info.mission_info_ssv3 == 1) {
					buttafly_images [2].gameObject.SetActive (true);
				}
			}


			quest_stamina.text = data.selectedChapterModel.spend_stamina.ToString ();
			quest_wave.text = data.selectedChapterModel.wave_total_number.ToString ();

			setAttribute (data);

			stage_title.text = TutorialBootManager.Instance.tutorial_data.stage_name;
			stage_info.text = TutorialBootManager.Instance.tutorial_data.stage_description;

			TutorialData t_data = TutorialBootManager.Instance.tutorial_data;

			// ---------------------------

			ChildrenAssetLoader children = new ChildrenAssetLoader();
			// Party images are filled by index, so party_image must have at least as many entries
			// as party_data.
			for (int i = 0; i < t_data.party_data.Length; i++)
			{
				// Copies the loop index so each callback writes to its own slot instead of the
				// final loop value.
				int index = i;
				children.parentName = Utility.GetBundleName(Utility.BundleList.Cards);
				children.childrenName = CardPaths.WholeCard(t_data.party_data[i].card_master_id);
				children.LoadCompCallbackSprite = (Sprite asset) =>
				{
					party_image[index].sprite = asset;
				};
				AssetBundleManager.Instance.LoadAssetStorage(children);
			}


			children.parentName = Utility.GetBundleName(Utility.BundleList.Enhancedarmor);
			children.childrenName = CardPaths.EnhancedArmor(t_data.change_ea_id);
			children.LoadCompCallbackSprite = (Sprite asset) =>
				{
					// change_ea_slot is 1-based; a slot of 1 sets armor_image[0].
					armor_image[t_data.change_ea_slot-1].sprite = asset;
				};
			AssetBundleManager.Instance.LoadAssetStorage(children);


			children.parentName = Utility.GetBundleName(Utility.BundleList.Cards);
			children.childrenName = CardPaths.WholeCard(t_data.helper_list[0].card_master_id);
			children.LoadCompCallbackSprite = (Sprite asset) =>
				{
					friend_party_image.sprite = asset;
				};
			AssetBundleManager.Instance.LoadAssetStorage(children);


			// An id of 0 means the helper has no armor, so a placeholder sprite from
			// EnhancedArmorNo is loaded instead.
			if (t_data.helper_list [0].add_armor_master_id != 0) {

				children.parentName = Utility.GetBundleName(Utility.BundleList.Enhancedarmor);
				children.childrenName = CardPaths.EnhancedArmor(t_data.helper_list[0].add_armor_master_id);
				children.LoadCompCallbackSprite = (Sprite asset) =>
				{
					if(asset != null)
					{
						friend_armor_image.sprite = asset;
					}
				};
				AssetBundleManager.Instance.LoadAssetStorage(children);              

			} else {
				children.parentName = Utility.GetBundleName(Utility.BundleList.Enhancedarmor);
				children.childrenName = CardPaths.EnhancedArmorNo();
				children.LoadCompCallbackSprite = (Sprite asset) =>
				{
						if(asset != null)
						{
					friend_armor_image.sprite = asset;
						}
				};
				AssetBundleManager.Instance.LoadAssetStorage(children);              
			}



			// メインカード
			lv_main.text = t_data.after_fusion_status.level.ToString(); 
			// The main card shows its stats after fusion, not its party_data status.
			hp_main.text = t_data.after_fusion_status.hp.ToString(); 
			atk_main.text = t_data.after_fusion_status.atk.ToString(); 
			def_main.text = t_data.after_fusion_status.def.ToString(); 
			apd_main.text = t_data.after_fusion_status.spd.ToString(); 

			// パーティ１
			lv_sub1.text = t_data.party_data[1].status.level.ToString();
			// The first sub slot reads party_data[1], so party_data needs at least two entries.
			hp_sub1.text = t_data.party_data[1].status.hp.ToString();
			atk_sub1.text = t_data.party_data[1].status.atk.ToString();
			def_sub1.text = t_data.party_data[1].status.def.ToString();
			apd_sub1.text = t_data.party_data[1].status.spd.ToString();

			// パーティ２
			lv_sub2.text = t_data.status.level.ToString();
			// The second sub slot reads the top-level status of the tutorial data, not an entry of
			// party_data.
			hp_sub2.text = t_data.status.hp.ToString();
			atk_sub2.text = t_data.status.atk.ToString();
			def_sub2.text = t_data.status.def.ToString();
			apd_sub2.text = t_data.status.spd.ToString();

			// フレンド
			lv_friend.text = t_data.friend_status.level.ToString();
			hp_friend.text = t_data.friend_status.hp.ToString();
			atk_friend.text = t_data.friend_status.atk.ToString();
			def_friend.text = t_data.friend_status.def.ToString();
			apd_friend.text = t_data.friend_status.spd.ToString();


			// ---------------------------

		}

		/// <summary>
		/// Hides every attribute icon and then shows the one whose index equals
		/// attribute_masters_id, which must be a valid index into chapter_attribute_icons.
		/// </summary>
		void setAttribute(QuestConfirmationModel data){

			foreach (Image image in chapter_attribute_icons) {
				image.gameObject.SetActive (false);
			}
			chapter_attribute_icons [data.selectedChapterModel.attribute_masters_id].gameObject.SetActive (true);


		}
	}
	}
