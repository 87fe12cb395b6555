/*
 * Hosts the base-card selection screen. Load hands the received model to the controller, and
 * SortButton opens the sort popup with the current pool and sort settings. On return, a
 * CharacterSortModel is dispatched with its already sorted pool. Any other data re-dispatches the
 * stored model, which sorts again from the saved settings.
 */
using UnityEngine;

public class CardUpgradeSelectBaseScene : UIScene {
	
	public CardUpgradeSelectBaseController controller;

	CardUpgradeSelectBaseModel cardUpgradeSelectBaseModel_;

	/// <summary>
	/// ソート情報を渡す用のインスタンス
	/// </summary>
	private CharacterSortModel sortModel_;
	
	public override void Load(IModel data) {
		cardUpgradeSelectBaseModel_ = data as CardUpgradeSelectBaseModel;
		
		controller.Dispatch(cardUpgradeSelectBaseModel_);
	}
	
	/// <summary>
	/// 戻ったときに呼ばれる
	/// </summary>
	public override void OnBack(IModel data) {
		var sortModel = data as CharacterSortModel;
		if( sortModel == null )
		{
			controller.Dispatch(cardUpgradeSelectBaseModel_);
		}
		else
		{
			sortModel_ = sortModel;
			
			controller.Dispatch(cardUpgradeSelectBaseModel_, sortModel_);
		}
		
	}

	/// <summary>
	/// ソートボタン押下時
	/// </summary>
	public void SortButton()
	{
		// Ignores presses while the sort popup is already on top of the scene stack.
		if(UISceneManager.Instance.currentScenes.Peek() == UIScene.Id.CharacterSortPopup)
		{
			return;
		}
		
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
		
		UISceneManager.Instance.SetCheckpoint(); //引き戻し先指定
		
		
		
		if(sortModel_ == null)
		{
			sortModel_ = new CharacterSortModel(cardUpgradeSelectBaseModel_.cardPool);
		}
		else
		{
			sortModel_.Pool = cardUpgradeSelectBaseModel_.cardPool;
		}
		
		sortModel_.sort_type = this.controller.sortType;
		sortModel_.is_upper = this.controller.isUpper;
		
		UISceneManager.Instance.Transition( UIScene.Id.CharacterSortPopup, sortModel_);
	}
}
