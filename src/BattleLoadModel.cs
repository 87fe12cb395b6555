/*
 * Holds the settings handed to the battle loading scene: deck number, target user, quest and
 * scenario models, a flag for the post-first-battle script, ids defaulting to -1, a scene id and a
 * string param.
 */
using System;

public class BattleLoadModel : Model
{
    public Int32 select_deck_no;
    public string target_user_name = string.Empty;
    public QuestConfirmationModel quest_confirmation_model;
    public ScenarioModel scenario_model;
    public int raid_boss_summary_id = -1;
	 public int legion_evemt_id = -1;
	 public int target_user_master_id = -1;
    /// <summary> 対人戦の1戦目終了後通信処理の開始に利用
    /// </summary>
    public bool is_battle_end_script;
	 public int event_team_extra_deck_masters_group_id = -1;
	 public int event_team_extra_legion_masters_id = -1;
	 public UIScene.Id transScene = UIScene.Id.None;
	 public String param;            //戦闘開始の時に使う

}
