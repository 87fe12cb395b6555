/*
 * Collects a birth date, checks it against the game clock, and stores the typed text in the login
 * manager when it passes. Each action prefers a callback set on the shop item model and falls back
 * to scene navigation when that callback is null. A success without a callback goes back and then
 * opens the result popup with the same model; a failure shows an error popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using AW_GameTimeManager;

public class PopupAgeConfView : MonoBehaviour, IView<ShopBuyItemModel> {

	private ShopBuyItemModel data_;

	public InputField year;
	public InputField month;
	public InputField day;

	public virtual void Display( ShopBuyItemModel data)
	{
		data_ = data;

		year.text = UserLoginManager.Instance.BirthYear;
		month.text = UserLoginManager.Instance.BirthMonth;
		day.text = UserLoginManager.Instance.BirthDay;
	}

	public void OnClickUsePolicy()
	{
		if (data_.onClickUsePolicy != null) {
			PopupModel popModel = new PopupModel(
				PopupModel.TitleLabel.Friend_unfriend
				, string.Empty
				, " " // ボタン表示させるために、半角スペースを送る。
				, new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
					{ PopupModel.ComponentLabel.CloseBt,
						(PopupController controller, PopupModel.Payload payload) =>
						{
							data_.onClickUsePolicyClose();
						}
					}
				}
			);
			// In callback mode the caller shows this popup model; its close button calls the
			// model's close callback, which must then be set.
			data_.onClickUsePolicy(popModel);
		}
		else
		{
			UISceneManager.Instance.SetCheckpoint ();
			UISceneManager.Instance.LocalTransition ( UIScene.Id.PopupUsePolicy
				, new  PopupModel(
					PopupModel.TitleLabel.Friend_unfriend
					, string.Empty
					, " " // ボタン表示させるために、半角スペースを送る。
					, new Dictionary< PopupModel.ComponentLabel, Action< PopupController, PopupModel.Payload > >{
						{ PopupModel.ComponentLabel.CloseBt,
							(PopupController controller, PopupModel.Payload payload) => {
								UISceneManager.Instance.Back(true);
							}
						}
					}
				)
				// シーンスタック処理用 TRUE = オーバーレイ、FALSE = それ以外
				, true
			);
		}
	}

	public void OnClickCancel()
	{
		if (data_.onCallAgeConfCancel != null) {
			data_.onCallAgeConfCancel();
		} else {
			UISceneManager.Instance.Back(true);
		}
	}

	public void OnClickOk()
	{
		DateTime now = AW_GameTimeManager.GameTimeManager.Instance.Now;
		// Empty fields become 0: year 0 fails the range check, and month or day 0 makes the
		// DateTime constructor throw.
		int year_val = (year.text == string.Empty) ? 0 : Convert.ToInt32(year.text);
		int month_val = (month.text == string.Empty) ? 0 : Convert.ToInt32(month.text);
		int day_val = (day.text == string.Empty) ? 0 : Convert.ToInt32(day.text);
		bool is_ok = true;

		//存在しない年なら
		if (1900 > year_val || year_val > now.Year) {
			is_ok = false;
		//未来の日付なら
		} else if (year_val == now.Year && (month_val > now.Month || (month_val == now.Month && day_val > now.Day))) {
			is_ok = false;
		//存在しない日付ならNG
		} else {
			//日付が正常かチェック
			try {
				// Built only to validate; an impossible date such as month 13 or day 31 of month 4
				// throws and clears is_ok.
				DateTime dt = new DateTime(year_val, month_val, day_val);
			} catch (Exception e) {
				is_ok = false;
			}
		}

		if (is_ok) {
			//年月日を保存
			UserLoginManager.Instance.BirthYear = year.text;
			UserLoginManager.Instance.BirthMonth = month.text;
			UserLoginManager.Instance.BirthDay = day.text;
			if (data_.onCallAgeConfOk != null) {
				data_.onCallAgeConfOk(true, data_);
			} else {
				// Subscribing before Back lets CallBackConfEnd catch this back transition's end.
				UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackConfEnd);
				UISceneManager.Instance.Back(true);
			}
		} else {
			if (data_.onCallAgeConfOk != null) {
				data_.onCallAgeConfOk(false, data_);
			} else {
				UISceneManager.Instance.SetCheckpoint ();
				UISceneManager.Instance.LocalTransition ( UIScene.Id.PopupMessage
					, new  PopupModel(	PopupModel.TitleLabel.GenericError
						, "生年月日の登録が出来ませんでした。\n\n再度確認して入力し直してください。"
						, string.Empty
						, new Dictionary< PopupModel.ComponentLabel, Action< PopupController, PopupModel.Payload > >{
							{ PopupModel.ComponentLabel.OkBt,
								(controller1, payload1) => {
									UISceneManager.Instance.Back(true);
								}
							}
						})
					// シーンスタック処理用 TRUE = オーバーレイ、FALSE = それ以外
					, true
				);
			}
		}
	}

	public void CallBackConfEnd( UIScene s ) {
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackConfEnd);

		// 閉じ遷移が発生するため、タイミングを見計らって再表示させる
		UISceneManager.Instance.Transition (UIScene.Id.PopupAgeConfResult, data_, true );

	}

}
