/*
 * Fills the player-select header from the model's my_legion and point fields. It starts an
 * asset-bundle load for the legion frame sprite used as the background, and writes the name,
 * average level, correction value, team points, personal points and rank into text fields.
 */
using UnityEngine;
using UnityEngine.UI;





public class LegionEventBattlePlayerSelectView : MonoBehaviour, IView<LegionEventBattlePlayerSelectModel> {
	public Image	bg;
	public Text		legion_name;
	public Text		level;
	public Text		correct_value;
	public Text		team_point;
	public Text		personal_point;
	public Text		rank;

	private	LegionEventBattlePlayerSelectModel	data_;

	public void Display( LegionEventBattlePlayerSelectModel data ){
		data_ = data;
		string eventID = string.Format("eventlegionid_{0}",data_.legion_event_id);		


		AssetBundles.ChildrenAssetLoader assetLoder = new AssetBundles.ChildrenAssetLoader();
		// The folder differs by load mode. For event id 7 with LoadingDataResources set, the path
		// is "eventlegion/eventlegionid_7/bg/"; otherwise it is "eventlegionid_7/bg/".
		if (AssetBundles.AssetBundleManager.LoadingDataResources) {
			assetLoder.parentName = "eventlegion/" + eventID + "/bg/";
		}else{
			assetLoder.parentName = eventID + "/bg/" ;
		}
		
		assetLoder.childrenName =  data.my_legion.flame_file_name;
		// Runs only when the load completes, so the background can change after the texts below
		// are already shown.
		assetLoder.LoadCompCallbackSprite = delegate(  Sprite asset ){       
	
			bg.sprite = asset;						
			
		};
		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage( assetLoder);


		legion_name.text = data_.my_legion.name;
		level.text = data_.my_legion.average_level.ToString();
		correct_value.text = string.Format("チーム補正値 {0}", data_.my_legion.correction_value);
		team_point.text = data.legion_point.ToString();
		personal_point.text = data.user_point.ToString();
		rank.text = data.rank.ToString();
	}
}
