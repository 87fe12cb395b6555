/*
 * Runs the material-picking screen on a working copy of the fusion model. Dispatch sorts the owned
 * list by the saved or popup-chosen order, copies the model into temp_model and recomputes exp and
 * cost. Taps toggle cards in and out of temp_model's selection, which keeps fixed slots by writing
 * null into freed ones. Every change reruns SimulateFusion before the view refreshes. Nothing
 * reaches the main fusion screen until Apply compacts the slots and hands temp_model back. The
 * sort popup is opened by OnClickSort, and its result comes back through the second Dispatch.
 */
using System.Linq;
using System;
using UnityEngine.UI;
using UnityEngine;
using Audio;

public class AddArmorFusionSelectMaterialController : Controller<AddArmorFusionModel>
{
	private AddArmorFusionModel model;
	public AddArmorFusionSelectBaseView view;
	/// <summary>
	/// Working copy edited by taps. The copy constructor gives it a new selection list, so leaving
	/// without Apply leaves model's list untouched.
	/// </summary>
	private AddArmorFusionModel temp_model;
	public bool isUpper = false;
	public Utils.ENHANCED_ARMOR_SORT_TYPE sortType;
	private AddArmorSortPopupModel sortModel_ = null;

	public override void Dispatch(AddArmorFusionModel data)
	{
		// Sort direction is stored as an int: 0 gives false, any other value true.
		isUpper = true;
		if (UserLoginManager.Instance.AddArmorFusionMaterialSortUpper == 0) {
			isUpper = false;
		}
		// The saved sort is applied before the copy is taken, so temp_model starts from the sorted
		// list.
		sortType = (Utils.ENHANCED_ARMOR_SORT_TYPE)UserLoginManager.Instance.AddArmorFusionMaterialSortType;
		data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, sortType, isUpper);
		model = data;
		temp_model = new AddArmorFusionModel(data);

		//総経験値、必要ゴールドの再計算
		SimulateFusion();
		view.Display(temp_model);
	}

	public void Dispatch(AddArmorFusionModel data, AddArmorSortPopupModel dataSort, bool reView = false)
	{
		isUpper = dataSort.is_upper;
		sortType = dataSort.sort_type;
		// Saves the popup's choice so the next plain Dispatch restores it.
		SetSortSaveData(isUpper, sortType);
		// reView is true when the scene reloads with a remembered sort model, and then the
		// incoming list is re-sorted. When it is false, the popup's own list is taken as it is.
		if (reView == true) {
			data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, sortType, isUpper);
		} else {
			data.addarmors = dataSort.AddArmor;
		}
		model = data;
		temp_model = new AddArmorFusionModel(data);

		//総経験値、必要ゴールドの再計算
		SimulateFusion();
		view.Display (temp_model);
	}

	/// <summary>
	/// セーブデータ（ソートタイプ）更新処理.
	/// </summary>
	/// <param name="upper">true:昇順 / false:降順</param>
	/// <param name="sortType">ソートタイプ</param>
	private void SetSortSaveData(bool upper, Utils.ENHANCED_ARMOR_SORT_TYPE sortType)
	{
		UserLoginManager.Instance.AddArmorFusionMaterialSortType = (int)sortType;
		if (upper == true) {
			UserLoginManager.Instance.AddArmorFusionMaterialSortUpper = 1;
		} else {
			UserLoginManager.Instance.AddArmorFusionMaterialSortUpper = 0;
		}
	}

	public void Reset()
	{
		temp_model = new AddArmorFusionModel();
	}

	public void TapCardAction(UserEnhancedArmorModel card)
	{
		//演出含め全てはこの流れで行う。
		SetTempFusionCard(card);
	}

	private void SetTempFusionCard(UserEnhancedArmorModel card)
	{
		bool selected = false;
		temp_model.EnhancedsSelected.ForEach(m => {
			if (m != null && m.Id == card.Id) {
				selected = true;
			}
		});

		//選択を解除
		if (selected)
		{
			SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();

			int removeIndex = 0;
			for (int i = 0; i < temp_model.EnhancedsSelected.Count; i++)
			{
				UserEnhancedArmorModel m = temp_model.EnhancedsSelected[i];
				if ( m != null && m.Id == card.Id)
				{
					removeIndex = i;
					break;
				}
			}
			// Nulls the slot instead of removing it, so the other picks keep their slot positions;
			// a later add fills the first null.
			temp_model.EnhancedsSelected[removeIndex] = null;

			SimulateFusion();
			view.SetSelectionFrame(card, false);
			view.updateFooter(temp_model);
			return;
		}

		// The OK sound plays before the limit check, so a tap at the cap still sounds but selects
		// nothing.
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

		//上限を超えたら何もしない
		if (temp_model.EnhancedsSelected.Where(x=>x!=null).Count() >= AddArmorFusionModel.MAX_SELECTED_CARDS)
		{
			 return;
		}

		// The tapped card is matched by Id in the owned list, and that list's instance is the one
		// stored in the slot.
		foreach(UserEnhancedArmorModel c in temp_model.addarmors)
		{
			if (c.Id == card.Id)
			{
				int insertIndex = temp_model.EnhancedsSelected.Count;
				for (int i = 0; i < temp_model.EnhancedsSelected.Count; i++)
				{
					if (temp_model.EnhancedsSelected[i] == null)
					{
						insertIndex = i;
						break;
					}
				}

				if (temp_model.EnhancedsSelected.Count <= insertIndex)
				{
					temp_model.EnhancedsSelected.Add(c);
				}
				else
				{
					temp_model.EnhancedsSelected[insertIndex] = c;
				}
			}
		}

		//総経験値、必要ゴールドの再計算
		SimulateFusion();
		view.SetSelectionFrame(card, true);
		view.updateFooter(temp_model);
	}

	public void SimulateFusion()
	{
		// Null slots are dropped, so exp and cost reflect only real picks, measured against the
		// base copied in Dispatch.
		UserEnhancedArmorModel[] selection = temp_model.EnhancedsSelected.Where(x => x != null).ToArray();

		//総ゴールド数・経験値を算出
		temp_model.baseExp = Utils.GetEACombineBaseExp(selection);
		temp_model.spendValue = Utils.GetEACombineSpentValue(temp_model.MainEnhancedSelected, selection);
	}

	/// <summary>
	/// 選択している素材の強化外装を反映する
	/// </summary>
	public void Apply()
	{
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

		temp_model.MainEnhancedSelected = model.MainEnhancedSelected;
		// Compacts the freed slots, because the main screen's view fills slot n from entry n and
		// FusionRequest reads Id on every entry.
		temp_model.EnhancedsSelected = temp_model.EnhancedsSelected.Where(x => x != null).ToList();
		model = temp_model;

		UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorFusion, model);
	}

	public void OnClickSort()
	{
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();

		UISceneManager.Instance.SetCheckpoint();

		// The popup model is created once and reused, each time carrying the current list and sort
		// settings.
		if (this.sortModel_ == null) {
			this.sortModel_ = new AddArmorSortPopupModel(model.addarmors);
		} else {
			this.sortModel_.AddArmor = model.addarmors;
		}
		this.sortModel_.sort_type = this.sortType;
		this.sortModel_.is_upper = this.isUpper;

		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorSort, this.sortModel_);
	}

	/// <summary>
	/// 選択されているものを全て解除する。
	/// </summary>
	public void CancelAddArmorMaterialSelectionAll()
	{
		if (temp_model == null) return;

		foreach(UserEnhancedArmorModel temp in temp_model.EnhancedsSelected)
		{
			if (temp == null) continue;
			view.SetSelectionFrame(temp, false);
		}

		// Replaces every entry with null but keeps the slot count, so later taps refill the slots
		// from the front.
		temp_model.EnhancedsSelected = temp_model.EnhancedsSelected.Select(x => x = null).ToList();
		SimulateFusion();
		view.updateFooter(temp_model);
	}
}
