/*
 * Hosts the card-sell screen. RequestScene builds a PartySellModel and starts its API request, and
 * Load hands that model to the controller. OnBack sends results from the sort popup or the
 * character details screen back into the controller. The sort model is kept between visits so
 * SortButton can reuse it with the current pool and the controller's sort settings.
 */
using UI.CharacterSort;

// カード売却画面 
public class PartySellScene : UIScene
{
	public PartySellController controller;

	//カードソートモデル
	private CharacterSortModel sortModel_;

	public override void Load(IModel data)
	{
		// The data argument is ignored; the model built in RequestScene is used.
		this.controller.Dispatch((PartySellModel)this.model);
	}

	//情報取得
	public override void RequestScene(IModel data)
	{

		//カードグリッドモデル作成
		var gridModel = new CardsGridModel();

		// モデル作成
		this.model = new PartySellModel(gridModel);

		//カードグリッドモデルからカード選択画面モデルに反映
		UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(this.OnLoadComplete));
	}

	//戻るコマンド
	public override void OnBack(IModel data)
	{
		//ソート画面から戻った場合カードソートモデルを保持して反映
		var sortModel = data as CharacterSortModel;
		// Returning from the sort popup reapplies its order and saves it as the current sort
		// model.
		if (sortModel != null)
		{
			sortModel_ = sortModel;
			controller.Dispatch((PartySellModel)this.model, sortModel_);
		}
		//カード強制変化＆情報更新の場合データを渡す
		else if (data as CharacterDetailsModel != null)
		{
			// Applies the lock change first, then redispatches so the gray marking picks it up.
			this.controller.SetCharacterDetailsModel(data as CharacterDetailsModel);
			this.controller.Dispatch((PartySellModel)this.model);
		}
	}

	public void SortButton()
	{
		// Does nothing if the sort popup is already on top of the scene stack.
		if (UISceneManager.Instance.currentScenes.Peek() != UIScene.Id.CharacterSortPopup)
		{
			Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
			//ソート情報がない場合作成
			UISceneManager.Instance.SetCheckpoint();
			if (sortModel_ == null)
			{
				sortModel_ = new CharacterSortModel(((PartySellModel)this.model).grid.pool);
			}
			//ソート情報がある場合ソートモデルを最新情報で上書き
			else
			{
				// The sort model is reused, but its pool is refreshed to match the current model.
				sortModel_.Pool = ((PartySellModel)this.model).grid.pool;
			}
			sortModel_.sort_type = this.controller.sortType;
			sortModel_.is_upper = this.controller.isUpper;

			// Passes the controller's current sort type and order so the popup opens with them
			// selected.
			UISceneManager.Instance.Transition(UIScene.Id.CharacterSortPopup, sortModel_, false);
		}
	}
}
