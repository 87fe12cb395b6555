/*
 * Confirms a legion event battle before it starts and routes the screen's buttons. Dispatch keeps
 * the model in data_, shows it through the view and hides the stamina warning. Handlers branch on
 * event_team_extra_deck_masters_group_id: -1 means a battle against a target user, and any other
 * value means an extra-deck battle. The models built for going back or starting the battle carry
 * different ids for each mode.
 */
using UnityEngine;
using AW_DataClasses;
using AW_MasterManager;
using System.Collections.Generic;
using QuavoVio;

public class LegionEventBattleConfController : Controller<LegionEventBattleConfModel>, IView<LegionEventBattleConfModel> {

	public GameObject BEMissingWarningPanel;

	public LegionEventBattleConfView View;
	LegionEventBattleConfModel data_;

	NavigateTo shopToggle_;

	void OnEnable()
	{
		// Looks up the navigation bar's shop button by its scene path once and caches it; if it is
		// not found, OnClickShopButton does nothing.
		if(shopToggle_ == null)
		{
			GameObject gameObj = GameObject.Find( "_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 5");
			if(gameObj != null)
			{
				shopToggle_ = gameObj.GetComponent<NavigateTo>();
			}
		}
	}
	void OnDisable()
	{
		if ( data_ != null ) {
			// Clears the deck chosen in party formation on leaving, so the next load falls back to
			// select_deck_no from the status call.
			data_.partyFormationSelectDeckNo = -1;
		}
	}

	public override void Dispatch(LegionEventBattleConfModel data)
	{
		data_ = data;
		Display(data);

		BEMissingWarningPanel.SetActive(false);
	}

	public void Display(LegionEventBattleConfModel data)
	{
		View.Display( data );
	}
	/// <summary>
	/// Ons the click back button.
	/// </summary>
	public void OnClickBackButton()
	{
		LegionEventBattlePlayerSelectModel modeldata = new LegionEventBattlePlayerSelectModel ();
		// Target-user mode passes the target legion master id; extra mode passes the extra legion
		// id and sets legion_master_id to -1.
		if ( data_.event_team_extra_deck_masters_group_id == -1 ) {
			modeldata.rank = data_.rank;
			modeldata.legion_event_id = data_.legion_event_id;
			modeldata.legion_master_id = data_.target_legion_masters_id;
			modeldata.target_legion_name = data_.target_legion_name;
			modeldata.target_legion_frame_name = data_.target_legion_frame_name;
		} else {
			modeldata.rank = data_.rank;
			modeldata.legion_event_id = data_.legion_event_id;
			modeldata.extra_legion_master_id = data_.event_team_extra_legion_masters_id;
			modeldata.target_legion_name = data_.target_legion_name;
			modeldata.target_legion_frame_name = data_.target_legion_frame_name;
			modeldata.legion_master_id = -1;
		}
		UISceneManager.Instance.Back(UIScene.Id.LegionEventBattleConf, modeldata, true , false , false , false );
	}

	/// <summary>
	/// Ons the click ability button.
	/// </summary>
	public void OnClickAbilityButton()
	{
		// Each value from getMainCard is used as a key into user_card_list, and the result maps
		// each slot key to that card's ability id.
		var main_list = data_.user_deck.getMainCard(View.selectedDeck+1);
		var list = new Dictionary<int,int>();
		foreach(var items in main_list)
		{
			AW_DataClasses.UserCardList.CardList card = data_.user_card_list.List[items.Value];
			list.Add(items.Key,card.ability_id);
		}
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.Transition(UIScene.Id.PopupAbility, new AbilityModel( View.deck, null, list, null ), false, string.Empty);
	}
	/// <summary>
	/// Ons the click battle start.
	/// </summary>
	public void OnClickBattleStart()
	{
		// With less than one battle stamina, the warning panel is shown and no battle starts.
		if ( UserStatusManager.Instance.UserStatusModel.ingame_now_battle_stamina < 1 ) {
			BEMissingWarningPanel.SetActive(true);
		}else{
			var new_model = new BattleLoadModel ();
			if ( data_.event_team_extra_deck_masters_group_id == -1 ) {
				new_model.legion_evemt_id = data_.legion_event_id;
				new_model.target_user_name = data_.target_user_name;
				new_model.target_user_master_id = data_.target_user_masters_id;
				// The view's deck index is zero-based while the number sent on is one-based: index
				// 0 becomes deck 1.
				new_model.select_deck_no = View.selectedDeck + 1;
			} else {
				new_model.legion_evemt_id = data_.legion_event_id;
				new_model.event_team_extra_deck_masters_group_id = data_.event_team_extra_deck_masters_group_id;
				new_model.event_team_extra_legion_masters_id = data_.event_team_extra_legion_masters_id;
				new_model.select_deck_no = View.selectedDeck + 1;
			}
			UISceneManager.Instance.LocalTransition (UIScene.Id.BattleLoad, new_model, true, string.Empty);
		}
	}

	/// <summary>
	/// Ons the click shop button.
	/// </summary>
	public void OnClickShopButton()
	{
		if(shopToggle_ == null)
		{
			return;
		}

		BEMissingWarningPanel.SetActive( false );
		shopToggle_.ToggleNavigateSwitchToggleFromScript(UIScene.Id.Shop, null, true, string.Empty, true, false);
	}

	/// <summary>
	/// Ons the click item button.
	/// </summary>
	public void OnClickItemButton()
	{
		BEMissingWarningPanel.SetActive( false );
		UISceneManager.Instance.Transition(UIScene.Id.ItemTop, null, true, string.Empty);
	}
	/// <summary>
	/// Ons the click close button.
	/// </summary>
	public void OnClickCloseButton()
	{
		BEMissingWarningPanel.SetActive( false );
	}
}
