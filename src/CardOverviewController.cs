/*
 * Drives the card overview screen: it sorts the user's card pool, shows the pool size against the
 * card limit, fills the grid and hooks up the parameter display. Sort settings are kept in
 * UserLoginManager.Instance. The one-argument Dispatch reads them and sorts the pool itself, while
 * the two-argument Dispatch takes an already sorted pool from a CharacterSortModel and writes its
 * settings back through SetSortSaveData. Both store the given model before Display, so later
 * SetParamText calls read that model's pool.
 */
using UnityEngine;

/// <summary>
/// CardOverviewController class is an MVC controller for the
/// card overview screen.
/// </summary>
public class CardOverviewController : Controller<CardOverviewModel>, IView<CardOverviewModel> {
	/// <summary>
	/// カードのグリッドを参照するオブジェクト
	/// </summary>
	public CardOverviewGrid grid;
	/// <summary>
	/// スクリーンのModel
	/// </summary>
	private CardOverviewModel model;
	/// <summary>
	/// ソートのタブ情報
	/// </summary>
	public bool isUpper;
	/// <summary>
	/// ソートのタブ情報
	/// </summary>
	public Utils.CARD_SORT_TYPE sortType;
	/// <summary>
	/// カード所持数のテキスト表示
	/// </summary>
	public UnityEngine.UI.Text CountText;

	/// <summary>
	/// パラメータ表示部
	/// </summary>
	public ParamChanger paramChanger;
	/// <summary>
	/// カードの一覧とテキプレートの指定を行う
	/// </summary>
	public override void Dispatch (CardOverviewModel data) {

		isUpper = true;
		// Any stored value other than 0 leaves isUpper true; SetSortSaveData itself only ever
		// writes 1 or 0.
		if( UserLoginManager.Instance.CardoverviewSortUpper == 0 )
		{
			isUpper = false;
		}
		sortType = (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.CardoverviewSortType;
		
		// ソート
		data.grid.pool = Utils.GetSortedUserCard (data.grid.pool, sortType, isUpper);
		
		this.model = data;
		
		Display(this.model);
		
		// paramChanger may be left unassigned; when set, Init receives SetParamText(ParamType),
		// which applies a parameter type to the pool of the model stored above.
		if (paramChanger != null)
			paramChanger.Init(SetParamText);
	}
	/// <summary>
	/// 新規でIViewインスタンスを作成したもの
	/// </summary>
	public void Dispatch (CardOverviewModel data, CharacterSortModel dataSort) {
		data.grid.pool = dataSort.Pool;
		isUpper = dataSort.is_upper;
		sortType = dataSort.sort_type;
		
		SetSortSaveData(dataSort.is_upper, dataSort.sort_type);
		
		// スクリーンが参照しているModelとは異なるのでここで再代入して参照を変更する必要あり
		// ソートはここで行わない
		this.model = data;
		
		Display(this.model);
	}
	/// <summary>
	/// カードのグリッド生成・保持数・グリッドを見た目上操作するタブの初期化など。
	/// 各種ボタンタブ情報
	/// </summary>
	public void Display(CardOverviewModel data) {
		
		// Example: 37 cards in the pool with card_max_number 200 shows "37 / 200".
		string strCount = string.Format("{0} / {1}", data.grid.pool.Length, UserStatusManager.Instance.UserStatusModel.card_max_number);
		CountText.text = strCount;
		
		this.grid.Display(data.grid);

		if (paramChanger != null)
			paramChanger.SetParam();
	}
	/// <summary>
	/// 各種ボタンタブ情報
	/// </summary>
	public void SetParamText(ParamChanger.ParamType paramType)
	{
		SetParamText(this.model.grid.pool, paramType);
	}
	/// <summary>
	/// 各種ボタンタブ情報
	/// </summary>
	public void SetParamText(UserCardModel[] pool, ParamChanger.ParamType paramType)
	{
		this.grid.SetParamText(pool, paramType);
	}

	/// <summary>
	// ソート情報に合わせて、ソートするためのタブを変更
	/// </summary>
	public void SetSortSaveData(bool upper, Utils.CARD_SORT_TYPE sortType){
		
		UserLoginManager.Instance.CardoverviewSortType = (int)sortType;

		if(upper)
		{
			UserLoginManager.Instance.CardoverviewSortUpper = 1;
		}
		else
		{
			UserLoginManager.Instance.CardoverviewSortUpper = 0;
		}
	}

	/// <summary>
	// ソート情報
	/// </summary>
	public void SetSortParam(CardOverviewModel data, Utils.CARD_SORT_TYPE sortType){
		// Only cards the grid maps to a GridCard get a sort value; a card with no grid entry is
		// skipped.
		for( int i = 0; i < data.grid.pool.Length; i++)
		{
			UserCardModel card = data.grid.pool[i];
			GridCard gridCard = grid.GetGridModel( card ) ;
			if(gridCard != null)
			{
				int paramIndex = Utils.GetSortValue( card, sortType) ;
				gridCard.SetSortParam( paramIndex, sortType );
			}
		}
	}
}
