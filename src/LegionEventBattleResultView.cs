/*
 * Shows a battle result: the opponent's deck slots, plus either a win banner with earned points or
 * a lose banner. Display picks the deck source by target_user_master_id. Each slot then either
 * loads its card image and skill name or falls back to NoSlot's empty card. Card sprites arrive
 * through asset loader callbacks, so images can appear after the texts are set.
 */
using UnityEngine;
using UnityEngine.UI;




public class LegionEventBattleResultView : MonoBehaviour, IView<LegionEventBattleResultModel> {
	private LegionEventBattleResultModel				data_;

	public Text											target_user_name;
	public GameObject									Bottom;
	public Text											PointText;
	public Image										Win;
	public Image										Lose;


	[System.Serializable]
	public class TargetDeckSlot {
		public Image				icon;
		public Text					skill_name;
	};
	/// <summary>
	/// Three slots by default. Both deck methods loop over this array's length, so the number of
	/// slots filled follows its size.
	/// </summary>
	public	TargetDeckSlot[]									target_deck_slot							= new TargetDeckSlot[ 3 ];


	public void Display(LegionEventBattleResultModel data) {
		data_ = data;


		if (data.target_user_master_id != -1) {
			DisplayUserDeck();
		} else {
			DisplayExtraDeck();
		}

		// Bottom, which holds the point text, is shown only on a win. A get_point of 120 reads
		// "120Pt".
		if (data.is_win) {
			Bottom.SetActive (true);
			Win.gameObject.SetActive (true);
			Lose.gameObject.SetActive (false);
			PointText.text = string.Format ("{0}Pt", data.get_point);
		} else {
			Win.gameObject.SetActive (false);
			Lose.gameObject.SetActive (true);
			Bottom.SetActive (false);
		}
	}

	private void DisplayUserDeck(){
		target_user_name.text = data_.target_user_name;

		for (int n = 0; n < target_deck_slot.Length; ++n) {
			// Only the first entry of target_deck_info is shown. A slot past its slot_info length
			// gets the empty card; for example, slot 2 does when slot_info has two entries. A slot
			// holding card id 0 also gets the empty card.
			if (n >= data_.target_deck_info [0].slot_info.Length) {
				NoSlot(n);
				continue; 
			}
			if( data_.target_deck_info[0].slot_info[n].card_masters_id == 0 ){
				NoSlot(n);
				continue; 
			}
			

			AssetBundles.ChildrenAssetLoader assetLoder = new AssetBundles.ChildrenAssetLoader();
			assetLoder.parentName = AssetBundles.Utility.GetBundlePath( AssetBundles.Utility.PathList.CARD_PATH );
			assetLoder.childrenName =  CardPaths.WholeCard( data_.target_deck_info[0].slot_info[n].card_masters_id );
			// Copied per iteration because a for loop shares one n across iterations. Without the
			// copy, every callback would see n after the loop ends, one past the last slot.
			int c = n;
			assetLoder.LoadCompCallbackSprite = delegate(  Sprite asset ){       
				target_deck_slot[c].icon.sprite  = asset;
			};
			
			AssetBundles.AssetBundleManager.Instance.LoadAssetStorage( assetLoder);
			

			// Cleared before the master lookups, which index CardMaster by card id and then
			// SkillMaster by that card's skill_id.
			target_deck_slot[n].skill_name.text = string.Empty;
			AW_MasterManager.CardMaster cm = AW_MasterManager.MasterManager.Instanse.CardMaster[ data_.target_deck_info[0].slot_info[n].card_masters_id ];
			target_deck_slot[n].skill_name.text = AW_MasterManager.MasterManager.Instanse.SkillMaster[ cm.skill_id ].name;
			
		}
	}
	private void DisplayExtraDeck(){
		target_user_name.text = string.Empty;
		
		
		for (int n = 0; n < target_deck_slot.Length; ++n) {
			// Unlike the user deck, extra_deck_info holds one card per entry, so entry n feeds
			// slot n directly.
			if (n >= data_.extra_deck_info.Length) {
				NoSlot(n);
				continue; 
			}
			if( data_.extra_deck_info[n].card_masters_id == 0 ){
				NoSlot(n);
				continue; 
			}
			
			
			AssetBundles.ChildrenAssetLoader assetLoder = new AssetBundles.ChildrenAssetLoader();
			assetLoder.parentName = AssetBundles.Utility.GetBundlePath( AssetBundles.Utility.PathList.CARD_PATH );
			assetLoder.childrenName =  CardPaths.WholeCard( data_.extra_deck_info[n].card_masters_id );
			int c = n;
			assetLoder.LoadCompCallbackSprite = delegate(  Sprite asset ){       
				target_deck_slot[c].icon.sprite  = asset;
			};
			
			AssetBundles.AssetBundleManager.Instance.LoadAssetStorage( assetLoder);
			
			
			target_deck_slot[n].skill_name.text = string.Empty;
			AW_MasterManager.CardMaster cm = AW_MasterManager.MasterManager.Instanse.CardMaster[ data_.extra_deck_info[n].card_masters_id ];
			target_deck_slot[n].skill_name.text = AW_MasterManager.MasterManager.Instanse.SkillMaster[ cm.skill_id ].name;
			
		}
	}

	private void NoSlot(int index){
		AssetBundles.ChildrenAssetLoader assetLoder = new AssetBundles.ChildrenAssetLoader();
		assetLoder.parentName = AssetBundles.Utility.GetBundlePath( AssetBundles.Utility.PathList.CARD_PATH );
		assetLoder.childrenName =  CardPaths.CardEmpty();
		assetLoder.LoadCompCallbackSprite = delegate(  Sprite asset ){       
			target_deck_slot[index].icon.sprite  = asset;
		};
		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage( assetLoder);
		target_deck_slot[index].skill_name.text = string.Empty;
	}
}
