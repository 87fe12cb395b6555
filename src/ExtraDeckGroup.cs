/*
 * Copies one extra deck group from a decoded API dictionary into typed fields and builds an
 * ExtraDeckInfo array from its nested list.
 */
using UnityEngine; 
using System.Collections.Generic;

public class ExtraDeckGroup {
	public int event_team_extra_deck_group_masters_id;
	public int grant_event_point;
	public string distribute_open_datetime;
	public string distribute_close_datetime;
	public ExtraDeckInfo[] extra_deck_info;

	public ExtraDeckGroup() {
	}

	/// <summary>
	/// Every key read here must be present. Numbers go through Convert.ToInt32 rather than a cast,
	/// so any boxed numeric type that fits an int is accepted. extra_legion_id is stamped onto each
	/// ExtraDeckInfo after that entry's own init, so the caller's value is the one each entry
	/// keeps.
	/// </summary>
	public void init(Dictionary<string, object> data, int extra_legion_id) {
		event_team_extra_deck_group_masters_id = System.Convert.ToInt32( data["event_team_extra_deck_group_masters_id"] );
		grant_event_point= System.Convert.ToInt32( data["grant_event_point"] );
		distribute_open_datetime = (string)data["distribute_open_datetime"];
		distribute_close_datetime = (string)data["distribute_close_datetime"];

		List<object> extra_deck_info_list = (List<object>)data["extra_deck_info_list"];
		extra_deck_info = new ExtraDeckInfo[extra_deck_info_list.Count];
		for (int i = 0; i < extra_deck_info.Length; ++i) {
			extra_deck_info[i] = new ExtraDeckInfo();
			extra_deck_info[i].init( (Dictionary<string, object>)extra_deck_info_list[i]);
			extra_deck_info[i].extra_legion_master_id = extra_legion_id;
		}
	}
}
