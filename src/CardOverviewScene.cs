using FullSerializer;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A CardOverviewScene contains all the scene data and logic
/// for showing a grid of card overview. This is one of the
/// central scenes used in the game.
/// </summary>
public class CardOverviewScene : UIScene {

	/// <summary>
	/// モデル
	/// </summary>
	private CardOverviewModel cardOverviewModel_;
	/// <summary>
	/// スクリーンに繋がるCardOvierviewController
	/// </summary>
	public CardOverviewController controller;
	
	/// <summary>
	/// ソート情報を渡す用のインスタンス
	/// </summary>
	private CharacterSortModel sortModel_;
	
	private CardsGridModel model_;

	/// <summary>
	/// リクエスト受けてからの表示
	/// </summary>
	public override void Load(IModel data) {
		cardOverviewModel_ = new CardOverviewModel(model_);
		
		controller.Dispatch(cardOverviewModel_);
	}

	public override void RequestScene( IModel data ){
		//遷移前にパラメーターを渡す用
		//遷移
		this.model_ = new CardsGridModel() ;
		
		UISceneManager.Instance.StartCoroutine ( model_.ApiRequest( OnLoadComplete ) );
	}


	/// <summary>
	/// 戻ったときに呼ばれる
	/// </summary>
	public override void OnBack(IModel data) {
		CharacterSortModel sortModel = data as CharacterSortModel;
		if (sortModel != null) {
			sortModel_ = sortModel;
			
			controller.Dispatch(cardOverviewModel_, sortModel_);
		}
		
		CharacterDetailsModel characterdetailsModel = data as CharacterDetailsModel;
		if (characterdetailsModel != null) {
			controller.Dispatch(cardOverviewModel_);
		}
	}

	/// <summary>
	/// ソートボタン押下時
	/// </summary>
	public void SortButton()
	{
		if(UISceneManager.Instance.currentScenes.Peek() == UIScene.Id.CharacterSortPopup)
		{
			return;
		}
		
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
		
		UISceneManager.Instance.SetCheckpoint(); //引き戻し先指定
		
		
		if(sortModel_ == null)
		{
			sortModel_ = new CharacterSortModel(cardOverviewModel_.grid.pool);
		}
		else
		{
			sortModel_.Pool = cardOverviewModel_.grid.pool;
		}
		sortModel_.sort_type = this.controller.sortType;
		sortModel_.is_upper = this.controller.isUpper;
		
		UISceneManager.Instance.Transition( UIScene.Id.CharacterSortPopup, sortModel_);
	}
	
}
