/*
 * Builds the list of teams to attack: one cloned row per regular legion, then one per extra
 * legion, and sends the player to player selection for the tapped team. Dispatch stores the model
 * in data_, which the tap and back handlers read, so it must run before any click.
 */
using UnityEngine;
using AW_API_PostCreate;
using QuavoVio;

public class LegionEventBattleLegionSelectController : Controller<LegionEventBattleLegionSelectModel> , IView<LegionEventBattleLegionSelectModel>
{
	private LegionEventBattleLegionSelectModel data_;

	public LegionEventTopView itemTemplate;
	public Transform itemOrigin;

	public LegionEventBattleLegionSelectView view;

	void OnEnable()
	{
	}

	public override void Dispatch (LegionEventBattleLegionSelectModel data)
	{
		data_ = data;
		Display (data);
	}

	public void Display(LegionEventBattleLegionSelectModel data)
	{
		// Clearing first keeps repeated Display calls from stacking duplicate rows.
		Utils.CleanChildren (itemOrigin);

		foreach (LegionInfo item in data.legion_info) {
			item.event_id = data.legion_event_id;
			System.Action<LegionInfo> configure = model => {
				LegionEventTopView m_item = Utils.Clone (itemTemplate, itemOrigin);
				m_item.Display(model, true);
				m_item.tag.onClick.AddListener(() => onTeamTag(model));
			};
			configure (item);
		}

		foreach (ExtraLegionData extra in data.extra_legion_info) {
			extra.event_id = data.legion_event_id;
			System.Action<ExtraLegionData> configure = model => {
				// Extra legions have no level or correction value, so the row gets a placeholder
				// LegionInfo with -1 for both and the generic team_bg frame.
				LegionInfo info = new LegionInfo();
				info.name 					= model.name;
				info.flame_file_name 		= "team_bg";
				info.average_level 			= -1;
				info.correction_value 		= -1;
				info.event_id 				= model.event_id;

				LegionEventTopView m_item = Utils.Clone (itemTemplate, itemOrigin);
				m_item.Display(info, true);
				// Here model is an ExtraLegionData, so this binds the extra-legion overload of
				// onTeamTag.
				m_item.tag.onClick.AddListener(() => onTeamTag(model));
			};
			configure (extra);
		}

		view.Display (data);
	}

	public void onTeamTag(LegionInfo info) {
		LegionEventBattlePlayerSelectModel model = new LegionEventBattlePlayerSelectModel ();
		model.rank 						= data_.rank;
		model.legion_event_id 			= data_.legion_event_id;
		model.legion_master_id 			= info.event_team_legion_masters_id;
		model.target_legion_name 		= info.name;
		model.target_legion_frame_name	= info.flame_file_name;
		UISceneManager.Instance.Transition (UIScene.Id.LegionEventPlayerSelect, model, true, string.Empty);
	}

	public void onTeamTag(ExtraLegionData info) {
		LegionEventBattlePlayerSelectModel model = new LegionEventBattlePlayerSelectModel ();
		model.rank 						= data_.rank;
		model.legion_event_id 			= data_.legion_event_id;

		model.extra_legion_master_id 	= info.event_team_extra_legion_masters_id;
		// Sets legion_master_id to -1 and identifies the team by extra_legion_master_id, drawn
		// with the fixed extra_deck_team_bg frame.
		model.legion_master_id			= -1;

		model.target_legion_name 		= info.name;
		model.target_legion_frame_name	= "extra_deck_team_bg";
		UISceneManager.Instance.Transition (UIScene.Id.LegionEventPlayerSelect, model, true, string.Empty);
	}
		
	public void OnClickBackButton() {
		LegionEventTopModel model = new LegionEventTopModel ();
		model.legion_event_id = data_.legion_event_id;
		UISceneManager.Instance.Transition (UIScene.Id.LegionEventTop, model, true, string.Empty);
	}
}
