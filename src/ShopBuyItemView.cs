/*
 * Shows one stone pack in the shop list and starts its purchase when tapped. Display must run
 * first, because BuyRequest reads the item it stores. A tap is refused for a pending purchase, or
 * when the paid stone total would pass the cap. Otherwise it routes to the age check or to
 * purchase confirmation, unless the item supplies its own handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AW_StaminaManager;
using DG.Tweening;

public class ShopBuyItemView : MonoBehaviour, IView<ShopBuyItemModel> {
	/// <summary>
	/// The cap applies only to paid stones.
	/// </summary>
	private const int MaxPaidStoneLimit = 100000;
    private ShopBuyItemModel	data_;

    [SerializeField] private Image		icon;
    [SerializeField] private Text		title;
    [SerializeField] private Text		price;
    [SerializeField] private Text		description;

    public void Display(ShopBuyItemModel data) {
        this.data_ = data;

        // 名前
        title.text = data.StoneData.Name;

        // 概要
        description.text = data.StoneData.DescriptionText;

        // 通貨付き価格
        price.text = data.LocalizedPriceString;
    }

    public void SetGray() {
        // ボタンを無効
        var button          = gameObject.GetComponent<Button>();
        // Disables the button and tints the icon with the button's own disabled color.
        button.interactable = false;
        icon.color          = button.colors.disabledColor;
    }

    public void BuyRequest() {
        // PENDING時は購入処理できない
        if (data_.IsPendingItem()) {
            return;
        }
        
		// ストーンを購入する前に
		int limit = UserStatusManager.Instance.UserStoneModel.paidStone + data_.StoneData.SetNumber;
		if (limit > MaxPaidStoneLimit) {
			string message1 = string.Format("所持可能上限数を超過する為、\nアイテムをお買い上げ頂くことができません。\n{0} ⇒ {1}", UserStatusManager.Instance.UserStoneModel.paidStone, UserStatusManager.Instance.UserStoneModel.paidStone + data_.StoneData.SetNumber);
			
			UISceneManager.Instance.LocalTransition(
				UIScene.Id.PopupMessage, 
				new PopupModel(
					PopupModel.TitleLabel.Num37,
					message1,
					string.Empty,
					new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
						{
							PopupModel.ComponentLabel.OkBt,
							(controller, payload) => {
								UISceneManager.Instance.Back(true);
							}
						},
					}
				),
				true
			);
			return;
		}

        // 別画面にするなら、外で処理する
        if (data_.onCallBackBuyRequest == null) {
            // The checkpoint is set before either transition below.
            UISceneManager.Instance.SetCheckpoint();

            // An empty BirthFix means no birth date is on record. In that case the entry fields
            // are cleared and the age popup opens with this item; otherwise it goes straight to
            // the confirmation screen.
            if (UserLoginManager.Instance.BirthFix == string.Empty) {
                UserLoginManager.Instance.BirthYear  = string.Empty;
                UserLoginManager.Instance.BirthMonth = string.Empty;
                UserLoginManager.Instance.BirthDay   = string.Empty;
                UISceneManager.Instance.LocalTransition(UIScene.Id.PopupAgeConf, data_, true);
            }
            else {
                UISceneManager.Instance.Transition(UIScene.Id.ShopBuyItemConf, data_, true);
            }
        } else {
            data_.onCallBackBuyRequest(data_);
        }
    }
}
