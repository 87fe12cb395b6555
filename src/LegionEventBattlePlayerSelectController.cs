/*
 * Builds the opponent list for a chosen team and sends the player to battle confirmation. Display
 * lists either real players from battle_user_list or, when that list is null, the first deck entry
 * of each extra deck group. Each entry is stamped with the event id, team name and frame name that
 * the row view draws. The back handler rebuilds the team-select model.
 */
using UnityEngine;
using QuavoVio;
using Templates;
using AW_MasterManager;

public class LegionEventBattlePlayerSelectController : Controller<LegionEventBattlePlayerSelectModel> , IView<LegionEventBattlePlayerSelectModel>
{
	private LegionEventBattlePlayerSelectModel data_;

	public LegionEventBattlePlayerSelectListView itemTemplate;
	public Transform itemOrigin;

	public LegionEventBattlePlayerSelectView view;

	void OnEnable()
	{}

	public override void Dispatch (LegionEventBattlePlayerSelectModel data)
	{
		data_ = data;
		Display (data);
	}

	public void Display(LegionEventBattlePlayerSelectModel data)
	{
		Utils.CleanChildren (itemOrigin);

		// A null battle_user_list selects the extra-deck path; an empty but non-null list shows no
		// rows.
		if (data.battle_user_list != null) {
			foreach (BattleUserData item in data.battle_user_list) {
				item.legion_event_id = data.legion_event_id;
				item.legion_name = data.target_legion_name;
				item.frame_file_name = data.target_legion_frame_name;
				System.Action<BattleUserData> configure = model => {
					LegionEventBattlePlayerSelectListView m_item = Utils.Clone (itemTemplate, itemOrigin);
					m_item.Display(model);
					m_item.tag.onClick.AddListener(() => onPlayerTag(model));
				};
				configure (item);
			}

			// view
			view.Display (data);
		}

		else {
			foreach (ExtraDeckGroup extra in data.extra_deck_group) {
				// Only the first ExtraDeckInfo of each group gets a row; a group with an empty
				// array throws here.
				extra.extra_deck_info[0].legion_event_id = data.legion_event_id;
				extra.extra_deck_info[0].legion_name = data.target_legion_name;
				extra.extra_deck_info[0].frame_file_name = data.target_legion_frame_name;
				System.Action<ExtraDeckInfo> configure = model => {
					LegionEventBattlePlayerSelectListView m_item = Utils.Clone (itemTemplate, itemOrigin);
					m_item.Display(model);
					m_item.tag.onClick.AddListener(() => onPlayerTag(model));
				};
				configure (extra.extra_deck_info[0]);
			}
			// view
			view.Display (data);
		}
	}

	public void OnClickBackButton()
	{
		LegionEventBattleLegionSelectModel model = new LegionEventBattleLegionSelectModel ();
		model.legion_event_id = data_.legion_event_id;
		// my_legion and rank are carried back because the team-select init sets neither, yet its
		// view displays both.
		model.my_legion = data_.my_legion;
		model.rank = data_.rank;
		UISceneManager.Instance.Transition (UIScene.Id.LegionEventLegionSelect, model, true, string.Empty);
	}

	// EV攻略選択
	public void onPlayerTag(BattleUserData data)
	{
		// 挑戦する相手を見る遷移
		LegionEventBattleConfModel model = new LegionEventBattleConfModel();
		model.legion_event_id = data.legion_event_id;
		model.target_user_masters_id = data.user_masters_id;
		model.target_user_name = data.name;
		model.rank = data_.rank;
		model.target_legion_masters_id = data_.legion_master_id;
		model.target_legion_name = data_.target_legion_name;
		model.target_legion_frame_name = data_.target_legion_frame_name;

		UISceneManager.Instance.Transition (UIScene.Id.LegionEventBattleConf, model, true, string.Empty);
	}

	// 予備データ攻略
	public void onPlayerTag(ExtraDeckInfo data)
	{
		// 挑戦する相手を見る遷移
		LegionEventBattleConfModel model = new LegionEventBattleConfModel();
		model.legion_event_id 					= data.legion_event_id;
		// The deck's event_team_extra_deck_masters_id becomes the group id, and any value other
		// than -1 makes the confirmation view show the extra deck instead of a player's deck.
		model.event_team_extra_deck_masters_group_id 	= data.event_team_extra_deck_masters_id;
		model.event_team_extra_legion_masters_id 		= data.extra_legion_master_id;

		model.target_legion_name = data_.target_legion_name;
		model.target_legion_frame_name = data_.target_legion_frame_name;

		// 自軍 ボス表示対応のため初期値
		model.target_user_masters_id = -1;
		model.target_user_name = string.Empty;

		UISceneManager.Instance.Transition (UIScene.Id.LegionEventBattleConf, model, true, string.Empty);
	}
}
