/*
 * Handles the confirmed use of an item. Only items of type 6 whose master record has the AE or BE
 * recovery effect go ahead; the matching stamina is compared with its maximum, and only below it
 * does the model's API request start as a coroutine on the scene manager. Every outcome ends in a
 * message popup whose button transitions to the item overview.
 */
using UnityEngine;
using System.Collections.Generic;
using AW_GameDefine;
using AW_DataClasses;

public class PopupItemUseConfController : Controller<PopupItemUseConfModel> {

	//********************************
	//view
	public PopupItemUseConfView view;
	/// <summary>
	/// Set by Dispatch and read by UseItem and every dialog method, so Dispatch must run first.
	/// </summary>
	public PopupItemUseConfModel model_;
	//********************************
	[SerializeField]
	private string MAX_AE_TEXT = "AEが最大のため、回復できませんでした。";
	[SerializeField]
	private string MAX_BE_TEXT = "BEが最大のため、回復できませんでした。";

	//********************************
	public override void Dispatch( PopupItemUseConfModel data )
	{
		this.model_ = data;
		this.Display( data );
	}

	public void Display( PopupItemUseConfModel data )
	{
		this.view.Display( data );
	}

	public void UseItem ()
	{
		if (this.model_.Item.item_type != 6) {
			ShowDialogNotUseItemFinish ();
		} else {
			// The cast assumes a type-6 item's master record is a NormalItem; anything else throws
			// InvalidCastException.
			AW_MasterManager.NormalItem masterItem = (AW_MasterManager.NormalItem)AW_MasterManager.MasterManager.Instanse.getItemMasterById ((AW_GameDefine.GameDefine.itemType)this.model_.Item.item_type, this.model_.Item.master_id);

			switch ((AW_GameDefine.GameDefine.NormalItemEffect)masterItem.effect_id) {
			case AW_GameDefine.GameDefine.NormalItemEffect.AE_Recover: // AE回復なら
				UseStaminaItem ();
				break;
			case AW_GameDefine.GameDefine.NormalItemEffect.BE_Recover: // BE回復なら
				UseBattleStaminaItem ();
				break;
			default:
				ShowDialogNotUseItemFinish ();
				break;
			}
		}
	}

	private void UseStaminaItem ()
	{
		// Equal counts as full, so recovery is refused when current AE equals the maximum.
		if( UserStatusManager.Instance.UserStatusModel.NowStamina >= UserStatusManager.Instance.UserStatusModel.MaxStamina ){//AEがマックスだったら
			ShowDialogStaminaMax();

		} else {
			// Started on the scene manager rather than on this component, since the scene's OK
			// handler has already called Back; the lambda given to ApiRequest opens the result
			// dialog.
			UISceneManager.Instance.StartCoroutine( this.model_.ApiRequest(()=>{this.ShowDialogUseItemFinish();}) );
		}
	}

	private void UseBattleStaminaItem ()
	{
		if (UserStatusManager.Instance.UserStatusModel.NowBattleStamina >= UserStatusManager.Instance.UserStatusModel.MaxBattleStamina) {//BEがマックスだったら
			ShowDialogBattleStaminaMax ();
		} else {
			UISceneManager.Instance.StartCoroutine (this.model_.ApiRequest (() => {
				this.ShowDialogUseItemFinish();
			}));
		}
	}

	/// <summary>
	/// ダイアログ3_1
	/// </summary>
	public void ShowDialogUseItemFinish ()
	{
		string body = string.Empty;
		// The master record is read again for effect_value: an AE value of 50 reads as 50% of
		// total AE, a BE value of 5 as 5 BE; other effects leave the body empty.
		AW_MasterManager.NormalItem masterItem = (AW_MasterManager.NormalItem)AW_MasterManager.MasterManager.Instanse.getItemMasterById ((AW_GameDefine.GameDefine.itemType)this.model_.Item.item_type, this.model_.Item.master_id);
		switch ((AW_GameDefine.GameDefine.NormalItemEffect)masterItem.effect_id) {
		case AW_GameDefine.GameDefine.NormalItemEffect.AE_Recover:
			body += string.Format("総ＡＥ量の{0}%を回復しました", masterItem.effect_value);
			break;
		case AW_GameDefine.GameDefine.NormalItemEffect.BE_Recover:
			body += string.Format("ＢＥを{0}回復しました", masterItem.effect_value);
			break;
		}
		// The item name goes in as the message and the effect text as the question.
		UISceneManager.Instance.LocalTransition (UIScene.Id.PopupMessageClose, new PopupModel (PopupModel.TitleLabel.Item_overview_confirm_use_confirmed, this.model_.Item.name, body, new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
					{ PopupModel.ComponentLabel.CloseBt, (PopupController c, PopupModel.Payload p) => {
						UISceneManager.Instance.Transition(UIScene.Id.ItemOverview, null, true);
					}
					}
				}), true);
	}

	/// <summary>
	/// ダイアログ
	/// AE最大の時
	/// </summary>
	public void ShowDialogStaminaMax(){

		// A single space is not string.Empty, so PopupView keeps the question text enabled.
		UISceneManager.Instance.LocalTransition (UIScene.Id.PopupMessage, new PopupModel (PopupModel.TitleLabel.GenericError, "AEが最大のため、回復できませんでした。", " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
					{ PopupModel.ComponentLabel.OkBt, (PopupController c, PopupModel.Payload p) => {
						UISceneManager.Instance.Transition(UIScene.Id.ItemOverview, null, true);
					}
					}
				}), true);
	}

	/// <summary>
	/// ダイアログ
	/// BE最大の時
	/// </summary>
	public void ShowDialogBattleStaminaMax () {
		UISceneManager.Instance.LocalTransition (UIScene.Id.PopupMessage, new PopupModel (PopupModel.TitleLabel.GenericError, "BEが最大のため、回復できませんでした。", " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
					{ PopupModel.ComponentLabel.OkBt, (PopupController c, PopupModel.Payload p) => {
						UISceneManager.Instance.Transition(UIScene.Id.ItemOverview, null, true);
					}
					}
				}), true);
	}

	/// <summary>
	/// ダイアログ
	/// 使用できないアイテムを使用した場合
	/// </summary>
	public void ShowDialogNotUseItemFinish () {
		// Unusable items reuse the used-item title and close-button popup, which also returns to
		// the item overview.
		UISceneManager.Instance.LocalTransition (UIScene.Id.PopupMessageClose, new PopupModel (PopupModel.TitleLabel.Item_overview_confirm_use_confirmed, "使用できないアイテムです", " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
					{ PopupModel.ComponentLabel.CloseBt, (PopupController c, PopupModel.Payload p) => {
						UISceneManager.Instance.Transition(UIScene.Id.ItemOverview, null, true);
					}
					}
				}), true);
	}

}
