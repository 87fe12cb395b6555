/*
 * Parses the enemy data of an extra deck: ExtraDeckInfo.init reads one slot's card and battle
 * stats, then builds one ActionPatternList per entry of its action-pattern list, in server order.
 * Each int field goes through Convert.ToInt32, so a missing key throws, a null value becomes 0 and
 * a numeric string is parsed.
 */
using UnityEngine;
using System.Collections.Generic;

// 追加データ追従
public class ActionPatternList
{
	public int select_priority;
	public int enemy_action_pattern_condition_type_masters_id;
	public int skill_store_turn_number;
	public int targer_type_masters_id;
	public int skill_store_rate;
	public int defense_rate;
	public int up_rate_attack;
	public int up_rate_defense;
	public int up_rate_agility;

	public void init(Dictionary<string, object> data)
	{
		select_priority = System.Convert.ToInt32(data["select_priority"]);
		enemy_action_pattern_condition_type_masters_id = System.Convert.ToInt32(data["enemy_action_pattern_condition_type_masters_id"]);
		skill_store_turn_number = System.Convert.ToInt32(data["skill_store_turn_number"]);
		targer_type_masters_id = System.Convert.ToInt32(data["targer_type_masters_id"]);
		skill_store_rate = System.Convert.ToInt32(data["skill_store_rate"]);
		defense_rate = System.Convert.ToInt32(data["defense_rate"]);
		up_rate_attack = System.Convert.ToInt32(data["up_rate_attack"]);
		up_rate_defense = System.Convert.ToInt32(data["up_rate_defense"]);
		up_rate_agility = System.Convert.ToInt32(data["up_rate_agility"]);
	}
}

public class ExtraDeckInfo
{
	/// <summary>
	/// init leaves these four unset; the player-select controller fills legion_event_id,
	/// legion_name and frame_file_name on the first entry of each group.
	/// </summary>
	public int 		legion_event_id;
	public int   	extra_legion_master_id;
	public string 	legion_name;
	public string 	frame_file_name;

	public int 	event_team_extra_deck_masters_id;
	public int 	deck_no;
	public int 	slot_number;
	public int 	slot_index;
	public int	card_masters_id;
	public int	hp;
	public int	attack;
	public int	defense;
	public int	agility;
	public int	attack_wait;
	public int	normal_attack_add_wait;
	public int	add_wait_correction_value;
	public int	skill_store_turn_number;
	public int	targert_type_masters_id;
	public int	skill_store_rate;
	public int	defense_rate;

	public ActionPatternList[] action_pattern_list;

	public void init(Dictionary<string, object> data)
	{
		event_team_extra_deck_masters_id = System.Convert.ToInt32(data["event_team_extra_deck_masters_id"]);
		deck_no = System.Convert.ToInt32(data["deck_no"]);
		slot_number = System.Convert.ToInt32(data["slot_number"]);
		slot_index = System.Convert.ToInt32(data["slot_index"]);
		card_masters_id = System.Convert.ToInt32(data["card_masters_id"]);
		hp = System.Convert.ToInt32(data["hp"]);
		attack = System.Convert.ToInt32(data["attack"]);
		defense = System.Convert.ToInt32(data["defense"]);
		agility = System.Convert.ToInt32(data["agility"]);
		attack_wait = System.Convert.ToInt32(data["attack_wait"]);
		normal_attack_add_wait = System.Convert.ToInt32(data["normal_attack_add_wait"]);
		add_wait_correction_value = System.Convert.ToInt32(data["add_wait_correction_value"]);
		skill_store_turn_number = System.Convert.ToInt32(data["skill_store_turn_number"]);
		// This field reads the key target_type_masters_id, while ActionPatternList reads
		// targer_type_masters_id.
		targert_type_masters_id = System.Convert.ToInt32(data["target_type_masters_id"]);
		skill_store_rate = System.Convert.ToInt32(data["skill_store_rate"]);
		defense_rate = System.Convert.ToInt32(data["defense_rate"]);

		// The value must be a List<object> of Dictionary<string, object> entries, or the casts
		// throw; an empty list gives an empty array.
		List<object> lout_pattern = (List<object>)data["event_team_enemy_action_pattern_masters"];
		action_pattern_list = new ActionPatternList[lout_pattern.Count];
		for (int i = 0; i < action_pattern_list.Length; i++) {
			action_pattern_list[i] = new ActionPatternList ();
			action_pattern_list[i].init ((Dictionary<string, object>)lout_pattern[i]);
		}
	}
};
