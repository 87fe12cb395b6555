/*
 * Holds one chapter of a point-type event mission, built empty, copied from another instance, or
 * filled from one server dictionary. The default and dictionary constructors both set chapter_type
 * to PointType. The copy constructor only copies the four event fields itself and passes origin to
 * the base constructor for the rest.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EventPointChapterModel:ChapterModel
{
	public string group_name;
	public string provide_datetime;
	public string close_datetime;
	public int event_point_mission_group_masters_id;

	public EventPointChapterModel()
	{
		this.chapter_type = AW_API_PostCreate.PostCreate.MissionType.PointType;
	}

	/// <summary>
	/// Unlike the quest copy constructors, this one has no null check, so origin must not be null.
	/// </summary>
	public EventPointChapterModel(EventPointChapterModel origin) : base(origin)
	{
		this.group_name = origin.group_name;
		this.provide_datetime = origin.provide_datetime;
		this.close_datetime = origin.close_datetime;
		this.event_point_mission_group_masters_id = origin.event_point_mission_group_masters_id;
	}

	/// <summary>
	/// data must be a Dictionary&lt;string, object&gt; or the cast throws, and every key read below
	/// must be present or the indexer throws KeyNotFoundException. group_name and the two datetime
	/// fields are not read here and stay null unless the caller sets them.
	/// </summary>
	public EventPointChapterModel(object data)
	{
		System.Collections.Generic.Dictionary<string, object> dictionary = (System.Collections.Generic.Dictionary<string, object>)data;
		this.id = Convert.ToInt32(dictionary["id"]);
		this.event_point_mission_group_masters_id = Convert.ToInt32(dictionary["event_point_mission_group_masters_id"]);
		this.within_number = Convert.ToInt32(dictionary["within_number"]);
		this.name = (string)dictionary["name"];
		this.difficulty = Convert.ToInt32(dictionary["difficulty"]);
		this.stage_masters_id = Convert.ToInt32(dictionary["stage_masters_id"]);
		this.wave_total_number = Convert.ToInt32(dictionary["wave_total_number"]);
		// The field name and the key differ, so a search for either name alone will miss this
		// mapping.
		this.time_limit_seconds = Convert.ToInt32(dictionary["limit_turn_number"]);
		this.spend_stamina = Convert.ToInt32(dictionary["spend_stamina"]);
		this.first_clear_reward_masters_group_id = Convert.ToInt32(dictionary["first_clear_reward_masters_group_id"]);
		this.task_masters_group_id = Convert.ToInt32(dictionary["task_masters_group_id"]);
		this.grant_exp = Convert.ToInt32(dictionary["grant_exp"]);
		this.grant_friendship_point = Convert.ToInt32(dictionary["grant_friendship_point"]);
		this.enemy_appearance_masters_group_id = Convert.ToInt32(dictionary["enemy_appearance_masters_group_id"]);
		this.attribute_masters_id = Convert.ToInt32(dictionary["attribute_masters_id"]);
		// The string cast leaves a null value as null rather than throwing, unlike the ToString
		// calls in MainChapterModel.
		this.description_detail = (string)dictionary["description_detail"];
		this.opening_scenario_masters_id = Convert.ToInt32(dictionary["opening_scenario_masters_id"]);
		this.ending_scenario_masters_id = Convert.ToInt32(dictionary["ending_scenario_masters_id"]);
		this.chapter_type = AW_API_PostCreate.PostCreate.MissionType.PointType;
	}
}
