/*
 * Shows the card list for choosing the base card of an upgrade and reports the choice back.
 * Dispatch either sorts the pool using the sort type and direction stored in UserLoginManager, or
 * takes a pre-sorted pool from a CharacterSortModel and saves that model's settings. Display then
 * fills the grid and selects the current base. A tap reaches OnCardSelect through the OnCardTap
 * listener added in Start. OnCardSelect toggles the base on the model and goes back one screen
 * with a new CardUpgradeModel.
 */
using UnityEngine;

public class CardUpgradeSelectBaseController : Controller<CardUpgradeSelectBaseModel> {

	public CardUpgradeCardsGrid grid;
	/// <summary>
	/// スクリーンModel
	/// </summary>
	CardUpgradeSelectBaseModel model;
	/// <summary>
	/// ソートタブ初期化
	/// </summary>
	public bool isUpper;
	/// <summary>
	/// ソートタブ初期化
	/// </summary>
	public Utils.CARD_SORT_TYPE sortType;

	/// <summary>
	/// パラメータ表示品グリッドなど表示部品にレイヤリング
	/// </summary>
	public ParamChanger paramChanger;
	
	void Start() {
		grid.OnCardTap.AddListener(OnCardSelect);
	}

	/// <summary>
	/// このインスタンスはカードの一覧とそのカードの表示方法の
	/// テンプレートを受け取ります
	/// </summary>
	public override void Dispatch(CardUpgradeSelectBaseModel data) {

		isUpper = true;
		if( UserLoginManager.Instance.CardupgradeBaseSortUpper == 0 )
		{
			isUpper = false;
		}
		sortType = (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.CardupgradeBaseSortType;

		// ソート
		data.cardPool = Utils.GetSortedUserCard(data.cardPool, sortType, isUpper);
		
		model = data;
		Display(data);
		
		if (paramChanger != null)
			paramChanger.Init(SetParamText);
	}
	/// <summary>
	/// このインスタンスは、別のインスタンスからカードの一覧を受け取り、ソート情報
	/// もあとから渡します。
	/// </summary>
	public void Dispatch (CardUpgradeSelectBaseModel data, CharacterSortModel dataSort) {
		data.cardPool = dataSort.Pool;
		isUpper = dataSort.is_upper;
		sortType = dataSort.sort_type;
		
		SetSortSaveData(dataSort.is_upper, dataSort.sort_type);
		
		// スクリーンが参照しているModelとは異なるのでここで再代入して参照を変更する必要あり
		// ソートはここで行わない
		model = data;
		
		Display(model);
	}

	public void Display(CardUpgradeSelectBaseModel data) {
		
		// The current base is wrapped in a one-element top array. CardUpgradeCardsGrid numbers top
		// cards only when that array has more than one entry, so no slot number is shown here.
		UserCardModel[] temp = new UserCardModel[1];
		temp[0] = model.targetBase;
		
		grid.Display(new CardUpgradeCardsGridModel(data.cardPool, model.exclude, temp, true)); //ここで全てのカードの一覧を表示
		
		// With no base chosen, nothing is pre-selected in the grid.
		if (temp [0] != null) {
			grid.SelectGridModel(temp[0]);
		}
		
		if (paramChanger != null)
			paramChanger.SetParam();
	}
	
	/// <summary>
	/// SortUpdate表示を更新する
	/// </summary>
	public void SetParamText(ParamChanger.ParamType paramType)
	{
		SetParamText(this.model.cardPool, paramType);
	}
	public void SetParamText(UserCardModel[] pool, ParamChanger.ParamType paramType)
	{
		this.grid.SetParamText(pool, paramType);
	}
	
	/// <summary>
	// ソート情報に合わせて、ソートするためのタブを変更
	/// </summary>
	public void SetSortSaveData(bool upper, Utils.CARD_SORT_TYPE sortType){
		
		UserLoginManager.Instance.CardupgradeBaseSortType = (int)sortType;
		
		if(upper)
		{
			UserLoginManager.Instance.CardupgradeBaseSortUpper = 1;
		}
		else
		{
			UserLoginManager.Instance.CardupgradeBaseSortUpper = 0;
		}
	}

		/// <summary>
	// ソート情報
	/// </summary>
	public void SetSortParam(CardUpgradeSelectBaseModel data, Utils.CARD_SORT_TYPE sortType){
		for( int i = 0; i < data.cardPool.Length; i++)
		{
			UserCardModel card = data.cardPool[i];
			GridCard gridCard = grid.GetGridModel( card ) ;
			if(gridCard != null){
				
				int paramIndex = Utils.GetSortValue(card, sortType) ;
				
				gridCard.SetSortParam(paramIndex, sortType);
			}
		}
	}
	
	private void OnCardSelect( UserCardModel userCard ) {
		model.SelectCard( userCard );
		
		
		// The result is cast with as, so a missing base or a result that is not a Dictionary<int,
		// CardEvolution> yields null; every material slot is then cleared in place.
		var evoGroup = (model.targetBase != null ?
		                AW_MasterManager.MasterManager.Instanse.getEvolutionSetting(model.targetBase.CardModel.EvolutionMastersGroupId, true)
		                : null) as System.Collections.Generic.Dictionary<int, AW_MasterManager.CardEvolution>;
		if( evoGroup == null )
		{
			for(int i = 0; i < model.targetMaterials.Length; i++)
					model.targetMaterials[i] = null;
		}
		
		CardUpgradeModel m = new CardUpgradeModel(model.targetBase, model.targetMaterials, true);

		// Goes back one screen, carrying the updated base and materials in the new
		// CardUpgradeModel.
		UISceneManager.Instance.BackLocal(1, m, true);
	}
}
