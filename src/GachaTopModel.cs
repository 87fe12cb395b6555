/*
 * Holds one gacha entry of the top screen together with its rotating recommended-card display.
 * init reads the entry's fields and, based on gacha_type_master_id, fills at most one of
 * gacha_master, step_gacha_master or box_gacha_master from the same xxx_gacha_master object. It
 * also attaches the matching play record and resets the recommendation state.
 * UpdataRecommendDataTimer, fed Time.deltaTime, advances recommendDataIndex cyclically when the
 * timer ends; RetreatRecommendData and the slide flags support manual movement. checkLimitNormal
 * and checkLimitStepUp compare play counts with master limits. RecomandCardsData parses one
 * recommended card and, for rarity-7 cards, collects its evolution cards from MasterManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Gasha;
using AW_MasterManager;
using ELMERIA.Util;

public class GachaTopModel : Model
{
	public int id;
	public int gacha_type_master_id;
	public int masters_id;
	public int display_number;
	public int gacha_recommended_card_masters_group_id;
	public string open_datetime;
	public int first_flag;
	public int continuity_first_flag;
	public string close_datetime;
	/// <summary>
	/// Reset to false by init and set to true only by checkLimitNormal.
	/// </summary>
	public bool single_limit;
	public bool continue_limit;
	public GalvaLin.GachaMasterData gacha_master;
	public GalvaLin.StepUpGachaMasterData step_gacha_master;
	public GalvaLin.BoxGachaMasterData box_gacha_master;
	public List<RecomandCardsData> recommand_data;
	public int recommendDataIndex;
	/// <summary>
	/// One timer per entry, so each entry's recommendations rotate independently;
	/// ResetRecommendData and ResetRecommendTimer restart it with RECOMMEND_CHANGE_TIME.
	/// </summary>
	public DeltaTimer recommendDataTimer = new DeltaTimer();
	public bool isTransition;
	/// <summary>
	/// Static and shared by every entry; it is read only when a timer is set again.
	/// </summary>
	public static float RECOMMEND_CHANGE_TIME = 10.0f;
	public bool isSlide;
	public UserPlayData play_data;

	public override void init(Dictionary<string,object> data)
	{
		// Passing nulls leaves the masters without event points or items, and play_data stays
		// null, so limits based on play counts never trigger.
		this.init(data, null, null, null);
	}
	
	// 各種データを初期化
	public void init(Dictionary<string,object> data, List<UserEventPoint> evPoint = null, List<UserItemData> userItems = null, Dictionary<int, UserPlayData> playData = null)
	{
		id								= System.Convert.ToInt32(data["id"]);
		gacha_type_master_id			= System.Convert.ToInt32(data["gacha_type_masters_id"]);
		masters_id						= System.Convert.ToInt32(data["masters_id"]);
		display_number					= System.Convert.ToInt32(data["display_number"]);
		gacha_recommended_card_masters_group_id = System.Convert.ToInt32(data["gacha_recommended_card_masters_group_id"]);
		open_datetime					= data["open_datetime"].ToString();
		first_flag						= System.Convert.ToInt32(data["first_flag"]);
		continuity_first_flag			= System.Convert.ToInt32(data["continuity_first_flag"]);
		close_datetime					= data["close_datetime"].ToString();

		// Types other than 1 to 3 leave all three masters null, and the limit checks then return
		// false for the entry.
		switch(gacha_type_master_id)
		{
			case 1 :
				gacha_master = new GalvaLin.GachaMasterData();
				gacha_master.init((Dictionary<string,object>)data["xxx_gacha_master"], evPoint, userItems);
				break;
			case 2 :
				List<object> step_data = (List<object>)data["step_up_gacha_group_masters"];
				step_gacha_master = new GalvaLin.StepUpGachaMasterData();
				step_gacha_master.init((Dictionary<string, object>)data["xxx_gacha_master"], step_data, evPoint);
				break;
			case 3 :
				box_gacha_master = new GalvaLin.BoxGachaMasterData();
				box_gacha_master.init ((Dictionary<string, object>)data ["xxx_gacha_master"], evPoint, userItems);
				break;
			default :
				break;
		}

		// UserPlayData存在するならデータ取得
		if (playData != null && playData.ContainsKey (this.id)) {
			this.play_data = playData [this.id];
		} else {
			this.play_data = null;
		}
		single_limit = false;
		continue_limit = false;
		ResetRecommendData();		
	}

	/// <summary>
	/// おすすめタイマー進行
	/// </summary>
	public bool UpdataRecommendDataTimer()
	{
		// Uses Time.deltaTime, so it should be called once per frame. It returns true on the frame
		// the index switches so the caller can refresh the view.
		recommendDataTimer.Update(Time.deltaTime);
		if(recommendDataTimer.IsEnd())
		{
			AdvanceRecommendData();
			recommendDataTimer.Reset();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// おすすめ表示の初期化
	/// </summary>
	public void ResetRecommendData()
	{
		recommendDataIndex = 0;
		recommendDataTimer.Set(0, 1, RECOMMEND_CHANGE_TIME, true);
		isTransition = false;
	}

	/// <summary>
	/// おすすめタイマーリセット
	/// </summary>
	public void ResetRecommendTimer()
	{
		recommendDataTimer.Set(0, 1, RECOMMEND_CHANGE_TIME, true);
	}
	
	/// <summary>
	/// おすすめデータ切り替え(進める方向)
	/// </summary>
	public void AdvanceRecommendData()
	{
		if (recommand_data == null)
		{ // おすすめデータが存在しないガチャ
			return;
		}
		recommendDataIndex ++;
		// Wraps around: with 3 cards, index 2 becomes 3 % 3 = 0. The lists come from
		// recommand_master groups, which hold at least one card.
		recommendDataIndex = recommendDataIndex % recommand_data.Count;
	}
	
	/// <summary>
	/// おすすめデータ切り替え(戻す方向)
	/// </summary>
	public void RetreatRecommendData()
	{
		if (recommand_data == null)
		{
			return;
		}
		recommendDataIndex --;
		// Wraps backwards: with 3 cards, index 0 becomes 2.
		if(recommendDataIndex < 0)
		{
			recommendDataIndex = recommand_data.Count - 1;
		}
	}
	
	/// <summary>
	/// おすすめがスライド中分岐
	/// </summary>
	/// <returns></returns>
	public bool IsSlide()
	{
		return isSlide;
	}
	
	/// <summary>
	/// おすすめスライド開始
	/// </summary>
	public void SlideStart()
	{
		isSlide = true;
	}
	
	/// <summary>
	/// おすすめスライド終了
	/// </summary>
	public void SlideEnd()
	{
		isSlide = false;
	}

	/// <summary>
	/// Returns true only when both single and multi pulls are unavailable. A kind is unavailable
	/// when its spend value is 0 or less, when its limit count is negative, or when play_data
	/// counts reach a positive limit; a limit of 0 never marks it used up. Example: spend_value
	/// 100, limit_count 1, use_count 1 and continuity_spend_value 0 gives true. The limit flags are
	/// set only for limit causes, not for a missing spend value.
	/// </summary>
	public bool checkLimitNormal()
	{
		if (gacha_master == null)
		{
			return false;
		}
		bool result = false;
		bool single = false;
		bool single_spend = false;
		if(this.gacha_master.spend_value > 0){
			if(this.gacha_master.limit_count > 0)
			{
				if (this.play_data != null && this.play_data.use_count >= this.gacha_master.limit_count) {//単発消費
					single = true;
					this.single_limit = true;
				}
			} else if(this.gacha_master.limit_count < 0) {
				//繰り返し回数が負数
				single = true;
				this.single_limit = true;
			}
		} else {
			//単発がそもそも存在しない
			single = true;
		}

		if(this.gacha_master.continuity_spend_value > 0) {
			if (this.gacha_master.continuity_limit_count > 0) {
				if (this.play_data != null && this.play_data.continue_use_count >= this.gacha_master.continuity_limit_count) {//連発消費
					single_spend = true;
					this.continue_limit = true;
				}
			} else if (this.gacha_master.continuity_limit_count < 0) {
				single_spend = true;
				this.continue_limit = true;
			}
		} else {
			//連発がそもそも存在しない
			single_spend = true;
		}

		if (single && single_spend) {
			result = true;
		}
		return result;
	}

	/// <summary>
	/// ステップアップ上限判定
	/// </summary>
	/// <returns></returns>
	public bool checkLimitStepUp()
	{
		if (this.step_gacha_master == null)
		{
			return false;
		}
		if (this.play_data == null) {
			return false;
		}
		bool result = false;
		// 回数制限かつ最大回数に達しているなら
		if (this.step_gacha_master.after_final_step_type == 1 && this.play_data.use_count >= this.step_gacha_master.max_count) {
			result = true;
		}
		return result;
	}

	public bool checkLimitBox()
	{
		bool result = false;
		return result;
	}
}

public class RecomandCardsData
{
	public int id;
	public int group_id;
	public int display_number;
	public int card_masters_id;
	public string description_text;
	public List<CardMaster> evolutionCardMasters;
	public bool isEvolutionVisible;
	
	public void init(Dictionary<string, object> data)
	{
		id					= System.Convert.ToInt32(data["id"]);
		group_id			= System.Convert.ToInt32(data["group_id"]);
		display_number		= System.Convert.ToInt32(data["display_number"]);
		card_masters_id		= System.Convert.ToInt32(data["card_masters_id"]);
		// A direct cast, so a non-string value throws InvalidCastException.
		description_text	= (string)data["description_text"];
		evolutionCardMasters = new List<CardMaster>();

		CardMaster card = null;
		if (MasterManager.Instanse.CardMaster.ContainsKey(this.card_masters_id))
		{
			card = MasterManager.Instanse.CardMaster[this.card_masters_id];
		}
		
		// レア度が最高ランクでないのなら何もしない
		if (card == null || card.rarity != 7)// 特別ランクでないなら
		{
			return;
		}

		isEvolutionVisible = false;

		Dictionary<int, CardEvolution> evolutions = null;
		// The as cast yields null if the result is not this dictionary type, and the null check
		// below covers that case. Evolution entries whose card is absent from CardMaster are
		// skipped.
		evolutions = MasterManager.Instanse.getEvolutionSetting(card.evolution_id, false) as Dictionary<int, CardEvolution>;
		
		if (evolutions != null)
		{
			foreach(KeyValuePair<int, AW_MasterManager.CardEvolution> kv in evolutions)
			{
				if (MasterManager.Instanse.CardMaster.ContainsKey(kv.Value.card_masters_id))
				{
					CardMaster card2 = MasterManager.Instanse.CardMaster[kv.Value.card_masters_id];
					this.evolutionCardMasters.Add(card2);
				}
			}
		}

	}

	public void ChangeEvolutionVisible()
	{
		this.isEvolutionVisible = !this.isEvolutionVisible;
	}

	public bool HasEvolution()
	{
		if (this.evolutionCardMasters == null)
		{
			return false;
		}
		return this.evolutionCardMasters.Count > 0;
	}
}
