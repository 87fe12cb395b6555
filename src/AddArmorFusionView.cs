/*
 * Shows the material slots, the exp and cost figures, and the state of the fuse and recommend
 * buttons for the model it's given. Display applies any combine campaign rates for the player's
 * level to the figures. It stores the final cost in Money for the controller's confirm dialog and
 * colours the text from hex strings set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AW_GameInfoManager;
using AW_GameDefine;
using AW_MasterManager;
using AW_InGame;
using UnityEngine.Events;

/// <summary>
/// 下部の素材強化外装表示と合成ボタンを担当
/// </summary>
public class AddArmorFusionView : MonoBehaviour, IView<AddArmorFusionModel>
{
	// 素材カードが未選択状態の時の画像
	public Sprite NoEnancedSelectedSprite;

	///クローン用の強化外装
	public GameObject enhancedPrefab;

	/// <summary>
	/// Slots are filled in order from the selection, so entry n lands in slot n.
	/// </summary>
	public GameObject[] fusionEnhanceds = new GameObject[AddArmorFusionModel.MAX_SELECTED_CARDS];
	public Text grantExp;
	public Text spendValue;
	public Button startFusion;
	public Button recommendButton;

	[SerializeField]
	private string Normal_Exp_Text_Color = "#FFFFFF";
	[SerializeField]
	private string Campaign_Exp_Text_Color = "#FFFFFF";
	[SerializeField]
	private string Normal_Money_Text_Color = "#FFFFFF";
	[SerializeField]
	private string Campaign_Money_Text_Color = "#FFFFFF";
	[SerializeField]
	private string Shortage_Money_Text_Color = "#FF0000";

	/// <summary>
	/// Campaign-adjusted cost from the last Display, which the controller reads when it builds the
	/// confirm dialog.
	/// </summary>
	public int Money { get; set; }

	public void Display(AddArmorFusionModel data)
	{
		//ロングタップアクションはここで組み込む
		for (int i = 0; i < fusionEnhanceds.Length; i++)
		{
			// Listeners are cleared on every slot, so empty slots don't keep the previous card's
			// long tap.
			CardView card = fusionEnhanceds[i].GetComponent<CardView>();
			card.OnLongTap.RemoveAllListeners();
		}

		int n;
		for (n = 0 ; n < data.EnhancedsSelected.Count; n++)
		{
			SetEnhancedSelected( data.EnhancedsSelected[n], fusionEnhanceds[n] );
		}
		// Slots past the selection count get the empty sprite.
		for ( ; n < fusionEnhanceds.Length; n++) {
			fusionEnhanceds[n].GetComponent<Image>().sprite = NoEnancedSelectedSprite;
		}

		//レベルに紐づいた増加割合は、ログイン後に展開です。
		Dictionary<GameDefine.CampaignType, int> param = GameInfoManager.Instance.getCombineCampaign(UserStatusManager.Instance.UserStatusModel.Level);

		//実際の数値を書きます。
		int resultExp = data.baseExp;
		this.Money = data.spendValue;

		bool isMoneyCamp = false;
		Color moneyColor = Color.white;

		// EAの追加経験値をキャンペーンが適用
		if (param != null && param.ContainsKey(GameDefine.CampaignType.CombineEAEXP))
		{
			// The campaign value is a percentage. For example, 150 exp at 150 gives 22500 / 100 =
			// 225; the integer division truncates before 0.5f is added.
			resultExp = (int)((resultExp * param[GameDefine.CampaignType.CombineEAEXP] / 100) + 0.5f);
			this.grantExp.text = resultExp.ToString();
			moneyColor = Color.white;
			// If the hex string fails to parse, the text keeps its previous colour.
			if (ColorUtility.TryParseHtmlString(this.Campaign_Exp_Text_Color, out moneyColor))
			{
				this.grantExp.color = moneyColor;
			}
		}
		else
		{
			this.grantExp.text = resultExp.ToString();
			moneyColor = Color.white;
			if (ColorUtility.TryParseHtmlString(this.Normal_Exp_Text_Color, out moneyColor))
			{
				this.grantExp.color = moneyColor;
			}
		}

		// 強化合成消費をキャンペーンが適用
		if (param != null && param.ContainsKey(GameDefine.CampaignType.CombineEAMoney))
		{
			this.Money = (int)((this.Money * param[GameDefine.CampaignType.CombineEAMoney] / 100) + 0.5f);
			this.spendValue.text = this.Money.ToString();
			isMoneyCamp = true;
		}
		else
		{
			this.spendValue.text = Money.ToString();
		}

		float has = UserStatusManager.Instance.UserStatusModel.Money;
		// Shortage is judged on Money, after the money campaign rate, and the
		// fuse button below uses the same value.
		if (has < this.Money)
		{
			moneyColor = Color.red;
			if (ColorUtility.TryParseHtmlString(this.Shortage_Money_Text_Color, out moneyColor))
			{
				this.spendValue.color = moneyColor;
			}
		}
		else
		{
			moneyColor = Color.white;
			string targetColor = (isMoneyCamp) ? this.Campaign_Money_Text_Color : this.Normal_Money_Text_Color;
			if (ColorUtility.TryParseHtmlString(targetColor, out moneyColor))
			{
				this.spendValue.color = moneyColor;
			}
		}

		//ベースが無い=ダメ
		//素材が一つもない＝ダメ
		//お金が足りない＝ダメ
		bool cando = data.EnhancedsSelected.Count > 0 && data.MainEnhancedSelected != null && this.Money <= has;
		// Fusion needs a base, at least one material and enough money for Money.
		startFusion.GetComponent<Button>().interactable = cando;

		if (data.MainEnhancedSelected != null)
		{
            // Recommend is enabled only while the base is below its level cap of OverlapCount +
            // 10.
            if (data.MainEnhancedSelected.Level < data.MainEnhancedSelected.OverlapCount + AddArmorPushLimitsController.AddArmorDefaultMaxLv)
            {
                this.recommendButton.interactable = true;
            }
            else
            {
                this.recommendButton.interactable = false;
            }
		}
		else
		{
			this.recommendButton.interactable = false;
		}
		
	}

	///<summary>
	///カードを設定するよ。選択ウィンドウとは別途です。
	///</summary>
	private void SetEnhancedSelected(UserEnhancedArmorModel enhanced, GameObject card)
	{
		CardView addarmorFusionEnhancedCard = card.GetComponent<CardView>();

		// Cleared first so that repeated Display calls don't stack listeners.
		addarmorFusionEnhancedCard.OnLongTap.RemoveAllListeners();

		addarmorFusionEnhancedCard.OnLongTap.AddListener(() => 
		{
			CardUtils.GoToEnhancedDetails(enhanced);
		});

		addarmorFusionEnhancedCard.Display(enhanced.EnhancedArmor, true);
	}

	public void Reset()
	{
	}
}
