/*
 * Shows a confirmation dialog before an action that spends something. It picks a title sprite and
 * a before-to-after balance line by Type, sets the message, and wires the caller's OK and cancel
 * actions onto the buttons. Both buttons also get a shared handler that disables them after one
 * press. Display makes them interactable again each time it is shown.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// スペンド値のある処理の確認を行うパネル.
/// 交換、各種強化、バトルで使用.
/// </summary>
public class SpendConfirmPanel : MonoBehaviour {
	/// <summary>
	/// 確認パネルのタイプ.
	/// </summary>
	public enum Type {
		/// <summary>
		/// 交換.
		/// </summary>
		Exchange,
		/// <summary>
		/// 育成.
		/// </summary>
		Upgrade,	
		/// <summary>
		/// 合成.
		/// </summary>
		Fusion,		
		/// <summary>
		/// リミットブレイク.
		/// </summary>
		Pushlimit,
		/// <summary>
		/// アドアーマー作成.
		/// </summary>
		AddarmorCreate,
		/// <summary>
		/// バトル.
		/// </summary>
		Battle
	};

	[Header("タイトル関係")]
	public List<Sprite> titleSpriteList;	/// 各タイトル用スプライトリスト
	public Image title;						/// タイトルとして変更するImage
	[Header("コンテンツ(アラート)関係")]
	public Text message;						/// 表示メッセージ
	public Text spend;							/// 所有/消費スペード
	[Header("ボタン")]
	public Button okButton;						/// OKボタン	
	public Button cancelButton;					/// キャンセルボタン

	private UnityAction okAction_;				/// OKボタンが押されたとき
	private UnityAction cancelAction_;			/// キャンセルボタンが押されたとき

	/// <summary>
	/// 表示.
	/// </summary>
	/// <param name="type">種類.</param>
	/// <param name="messageStr">メッセージ.</param>
	/// <param name="before">変更前の数値（整数）.</param>
	/// <param name="after">変更後の数値（整数）.</param>
	/// <param name="okAction">OKボタンが押されたとき実行されるコールバック.</param>
	/// <param name="cancelAction">キャンセルボタンが押されたとき実行されるコールバック.</param>
	/// <param name="spendItemName">消費アイテム名（交換フラグが立っているとき使用）.</param>
	/// <param name="spendItemUnitName">消費アイテムの単位名（交換フラグが立っているとき使用）.</param>
	public void Display(Type type, 
	                    string messageStr,
	                    string before,
	                    string after, 
	                    UnityAction okAction, 
	                    UnityAction cancelAction, 
	                    string spendItemName = "",
	                    string spendItemUnitName = ""){
		gameObject.SetActive(true);

		//タイトルを設定.
		SetTitleSprite_(type);
		//メッセージ設定.
		message.text = messageStr;
		//消費表示を設定.
		SetSpendText_(type, before, after, spendItemName, spendItemUnitName);
		//2週する可能性がある処理なのでボタンが押されたら使えないように.
		okButton.interactable = true;
		// Re-enables both buttons because ButtonCallback_ left them disabled after the last press.
		cancelButton.interactable = true;
		//コールバック設定.
		if(okAction_ != okAction){
			if(okAction_ != null) okButton.onClick.RemoveListener(okAction_);
			okAction_ = okAction;
			okButton.onClick.RemoveListener(okAction);
			okButton.onClick.AddListener(okAction);

			// Re-attaches the shared disabling handler in the same way, so that it is never
			// registered twice on this button.
			okButton.onClick.RemoveListener(ButtonCallback_);
			okButton.onClick.AddListener(ButtonCallback_);
		}
		if(cancelAction_ != cancelAction){
			// Same replacement rule for the cancel button, keyed on the stored cancelAction_.
			if(cancelAction_ != null) cancelButton.onClick.RemoveListener(cancelAction_);
			cancelAction_ = cancelAction;
			cancelButton.onClick.RemoveListener(cancelAction);
			cancelButton.onClick.AddListener(cancelAction);

			cancelButton.onClick.RemoveListener(ButtonCallback_);
			cancelButton.onClick.AddListener(ButtonCallback_);
		}
	}

	/// <summary>
	/// ボタンが押されたとき共通で実行される処理.
	/// </summary>
	private void ButtonCallback_(){
		//2週する可能性がある処理なのでボタンが押されたら使えないように.
		okButton.interactable = false;
		cancelButton.interactable = false;
	}

	/// <summary>
	/// タイトルの画像をセットする.
	/// </summary>
	/// <param name="type">Type.</param>
	private void SetTitleSprite_(Type type){
		// Stays null, so the title shows no sprite, for a Type value outside the six cases below.
		Sprite targetSprite = null;
		switch(type){
		case Type.Exchange:
			// The indexes are fixed by Type. titleSpriteList needs at least six sprites in
			// Exchange-to-Battle order, or indexing it throws.
			targetSprite = titleSpriteList[0];
			break;
		case Type.Upgrade:
			targetSprite = titleSpriteList[1];
			break;
		case Type.Fusion:
			targetSprite = titleSpriteList[2];
			break;
		case Type.Pushlimit:
			targetSprite = titleSpriteList[3];
			break;
		case Type.AddarmorCreate:
			targetSprite = titleSpriteList[4];
			break;
		case Type.Battle:
			targetSprite = titleSpriteList[5];
			break;
		}
		title.sprite = targetSprite;
	}

	/// <summary>
	/// spend.textにセットするものを変更.
	/// </summary>
	private void SetSpendText_(Type type, string before, string after, string spendItemName, string spendItemUnitName){
		string result = string.Empty;
		switch(type){
		case Type.Exchange:
			// Only Exchange uses the item name and unit name. With the default empty arguments,
			// the first line has no name and the amounts have no unit, for example "100 ⇒ 40".
			result = string.Format("所持{0}\n{1}{2} ⇒ {3}{4}", spendItemName,  before, spendItemUnitName, after, spendItemUnitName);
			break;
		case Type.Upgrade:
		case Type.Fusion:
		case Type.Pushlimit:
		case Type.AddarmorCreate:
			// The four upgrade-style types share one format with a fixed LC unit, for example
			// before "500" and after "300" give "500LC ⇒ 300LC".
			result = string.Format("所持リンクコイン\n{0}LC ⇒ {1}LC", before, after);
			break;
		case Type.Battle:
			result = string.Format("所持星屑石\n{0}個 ⇒ {1}個", before, after);
			break;
		}


		spend.text = result;
	}
	
}
