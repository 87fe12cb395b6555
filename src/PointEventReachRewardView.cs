/*
 * Fills one reach reward row with the points needed, an achieved marker, and the reward's icon,
 * name, description and quantity. SetInfo_ runs first and works from the item type. It sets the
 * bundle and asset name for the loader, plus the name and description texts, taken from fixed
 * strings, the card master or the item master. The icon then loads through a callback, which shows
 * the sprite, or greys the icon and blanks the quantity when nothing loads.
 */
using UnityEngine;
using UnityEngine.UI;
using QuavoVio;

using AssetBundles;
using AW_MasterManager;
using AW_GameDefine;
using AW_Process;

//ポイントイベント到達報酬プレファブ(結果一覧で表示する）
public class PointEventReachRewardView : MonoBehaviour,IView<PointEventReachRewardModel>
{

	// クリックボタン（カード一覧画像）
	public Image icon;

	// テキスト表示
	public Text name;
	public Text description;
	public Text needPoint;
	public GameObject getIcon;
	
	// 個数表示
	public Text value;	

    private PointEventReachRewardModel model_;

	//ビューの更新
	public void Display(PointEventReachRewardModel data)
	{
		model_ = data;

		// 必要ポイント設定
		needPoint.text = data.need_point.ToString();

		// 獲得フラグ
		if( data.achieved_flag == 1 )
		{
			// Only an achieved_flag of exactly 1 shows the marker; 0 or any other value hides it.
			getIcon.SetActive( true );
		}
		else
		{
			getIcon.SetActive( false );
		}

		// アイテム取得＆設定
		ChildrenAssetLoader loader = new ChildrenAssetLoader ();
		// Runs first, so the loader's bundle and asset names are in place before the loader is
		// handed to LoadAssetStorage.
		SetInfo_ (ref loader, data.reward_data);
		
		// 読み込み先設定
		loader.LoadCompCallbackSprite = (( Sprite asset ) =>
		{
			// The callback uses this view's own icon and value fields, so each row fills only
			// itself. The quantity written by SetInfo_ stays unless the load yields nothing, in
			// which case it is cleared along with the icon.
			if (asset == null) 
			{
				icon.sprite = null;
				icon.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				value.text = string.Empty;
				return;
			}
			
			// 取得したので表示
			icon.sprite = asset;
		});
		
		//ロード
		AssetBundleManager.Instance.LoadAssetStorage (loader);
	}

	/// <summary>
	/// Besides filling the loader, this writes the row's name and description texts and, after the
	/// switch, the quantity text.
	/// </summary>
	private void SetInfo_(ref ChildrenAssetLoader loader, PointEventReachRewardModel.RewardData rewardData)
	{
		// An id that matches no case sets no loader names and leaves name and description
		// unchanged, but the quantity is still written after the switch.
		switch( (GameDefine.itemType)rewardData.item_type_masters_id )
		{
		case GameDefine.itemType.None:
			loader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
			loader.childrenName = "";
			break;
		case GameDefine.itemType.Money:
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			// Money, Stone and GashaPt use fixed built-in texts instead of a master lookup.
			name.text = "リンクコイン";
			description.text = "キャラクター・強化外装の強化や合成などに使用することが出来る通貨です";
			break;
		case GameDefine.itemType.Stone:
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			name.text = "星屑石";
			description.text = "ＡＥ・ＢＥの回復や所持枠拡張、ガシャ等の購入に使用することが出来る通貨です";
			break;
		case GameDefine.itemType.GashaPt:
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			name.text = "フレンドポイント";
			description.text = "フレンドポイントガシャ等に使用することが出来るポイントです";
			break;
		case GameDefine.itemType.Card:
			loader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
			loader.childrenName = CardPaths.WholeCard(rewardData.masters_id);
			// Example: name01 A and name02 B give 【A】B, which is reused as the description. A card
			// id missing from the master blanks both texts.
			if( MasterManager.Instanse.CardMaster.ContainsKey( rewardData.masters_id ) )
			{
				AW_MasterManager.CardMaster cardData = MasterManager.Instanse.CardMaster [rewardData.masters_id];
				name.text = "【"+cardData.name01+"】"+cardData.name02;
				description.text = name.text;
			}
			else
			{
				name.text = "";
				description.text = "";
			}
			break;
		case GameDefine.itemType.NormalItem:
		{
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			// For NormalItem, CombineItem, EvolutionItem, EnhancedArmamentCreateItem and
			// ExchangeItem, a null master lookup leaves name and description as they were. The two
			// ticket cases below clear them instead.
			object newItem = MasterManager.Instanse.getItemMasterById (GameDefine.itemType.NormalItem, rewardData.masters_id);
			if( newItem != null )
			{
				// NormalItem and CombineItem are cast to their own classes, while the other
				// looked-up types are read as ItemBase.
				NormalItem normalItem = (NormalItem)newItem;
				name.text = normalItem.name;
				description.text = normalItem.explanation;
			}
		}
		break;
		case GameDefine.itemType.CombineItem:
		{
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			object newItem = MasterManager.Instanse.getItemMasterById (GameDefine.itemType.CombineItem, rewardData.masters_id);
			if( newItem != null )
			{
				CombineItem combineItem = (CombineItem)newItem;
				name.text = combineItem.name;
				description.text = combineItem.explanation;
			}
		}
		break;
		case GameDefine.itemType.EvolutionItem:
		{
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			object newItem = MasterManager.Instanse.getItemMasterById (GameDefine.itemType.EvolutionItem, rewardData.masters_id);
			if( newItem != null )
			{
				ItemBase itemBase = (ItemBase)newItem;
				name.text = itemBase.name;
				description.text = itemBase.explanation;
			}
		}
		break;
		case GameDefine.itemType.EnhancedArmamentCreateItem:
		{
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			object newItem = MasterManager.Instanse.getItemMasterById (GameDefine.itemType.EnhancedArmamentCreateItem, rewardData.masters_id);
			if( newItem != null )
			{
				ItemBase itemBase = (ItemBase)newItem;
				name.text = itemBase.name;
				description.text = itemBase.explanation;
			}
		}
		break;
		case GameDefine.itemType.ExchangeItem:
		{
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			object newItem = MasterManager.Instanse.getItemMasterById (GameDefine.itemType.ExchangeItem, rewardData.masters_id);
			if( newItem != null )
			{
				ItemBase itemBase = (ItemBase)newItem;
				name.text = itemBase.name;
				description.text = itemBase.explanation;
			}
		}
		break;
		case GameDefine.itemType.EventItem:
		{
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			// EventItem and EventPoint do no master lookup and always get empty texts.
			name.text = "";
			description.text = "";
		}
		break;
		case GameDefine.itemType.EventPoint:
		{
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			name.text = "";
			description.text = "";
		}
		break;
		case GameDefine.itemType.SingleGashaTicket:
		{
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			object newItem = MasterManager.Instanse.getItemMasterById (GameDefine.itemType.SingleGashaTicket, rewardData.masters_id);
			if( newItem != null )
			{
				ItemBase itemBase = (ItemBase)newItem;
				name.text = itemBase.name;
				description.text = itemBase.explanation;
			}
			else
			{
				name.text = "";
				description.text = "";
			}
		}
		break;
		case GameDefine.itemType.ContinueGashaTicket:
		{
			loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
			loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
			object newItem = MasterManager.Instanse.getItemMasterById (GameDefine.itemType.ContinueGashaTicket, rewardData.masters_id);
			if( newItem != null )
			{
				ItemBase itemBase = (ItemBase)newItem;
				name.text = itemBase.name;
				description.text = itemBase.explanation;
			}
			else
			{
				name.text = "";
				description.text = "";
			}
		}
		break;
		}
	
		// 数
		value.text = rewardData.quantity.ToString();
	}
}
