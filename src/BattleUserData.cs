/*
 * Holds one opponent player's summary for the legion event battle list, parsed by init from a
 * server dictionary; a missing key or a non-string name throws.
 */
using UnityEngine;
using System.Collections.Generic;
using QuavoVio;

public class BattleUserData
{
	public int user_masters_id;
	public string name;
	public int user_level;
	public int card_masters_id;
	public int card_exp;
	public int skill_exp;
	public int total_level;

	/// <summary>
	/// init never sets these three; the player-select controller stamps them onto each entry before
	/// the row is drawn.
	/// </summary>
	public string legion_name;
	public string frame_file_name;
	public int legion_event_id;

	public BattleUserData () {
	}

	public void init(Dictionary<string, object> data)
	{
		user_masters_id 	= System.Convert.ToInt32 (data ["user_masters_id"]);
		name 				= (string)data["name"];
		user_level			= System.Convert.ToInt32 (data ["user_level"]);
		card_masters_id 	= System.Convert.ToInt32 (data ["card_masters_id"]);
		card_exp 			= System.Convert.ToInt32 (data ["card_exp"]);
		skill_exp 			= System.Convert.ToInt32 (data ["skill_exp"]);
		total_level 		= System.Convert.ToInt32 (data ["total_card_level"]);
	}
};
