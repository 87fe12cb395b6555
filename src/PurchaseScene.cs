/*
 * Builds the shop's purchase list and runs the chain of popups that a purchase passes through.
 * CreateItemList clones one view for each item that is open at the current time, and wires that
 * item's callbacks back to the handlers here, so every popup reports to this component. A buy
 * request either goes to birth-date entry, then its result screen, then back into the same check,
 * or it works out the buyer's age against a monthly spending cap and opens a limit message or the
 * buy confirmation. Each popup is cloned on first need under this transform and kept in a private
 * field. Closing it destroys it and nulls the field, so the next open builds a fresh one.
 */
using UnityEngine;
using QuavoVio;
using UI.Panels.Home;
using UI.Panels.Profile;
using System.Linq;

public class PurchaseScene : MonoBehaviour
{
	/// <summary>
	/// Called with false by the cancel, error and failure handlers, and with true when the
	/// purchase-complete message's OK is pressed; it may be null.
	/// </summary>
	public System.Action<bool> EndCallBack;

	public ShopBuyItemView itemTemplate;
	public Transform itemOrigin;

	/// <summary>
	/// Holds the list passed to CreateItemList; its UserMonthlyPurchaseAmount feeds the
	/// spending-cap check in CallBackBuyRequest.
	/// </summary>
	private ShopBuyItemListModel model;

	/// <summary>
	/// Public fields are templates; each paired private field holds the live clone, or null while
	/// that popup is not open.
	/// </summary>
	public PopupAgeConfScene popupAgeConfScene;
	public PopupUsePolicyScene popupUsePolicyScene;

	private PopupAgeConfScene age_conf_scene;
	private PopupUsePolicyScene use_policy_scene;

	public PopupScene popupMessage;
	private PopupScene popup_message;

	public PopupAgeConfResultScene popupAgeConfResultScene;
	private PopupAgeConfResultScene popup_age_conf_result;

	public ShopBuyConfScene shopBuyConfScene;
	private ShopBuyConfScene shop_buy_conf_scene;

	public PopupScene shopDisclaimers;
	private PopupScene shop_disclaimers;

	public PopupParentConsentConfScene popupParentConsentConfScene;
	private PopupParentConsentConfScene popup_parent_consent_conf;

	public void CreateItemList(ShopBuyItemListModel data)
	{
		model = data;

		// Every existing item view is removed first, and items not open at the current time get no
		// view at all.
		Utils.CleanChildren(itemOrigin);
		foreach (var item in data.Items.Where(x => x.IsOpenTime()).ToArray())
		{
			// The lambda's model parameter shadows the field of the same name, so the assignments
			// below change the item, not the list.
			System.Action<ShopBuyItemModel> action = (ShopBuyItemModel model) =>
            {
				ShopBuyItemView cloneView = Utils.Clone(itemTemplate, itemOrigin);
                // Unavailable or pending items are still shown and wired, only grayed out.
                if (!model.AvailableToPurchase || model.IsPendingItem())
                {
					cloneView.SetGray();
                }
				// Every popup an item opens reports back through these delegates, so all
				// navigation for that item comes to this component.
				model.onCallBackBuyRequest = CallBackBuyRequest;
				model.onClickUsePolicy = ClickUsePolicy;
				model.onClickUsePolicyClose = ClickUsePolicyClose;
				model.onCallAgeConfOk = OnCallAgeConfOk;
				model.onCallAgeConfCancel = OnCallAgeConfCancel;
				model.onCallAgeConfResultOk = OnCallAgeConfResultOk;
				model.onCallAgeConfResultCancel = OnCallAgeConfResultCancel;
				model.onCallPopupDesclaimers = OnCallPopupDesclaimers;
				model.onCallPopupDesclaimersClose = OnCallPopupDesclaimersClose;
				model.onCallBuyConfOk = OnCallBuyConfOk;
				model.onCallBuyConfCancel = OnCallBuyConfCancel;
				model.onCallBuyConfError = OnCallBuyConfError;
				model.onCallBuyConfSuccess = OnCallBuyConfSuccess;
				model.onCallBuyConfSuccessResult = OnCallBuyConfSuccessResult;
				model.onCallBuyConfFailed = OnCallBuyConfFailed;
				model.onCallParentConfOk = OnCallParentConfOk;
				model.onCallParentConfCancel = OnCallParentConfCancel;

				cloneView.Display(model);
            };
			action(item);
		}
	}

	//年齢 年月日未登録時に購入ボタンを押すとここから情報入力に飛ぶ
	public virtual void CallBackBuyRequest(ShopBuyItemModel data)
	{
		// An empty BirthFix means no birth date is on record, so the stored year, month and day
		// are cleared and the age form opens with the item.
		if (UserLoginManager.Instance.BirthFix == string.Empty)
		{
			UserLoginManager.Instance.BirthYear = string.Empty;
			UserLoginManager.Instance.BirthMonth = string.Empty;
			UserLoginManager.Instance.BirthDay = string.Empty;

			if (age_conf_scene == null)
			{
				age_conf_scene = Utils.Clone(popupAgeConfScene, transform);
			}
			age_conf_scene.gameObject.SetActive(true);
			age_conf_scene.Load(data);
		}
		else
		{
			System.DateTime now = AW_GameTimeManager.GameTimeManager.Instance.Now;
			System.Int32 birthYear = System.Convert.ToInt32(UserLoginManager.Instance.BirthYear);
			System.Int32 birthMonth = System.Convert.ToInt32(UserLoginManager.Instance.BirthMonth);
			System.Int32 birthDay = System.Convert.ToInt32(UserLoginManager.Instance.BirthDay);
			// Age drops by one until this year's birthday is reached: with birth month 3, day 11
			// and today month 3, day 10, the result is the year difference minus 1. The stored
			// parts must be numeric strings, or Convert.ToInt32 throws.
			System.Int32 age = now.Year - birthYear;
			if ((now.Month < birthMonth) || (now.Month == birthMonth && now.Day < birthDay))
			{
				age = age - 1;
			}
			Debug.Log(model.UserMonthlyPurchaseAmount);
			Debug.Log(model.UserMonthlyPurchaseAmount + data.LocalizedPrice);
			bool over = false;
			// The cap is checked on this month's total plus this item's price, and reaching the
			// cap counts as over it. Under 16 is blocked at 5000 and 16 to 19 at 20000; 20 and
			// over is never blocked. For example, age 15 with 4500 spent and a price of 500 gives
			// 5000, so the limit message is shown.
			if (age < 16)
			{
				if (model.UserMonthlyPurchaseAmount + data.LocalizedPrice >= 5000)
				{
					over = true;
				}
			}
			else if (age <= 19)
			{
				if (model.UserMonthlyPurchaseAmount + data.LocalizedPrice >= 20000)
				{
					over = true;
				}
			}

			if (over)
			{
				if (popup_message == null)
				{
					popup_message = Utils.Clone(popupMessage, transform);
				}
				popup_message.gameObject.SetActive(true);

				PopupModel model = new PopupModel(
					                   PopupModel.TitleLabel.NONE,
					                   "<size=32>アイテムの購入金額が今月の上限に\n達する為、誠に残念ですが、\n来月までアイテムをお買い上げ頂くことが\nできません。\n何卒ご了承下さいませ。</size>",
					                   string.Empty,
					                   new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>() {
						{ PopupModel.ComponentLabel.OkBt, (controller1, payload1) => {
								// Nulling the field after Destroy lets the next message clone a
								// fresh popup instead of reaching the destroyed one.
								Destroy(popup_message.gameObject);
								popup_message = null;
							}
						}
					});
				popup_message.Load(model);
			}
			else
			{
				// A cached confirmation is reused and reloaded with this item rather than cloned
				// again.
				if (shop_buy_conf_scene == null)
				{
					shop_buy_conf_scene = Utils.Clone(shopBuyConfScene, transform);
				}
				shop_buy_conf_scene.gameObject.SetActive(true);
				shop_buy_conf_scene.Load(data);
			}
		}
	}

	//年齢 確認画面 戻る
	public virtual void OnCallAgeConfOk(bool ok, ShopBuyItemModel data)
	{
		// True means the birth date was accepted: the age form is destroyed and the result screen
		// is shown. False leaves the form in place and shows an error message over it.
		if (ok)
		{
			Destroy(age_conf_scene.gameObject);
			if (popup_age_conf_result == null)
			{
				popup_age_conf_result = Utils.Clone(popupAgeConfResultScene, transform);
			}
			popup_age_conf_result.gameObject.SetActive(true);
			popup_age_conf_result.Load(data);
		}
		else
		{
			if (popup_message == null)
			{
				popup_message = Utils.Clone(popupMessage, transform);
			}
			popup_message.gameObject.SetActive(true);
			PopupModel model = new PopupModel(
				PopupModel.TitleLabel.NONE,
				"生年月日の登録が出来ませんでした。\n\n再度確認して入力し直してください。",
				string.Empty,
				new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>() {
					{ PopupModel.ComponentLabel.OkBt, (controller1, payload1) => {
							Destroy(popup_message.gameObject);
							popup_message = null;
						}
					}
				});
			popup_message.Load(model);
		}
	}

	//年齢 確認画面 キャンセル
	public virtual void OnCallAgeConfCancel()
	{
		Destroy(age_conf_scene.gameObject);
		age_conf_scene = null;
	}

	//利用規約
	public virtual void ClickUsePolicy(PopupModel data)
	{
		if (use_policy_scene == null)
		{
			use_policy_scene = Utils.Clone(popupUsePolicyScene, transform);
		}
		use_policy_scene.gameObject.SetActive(true);
		use_policy_scene.Load(data);
	}

	//利用規約 閉じる
	public virtual void ClickUsePolicyClose()
	{
		Destroy(use_policy_scene.gameObject);
		use_policy_scene = null;
	}

	//年齢 確認画面 戻る
	public virtual void OnCallAgeConfResultOk(ShopBuyItemModel data)
	{
		Destroy(popup_age_conf_result.gameObject);
		popup_age_conf_result = null;
		// Runs the buy check again with the same item; if BirthFix is still empty, the age form
		// opens again.
		CallBackBuyRequest(data);
	}

	//年齢 確認画面 キャンセル
	public virtual void OnCallAgeConfResultCancel(ShopBuyItemModel data)
	{
		// Cancelling the result screen returns to the age form for the same item instead of ending
		// the purchase.
		Destroy(popup_age_conf_result.gameObject);
		popup_age_conf_result = null;

		if (age_conf_scene == null)
		{
			age_conf_scene = Utils.Clone(popupAgeConfScene, transform);
		}
		age_conf_scene.gameObject.SetActive(true);
		age_conf_scene.Load(data);
	}

	//購入要否条件画面
	public virtual void OnCallPopupDesclaimers(PopupModel data)
	{
		if (shop_disclaimers == null)
		{
			shop_disclaimers = Utils.Clone(shopDisclaimers, transform);
		}
		shop_disclaimers.gameObject.SetActive(true);
		shop_disclaimers.Load(data);
	}

	//購入要否条件画面 閉じる
	public virtual void OnCallPopupDesclaimersClose()
	{
		Destroy(shop_disclaimers.gameObject);
		shop_disclaimers = null;
	}


	//購入確認画面 購入
	public virtual void OnCallBuyConfOk(bool is_adult, ShopBuyItemModel data)
	{
		// Confirming a purchase opens the parent-consent popup, reusing a cached one if present.
		if (popup_parent_consent_conf == null)
		{
			popup_parent_consent_conf = Utils.Clone(popupParentConsentConfScene, transform);
		}
		popup_parent_consent_conf.gameObject.SetActive(true);
		popup_parent_consent_conf.Load(data);
	}

	//購入確認画面 戻る
	public virtual void OnCallBuyConfCancel()
	{
		// Either popup may already be gone, so each is destroyed only when its field is set; the
		// caller then receives false.
		if (shop_buy_conf_scene != null)
		{
			Destroy(shop_buy_conf_scene.gameObject);
			shop_buy_conf_scene = null;
		}
		if (popup_parent_consent_conf != null)
		{
			Destroy(popup_parent_consent_conf.gameObject);
			popup_parent_consent_conf = null;
		}
		if(EndCallBack != null){EndCallBack(false);}
	}

	//購入確認画面 エラーの戻り
	public virtual void OnCallBuyConfError()
	{
		if (shop_buy_conf_scene != null)
		{
			Destroy(shop_buy_conf_scene.gameObject);
			shop_buy_conf_scene = null;
		}
		if (popup_parent_consent_conf != null)
		{
			Destroy(popup_parent_consent_conf.gameObject);
			popup_parent_consent_conf = null;
		}
		if(EndCallBack != null){EndCallBack(false);}
	}

	//購入確認画面 決済成功
	public virtual void OnCallBuyConfSuccess()
	{
		// Tears down both popups without calling EndCallBack; the success result message reports
		// true once it is dismissed.
		if (shop_buy_conf_scene != null)
		{
			Destroy(shop_buy_conf_scene.gameObject);
			shop_buy_conf_scene = null;
		}
		if (popup_parent_consent_conf != null)
		{
			Destroy(popup_parent_consent_conf.gameObject);
			popup_parent_consent_conf = null;
		}
	}

	//購入確認画面 決済成功
	public virtual void OnCallBuyConfSuccessResult(ShopBuyItemModel data)
	{
		// Shows the item's StoneData.Name in a completion message; EndCallBack(true) runs only
		// from its OK button, after the popup is destroyed.
		if (popup_message == null)
		{
			popup_message = Utils.Clone(popupMessage, transform);
		}
		popup_message.gameObject.SetActive(true);
		PopupModel model = new PopupModel(
			PopupModel.TitleLabel.PURCHASE_COMPLETE,
			string.Format("[{0}]の購入が完了しました", data.StoneData.Name),
			string.Empty,
			new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>() {
				{ PopupModel.ComponentLabel.OkBt, (controller1, payload1) => {
                        Destroy(popup_message.gameObject);
                        popup_message = null;
						if(EndCallBack != null){EndCallBack(true);}
					}
				}
			});
		popup_message.Load(model);
	}

	//購入確認画面 決済失敗
	public virtual void OnCallBuyConfFailed()
	{
		if (shop_buy_conf_scene != null)
		{
			Destroy(shop_buy_conf_scene.gameObject);
			shop_buy_conf_scene = null;
		}
		if (popup_parent_consent_conf != null)
		{
			Destroy(popup_parent_consent_conf.gameObject);
			popup_parent_consent_conf = null;
		}
		if(EndCallBack != null){EndCallBack(false);}
	}

	//親同意確認画面 戻る
	public virtual void OnCallParentConfOk()
	{
	}

	//親同意確認画面 戻る
	public virtual void OnCallParentConfCancel()
	{
		// Closes only the consent popup; the buy confirmation beneath it stays open.
		Destroy(popup_parent_consent_conf.gameObject);
		popup_parent_consent_conf = null;
	}

	public void OnTokushoStandalone()
	{
		// This disclaimers popup is kept apart from the cached field: it is a fresh instance under
		// this object's parent, and its close button destroys it.
		var propScene = Instantiate(shopDisclaimers);
		propScene.transform.SetParent(transform.parent, false);

		// The popup body is the static page URL for tokusyo.html from APIManager, not message
		// text.
		string url = APIManager.Instance.GetAWSStaticURL("tokusyo.html");
		var model = new PopupModel(PopupModel.TitleLabel.SHOP_DISCLAIMERS, url, new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>()
		{
			{PopupModel.ComponentLabel.CloseBt,(controller, payload) => { Destroy(propScene.gameObject); }}
		});

		propScene.Load(model);
		propScene.gameObject.SetActive(true);
	}
}
