/*
 * Draws one opponent row in the player-select list, either for a real player or for an extra deck.
 * Each row starts two async sprite loads, the card art and the team frame. It fills its name
 * labels from the card and skill masters.
 */
using UnityEngine;
using UnityEngine.UI;
using AW_MasterManager;
using AssetBundles;

public class LegionEventBattlePlayerSelectListView : MonoBehaviour, IView<LegionEventBattlePlayerSelectModel>
{
	public Image icon;
	public Image bg;
	public Button tag;

	public Text 	legion_name;
	public Text 	player_name;
	public Text 	player_level;
	public Text 	card_name;
	public Text 	card_level;
	public Text		special_name;
	public Text		special_level;
	public Text 	party_level;

	// data
	private BattleUserData data_;
	/// <summary>
	/// Only the extra-deck overload touches lv, hiding it; the player overload never shows it
	/// again, which works because the controller clones a fresh row for each entry.
	/// </summary>
	public Image lv;

	public void Display(LegionEventBattlePlayerSelectModel data) {
		
	}

	public void Display(BattleUserData data) {
		data_ = data;

		ChildrenAssetLoader loader = new ChildrenAssetLoader ();

		loader.parentName = AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.CARD_PATH);
		loader.childrenName = CardPaths.WholeCard(data.card_masters_id);
		loader.LoadCompCallbackSprite = (asset) => { icon.sprite = asset; };
		AssetBundleManager.Instance.LoadAssetStorage (loader);

		string dirName = string.Format ("eventlegionid_{0}", data_.legion_event_id);
		loader = new ChildrenAssetLoader ();

		// With LoadingDataResources the frame comes from eventlegion/eventlegionid_N/player_bg/,
		// otherwise from the eventlegionid_N folder itself. The file name gets a player_ prefix,
		// so frame team_bg loads player_team_bg.
		if (AssetBundleManager.LoadingDataResources)
		{
			loader.parentName = "eventlegion/" + dirName + "/player_bg/";
			loader.childrenName = "player_" + data.frame_file_name;
		}
		else
		{
			loader.parentName = dirName;
			loader.childrenName = "player_" + data.frame_file_name;
		}
		loader.LoadCompCallbackSprite = (asset) => { bg.sprite = asset; };
		AssetBundleManager.Instance.LoadAssetStorage (loader);

		legion_name.text 			= data.legion_name;
		player_name.text 			= data.name;
		player_level.text 			= data.user_level.ToString ();
		party_level.text 			= string.Format ("パーティLv.{0}",data.total_level);

		// A card missing from the master skips both names, leaving the cloned template's text.
		if (MasterManager.Instanse.CardMaster.ContainsKey (data.card_masters_id)) {
			CardMaster card 		= MasterManager.Instanse.CardMaster[data.card_masters_id];
			string cardName 		= string.Format ("【{0}】 {1}",card.name01,card.name02);
			card_name.text 			= cardName;
			special_name.text 			= MasterManager.Instanse.SkillMaster[card.skill_id].name;
		}

		// Levels are derived from the stored experience values rather than sent as levels.
		string cardLevelString 	= string.Format ("Lv.{0}",MasterManager.Instanse.geLevelCard(data.card_exp));
		card_level.text 		= cardLevelString;
		cardLevelString 		= string.Format ("Lv.{0}",MasterManager.Instanse.geLevelCardSkill(data.skill_exp));
		special_level.text 			= cardLevelString;
	}

	public void Display(ExtraDeckInfo data) {

		ChildrenAssetLoader loader = new ChildrenAssetLoader ();

		loader.parentName = AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.CARD_PATH);
		loader.childrenName = CardPaths.WholeCard(data.card_masters_id);
		loader.LoadCompCallbackSprite = (asset) => { icon.sprite = asset; };
		AssetBundleManager.Instance.LoadAssetStorage (loader);

		string dirName = string.Format ("eventlegionid_{0}", data.legion_event_id);
		loader = new ChildrenAssetLoader ();
		if (AssetBundleManager.LoadingDataResources)
		{
			loader.parentName = "eventlegion/" + dirName + "/player_bg/";
			// Unlike the player row, the frame name is used without the player_ prefix, and the
			// non-resource path keeps the player_bg subfolder.
			loader.childrenName = data.frame_file_name;
		}
		else
		{
			loader.parentName = dirName + "/player_bg/";
			loader.childrenName = data.frame_file_name;
		}

		loader.LoadCompCallbackSprite = (asset) => { bg.sprite = asset; };
		AssetBundleManager.Instance.LoadAssetStorage (loader);

		legion_name.text 			= data.legion_name;
		player_name.text 			= string.Empty;
		player_level.text 			= string.Empty;
		party_level.text 			= string.Empty;

		if (MasterManager.Instanse.CardMaster.ContainsKey (data.card_masters_id)) {
			CardMaster card 		= MasterManager.Instanse.CardMaster[data.card_masters_id];
			string cardName 		= string.Format ("【{0}】 {1}",card.name01,card.name02);
			card_name.text 			= cardName;
			special_name.text 			= MasterManager.Instanse.SkillMaster[card.skill_id].name;
		}

		// Extra decks carry no card experience, so the level display is hidden, the card level
		// cleared and the skill level fixed at Lv.1.
		lv.gameObject.SetActive (false);
		card_level.text = string.Empty;
		string cardLevelString 	= string.Format ("Lv.{0}",1);
		special_level.text 			= cardLevelString;
	}
}
