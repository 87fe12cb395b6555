/*
 * Drives the main fusion screen: it keeps the model with the chosen base and materials, recomputes
 * exp, cost and predicted level, and opens the base and material pickers with copies of that
 * model. Apply builds a spend confirmation from the view's campaign-adjusted cost, and only the
 * confirm callback starts FusionRequest, which runs the server call through the model and then
 * shows the result or an error. SelectRecommendCards fills up to ten slots by itself, stopping at
 * the level cap or when the player can't pay. The filter image blocks the screen from Apply until
 * the dialog is cancelled or the response arrives.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using AW_GameDefine;
using AW_MasterManager;
using AW_GameInfoManager;

public class AddArmorFusionController : Controller<AddArmorFusionModel>
{
	public AddArmorFusionModel model;
	public AddArmorFusionMainCardView mainEnhancedView;
	public AddArmorFusionView fusion_view; 
	private UserEnhancedArmorModel select_armor;
	/// <summary>
	/// Full-screen image found by name in Start. It is enabled while the confirm dialog or the
	/// request is pending.
	/// </summary>
	private Image filter;

	[SerializeField]
	private string RECOMMEND_ERROR_MESSAGE = "選択できる素材を所持していません。";
	[SerializeField]
	private string RECOMMEND_ERROR_MESSAGE_SPENDVALUE = "所持金が足りません。";

	public SpendConfirmPanel spendConfirmPanel;

	public bool activated {
		get;
		set;
	}

	void Start() {
		if (filter == null) filter = GameObject.Find("TopFilter").GetComponent<Image>();
		activated = false;
	}

	public override void Dispatch(AddArmorFusionModel data)
	{
		//プレハブ的なやつが分かれているのでビジュアル的に分けられるモデルがあるといいかな
		//モデルに変なデータが存在しない状態で行われるとデータ引っ張れないかなーと。
		if ( data == null) data = new AddArmorFusionModel();
		model = data;

		//総経験値、必要ゴールドの再計算
		SimulateFusion();

		mainEnhancedView.Display(data);
		fusion_view.Display(data);

		this.spendConfirmPanel.gameObject.SetActive(false);
	}

	public void SimulateFusion()
	{
		//ベースがMAXの場合はCancelMainSelection相当
		if (model.MainEnhancedSelected != null
			&& model.MainEnhancedSelected.Level >= (model.MainEnhancedSelected.OverlapCount + AddArmorPushLimitsController.AddArmorDefaultMaxLv))
		{
			// Reached when the base is at its level cap of OverlapCount + 10; for example,
			// OverlapCount 3 gives 13. The base is dropped only if every sub effect with a
			// non-zero id is also at the rarity's sub_effect_limit, so a capped base with room
			// left in a sub effect stays selected.
			var isMax = true;
			int maxRank = MasterManager.Instanse.Constant.Rarity[model.MainEnhancedSelected.EnhancedArmament.rarity].sub_effect_limit;
			for (int i = 0; i < model.MainEnhancedSelected.SubEffectParam.Count(); i++)
			{
				if (model.MainEnhancedSelected.SubEffectIds[i] != 0 && model.MainEnhancedSelected.SubEffectParam[i] < maxRank)
				{
					isMax = false;
					break;
				}
			}

			if (isMax)
			{
				model.MainEnhancedSelected = null;
			}
		}
		
		//総ゴールド数・経験値を算出
		UserEnhancedArmorModel[] enhanceds = model.EnhancedsSelected.ToArray();

		model.baseExp = Utils.GetEACombineBaseExp(enhanceds);
		// Cost is computed after the base may have been cleared above, so it uses the base that
		// will actually be sent.
		model.spendValue = Utils.GetEACombineSpentValue(model.MainEnhancedSelected, enhanceds);

		//ベースがある場合（予想レベル）を作る
		if (model.MainEnhancedSelected != null)
		{
			// Predicted level comes from current exp plus gained exp and is clamped to the cap.
			// For example, OverlapCount 2 caps it at 12 even if the exp table gives 14. baseExp
			// here is before any campaign rate; only the view applies that rate.
			model.afterLevel = MasterManager.Instanse.geLeveEA(model.MainEnhancedSelected.Exp + model.baseExp);
			if (model.afterLevel > model.MainEnhancedSelected.OverlapCount + AddArmorPushLimitsController.AddArmorDefaultMaxLv)
			{
				model.afterLevel = model.MainEnhancedSelected.OverlapCount + AddArmorPushLimitsController.AddArmorDefaultMaxLv;
			}
		}
	}

	public void ToCardSelect()
	{
		// The copy is given model's own base object and selection list instead of the copies the
		// constructor made.
		AddArmorFusionModel newModel = new AddArmorFusionModel(model);
		if (model != null)
		{
			newModel.MainEnhancedSelected = model.MainEnhancedSelected;
		}
		if (model != null)
		{
			newModel.EnhancedsSelected = model.EnhancedsSelected;
		}

		UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorFusionSelectCard, newModel);
	}

	public void ToMaterialSelect()
	{
		AddArmorFusionModel newModel = new AddArmorFusionModel(model);
		if (model != null)
		{
			newModel.MainEnhancedSelected = model.MainEnhancedSelected;
		}
		if (model != null)
		{
			newModel.EnhancedsSelected = model.EnhancedsSelected;
		}

		UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorFusionSelectMaterial, newModel);
	}

	//全部の合成素材強化外装の中で、レアリティが最も高いものを取得。それ用のテキストに変更してる
	public void Apply()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

		// Picks the highest-rarity material at or above RARE, which adds a warning line to the
		// dialog; the result is null when no material qualifies.
		UserEnhancedArmorModel highRarityFusionMaterial = model.EnhancedsSelected.Where(c => c.EnhancedArmament.rarity >= (int)(GameDefine.rarityType.RARE)).OrderByDescending(c => c.EnhancedArmament.rarity).FirstOrDefault();

		filter.enabled = true;

		string confirmation = "強化外装とリンクコインを消費して強化を行いますか？\n\n強化を行うと、\n素材とした強化外装を消費します。";

		if(highRarityFusionMaterial!=null)
		{
			if (AW_GameDefine.RarityTypeExt.IsDefined(highRarityFusionMaterial.EnhancedArmament.rarity))
			{
				string rarityString = AW_GameDefine.RarityTypeExt.GetRarityString((AW_GameDefine.GameDefine.rarityType)highRarityFusionMaterial.EnhancedArmament.rarity);
				confirmation += "\n※" + rarityString + "以上の強化外装が含まれています。";
			}
		}

		int currentMoney = UserStatusManager.Instance.UserStatusModel.Money;
		// Uses the view's Money, which is the campaign-adjusted cost from its last Display, so the
		// dialog matches the footer.
		int afterMoney = currentMoney - fusion_view.Money;

		this.spendConfirmPanel.Display(
			SpendConfirmPanel.Type.Fusion
			, confirmation
			, currentMoney.ToString()
			, afterMoney.ToString()
			, () => {
				// Confirm hides the panel and sends the request; the filter stays on until the
				// response arrives.
				this.spendConfirmPanel.gameObject.SetActive(false);
				this.FusionRequest();
			}
			, () => {
				this.spendConfirmPanel.gameObject.SetActive(false);
				filter.enabled = false;
			}
			, string.Empty
			, string.Empty);

	}

	///<summary>
	///合成要求処理
	///</summary>
	private void FusionRequest()
	{
		//遷移先に渡すもの
		AddArmorFusionModel temp = new AddArmorFusionModel(model);
		// temp is copied before the request, while model is updated in place by it, so the result
		// gets both the before and after states.
		AddArmorFusionResultModel result = new AddArmorFusionResultModel(temp, model);

		UISceneManager.Instance.StartConnect();
		StartCoroutine(model.FusionRequest(() => 
		{
			UISceneManager.Instance.EndConnect();

			//通信処理の完了でフィルターを消す
			filter.enabled = false;

			// Response handling runs in order: an app update prompt comes first, then a takeover
			// id that no longer matches the API's, and only then the fusion error code.
			if (MasterManager.Instanse.needUpdate == true && MasterManager.Instanse.isUpdatePopup == true) {
				GameUtils.showUpdate();
			} else if (UserLoginManager.Instance.TakeoverID != string.Empty 
					&& UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str 
			) {
				GameUtils.TakeOverUpdate();
			} else {
				if(model.err==(int)QuavoVio.APIDefine.ERR.NONE)
				{
					// Loading the fusion screen with null keeps its current, already updated model
					// before the result screen opens.
					UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorFusion, null);
					UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorFusionResult, result);
				}
				else
				{
					//通信とか、おかしい時
					if(model.err==(int)QuavoVio.APIDefine.ERR.MANTENANCE)
					{
						GameUtils.Maintenance();
					}
					else
					{
						GameUtils.Error(model.err);
					}
				}
			}
		}));
	}

	///<summary>
	///素材全セレクト。ここでの処理はおそらく素材選択選択でも同様。
	///先に、可能なやるから一つを追加する方式で纏めているので、これで大丈夫です。
	///</summary>
	public void SelectRecommendCards()
	{
		// Recommending needs a base, because level and cost are measured against it.
		if (model == null) { return; }
		if (model.MainEnhancedSelected == null) { return; }

		//一度選択を全解除
		model.EnhancedsSelected.Clear();

		//デッキ排除します。
		int[] RemoveIds = model.GetInDeckUserEnhancedArmorIds();

		//１０個まで、回すよ
		for (int x = 0; x < AddArmorFusionModel.MAX_SELECTED_CARDS; x++)
		{
			//レベルMAXだったらとっとと終わり
			if (!CheckLevel_()) { break; }

			//指定林檎カードのみに絞り込み
			UserEnhancedArmorModel armor = model.addarmors.FirstOrDefault(e =>
				(model.MainEnhancedSelected.Id != e.Id)
				&& (!model.EnhancedsSelected.Contains(e))
				&& (!RemoveIds.Contains(e.Id))
				&& (e.EnhancedArmor.RarityTypeMasterId == 1)
				&& (e.Level == 1)
				);

			//無かったらCutし、最初なら０コール出力して終了
			if (armor == null)
			{
				// A candidate is the first entry in addarmors order that is not the base, not
				// already picked and not in a deck, with RarityTypeMasterId 1 and level 1. Running
				// out of candidates ends the fill, and an error shows only when the very first
				// pass finds none.
				if (x == 0) { DisplayRecommendError_(RECOMMEND_ERROR_MESSAGE); }
				break;
			}

			//お金なかったら終わり
			if (!CheckSpendValue_(armor))
			{
				// A cost shortfall on the first candidate shows the money message; a later
				// shortfall keeps what was already picked.
				if (x == 0) { DisplayRecommendError_(RECOMMEND_ERROR_MESSAGE_SPENDVALUE); }
				break;
			}

			//セットするよ
			SetArmor_(armor);
		}

		//総経験値、必要ゴールドの再計算
		SimulateFusion();

		//表示更新
		mainEnhancedView.Display(model);
		fusion_view.Display(model);
	}

	//推奨は一回の表示のみにしてます
	private void DisplayRecommendError_(string message)
	{
		// The checkpoint lets the popup's OK button return here with Back(true).
		UISceneManager.Instance.SetCheckpoint();

		int titleId = 37;
		string bodyText = message;
		string assetId = string.Empty;
		Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> callbacks =
			new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
		{
			{
				PopupModel.ComponentLabel.OkBt, (controller, payload) =>
				{
					UISceneManager.Instance.Back( true );
				}
			}
		};

		PopupModel model = new PopupModel((PopupModel.TitleLabel)titleId, bodyText, assetId, callbacks);

		UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage, model);
	}

	//お金が足りるかIF
	private bool CheckSpendValue_(UserEnhancedArmorModel armor)
	{
		//崩壊しないように、コピーしたした仮のものを作り直してます
		List<UserEnhancedArmorModel> temparmor = new List<UserEnhancedArmorModel>(model.EnhancedsSelected);
		// The candidate is tried on a copy of the selection, so the real list changes only through
		// SetArmor_. The resulting cost is compared before any campaign rate.
		temparmor.Add(armor);

		UserEnhancedArmorModel[] enhanceds = temparmor.ToArray();

		int ret = Utils.GetEACombineSpentValue(model.MainEnhancedSelected, enhanceds);
		float has = UserStatusManager.Instance.UserStatusModel.Money;

		return ret <= has;
	}

	//レベルがMAXか
	private bool CheckLevel_()
	{
		UserEnhancedArmorModel[] enhanceds = model.EnhancedsSelected.ToArray();

		int exp = Utils.GetEACombineBaseExp(enhanceds);
		// Uses the level the current picks would reach. For example, with OverlapCount 2 (cap 12),
		// picks that bring the base to level 12 return false and stop the fill.
		int addlevel = MasterManager.Instanse.geLeveEA(model.MainEnhancedSelected.Exp + exp);
		int limitlevel = model.MainEnhancedSelected.OverlapCount + AddArmorPushLimitsController.AddArmorDefaultMaxLv;

		return addlevel < limitlevel;
	}

	//Selectに放り込みます
	private void SetArmor_(UserEnhancedArmorModel armor)
	{
		//追加先となるNullの場所を探します
		int addIndex = model.EnhancedsSelected.Count;
		// Fills the first null slot, or appends when there is none, which is the same slot rule
		// the material picker uses.
		for (int i = 0; i < model.EnhancedsSelected.Count; i++)
		{
			if (model.EnhancedsSelected[i] == null)
			{
				addIndex = i;
				break;
			}
		}

		//Nullが無いので普通に追加したり
		if (model.EnhancedsSelected.Count <= addIndex)
		{
			model.EnhancedsSelected.Add(armor);
		}
		//Nullが見つかったから、上書きしたり
		else
		{
			model.EnhancedsSelected[addIndex] = armor;
		}
	}

	public void GotoAddArmorPushlimits()
	{
		if (model == null) { return; }

		UISceneManager.Instance.ClearCheckpoint();

		var armor = model.MainEnhancedSelected;

		if (armor != null)
		{
			string id = armor.Id.ToString();
			int overlap = armor.OverlapCount;

			//ダブりが何個あるか調査
			int addarmor_count = model.addarmors.Where(x=> x.EnhancedArmorId == armor.EnhancedArmorId).Count();

			//限界突破でき かつ ダブりあるときだけ
			if (overlap < 100 && addarmor_count > 1)
			{
				// The base's Id is passed as the option string only when OverlapCount is below 100
				// and the owned list holds another copy of the same armor. The count includes the
				// base itself, hence > 1.
				UISceneManager.Instance.Transition(UIScene.Id.AddArmorPushLimits, null, true, id);
				return;
			}
		}
		// Otherwise the screen opens with no preselected base.
		UISceneManager.Instance.Transition(UIScene.Id.AddArmorPushLimits);
	}
}
