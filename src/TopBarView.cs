/*
 * Fills the top bar from user status and stone counts: name, money, the sum of free and paid
 * stones, two stamina gauges with excess gauges, recovery countdowns, current and max values,
 * level and experience. Only the two-argument Display does any work; the one-argument Display and
 * UpdateModel are empty.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TopBarView : MonoBehaviour , IView<UserStatusModel>
{
	public Text playerName;
	public Text coins;
	public Text premiumCoins;

	public Slider	healthGauge;
	public Slider	healthExcessGauge;

	public Slider	staminaGauge;
	public Slider	staminaExcessGauge;

	public Text		healthText;
	public Text		staminaText;
	public Text playerLevel;
	public Text toNextLevel;
	public UIGauge expGauge;
	public Text aeCurrent;
	public Text aeSlash;
	public Text aeMax;

	public void Display(UserStatusModel data)
	{
	}

	public void Display(UserStatusModel data, UserStoneModel stone_model)
	{
		playerName.text = data.Name;

		premiumCoins.text = (stone_model.freeStone + stone_model.paidStone).ToString();


		coins.text		= data.Money.ToString();

		//----体力
		float stamina = (float)data.IngameNowBattleStamina / (float)data.MaxBattleStamina;
		// The excess gauge gets the part of the ratio above 1, so 150/100 gives 1.5 on the main
		// gauge and 0.5 on the excess gauge, while anything at or below max gives 0.
		float staminaRemain = stamina - 1.0f;
		if (staminaRemain < 0.0f)
		{
			staminaRemain = 0.0f;
		}
		staminaGauge.value = stamina;
		staminaExcessGauge.value = staminaRemain;

		//----盾
		float health = (float)data.IngameNowStamina / (float)data.MaxStamina;
		float healthRemain = health - 1.0f;
		if (healthRemain < 0.0f)
		{
			healthRemain = 0.0f;
		}
		healthGauge.value = health;
		healthExcessGauge.value = healthRemain;

		// Splits remaining seconds into minutes and zero-padded seconds, for example 125 gives
		// 2:05.
		healthText.text = "あと " + Mathf.FloorToInt(data.RestStaminaTime / 60).ToString() + ":" + (data.RestStaminaTime % 60).ToString().PadLeft(2,'0');

		staminaText.text = "あと " + Mathf.FloorToInt(data.RestBattleStaminaTime / 60).ToString() + ":" + (data.RestBattleStaminaTime % 60).ToString().PadLeft(2, '0');

		aeCurrent.text = data.IngameNowStamina.ToString();
		string strColor = string.Empty;
		// Colour depends on NowStamina, while the number shown is IngameNowStamina: yellow at or
		// above MaxStamina, otherwise white.
		if (data.NowStamina >= data.MaxStamina)
		{
			strColor = "#FFFF00";
		}
		else
		{
			strColor = "#FFFFFF";
		}
		Color color;
		if (ColorUtility.TryParseHtmlString(strColor, out color))
		{
			aeCurrent.color = color;
		}
		aeMax.text = data.MaxStamina.ToString();

		playerLevel.text = data.Level.ToString();
		toNextLevel.text = data.next_exp.ToString();

		// 現在のレベルの次のレベルまでの必要経験値0～ が0～1
		float needExp = 0;
		// The gauge fraction is (need_exp - exp - next_exp) / (need_exp - exp), capped at 1, where
		// exp is the UserExp entry at this level; for example 300, 100 and 50 give 150/200 = 0.75.
		// The gauge stays 0 when need_exp is -1 or the table is missing.
		if(data.need_exp != -1 && AW_MasterManager.MasterManager.Instanse.UserExp != null)
		{
			int exp = AW_MasterManager.MasterManager.Instanse.UserExp[data.Level];
			needExp = Math.Min(1, (float)(data.need_exp - exp - data.next_exp) / (float)(data.need_exp - exp));
		}
		expGauge.SetTo(needExp);
	}
	public void UpdateModel(UserStatusModel model)
	{
	}
}
