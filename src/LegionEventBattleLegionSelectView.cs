/*
 * Shows the player's own legion header: background art, name, average level, correction value,
 * points and rank. Display reads my_legion and rank, which init does not fill, so the caller must
 * set them.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class LegionEventBattleLegionSelectView : MonoBehaviour, IView<LegionEventBattleLegionSelectModel>
{
	public Image bg;
	public Text 	legion_name;
	public Text 	level;
	public Text 	correct_value;
	public Text 	team_point;
	public Text		personal_point;
	public Text 	rank;

	private LegionEventBattleLegionSelectModel data_;


	public void Display(LegionEventBattleLegionSelectModel data) {
		data_ = data;

		// For event 3 the art folder is eventlegionid_3/bg/, prefixed with eventlegion/ when
		// LoadingDataResources is set.
		string dirName = string.Format ("eventlegionid_{0}", data_.legion_event_id);

		ChildrenAssetLoader loader = new ChildrenAssetLoader ();
		if (AssetBundleManager.LoadingDataResources) {
			loader.parentName = "eventlegion/" + dirName + "/bg/";
			loader.childrenName = data.my_legion.flame_file_name;
		} else {
			loader.parentName = dirName + "/bg/";
			loader.childrenName = data.my_legion.flame_file_name;
		}

		loader.LoadCompCallbackSprite = (asset) => { bg.sprite = asset; };
		AssetBundleManager.Instance.LoadAssetStorage (loader);

		legion_name.text 			= data_.my_legion.name;
		level.text 					= data_.my_legion.average_level.ToString ();
		correct_value.text 			= string.Format ("チーム補正値 {0}", data_.my_legion.correction_value);
		team_point.text 			= data.legion_point.ToString ();
		personal_point.text 		= data.user_point.ToString ();
		rank.text 					= data.rank.ToString ();
	}
}
