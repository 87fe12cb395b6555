/*
 * Holds one main-mission chapter, filled from a server dictionary or copied from another instance.
 * The dictionary constructor sets chapter_type to Main.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MainChapterModel : ChapterModel
{
	public string questID;
	public int chapterID;
	public int main_mission_group_masters_id;

	public MainChapterModel()
	{
	}

	public MainChapterModel(MainChapterModel origin) : base(origin)
	{
		this.questID = origin.questID;
		this.chapterID = origin.chapterID;
		this.main_mission_group_masters_id = origin.main_mission_group_masters_id;
	}

	/// <summary>
	/// String fields use ToString here, so a null value throws NullReferenceException and
	/// non-string values become text. questID and chapterID are not read from data;
	/// MainChapterListModel.Init sets questID afterwards.
	/// </summary>
	public MainChapterModel(object data)
	{
		Dictionary<string, object> dictionary = (Dictionary<string, object>)data;
		this.id = Convert.ToInt32(dictionary["id"]);
		this.main_mission_group_masters_id = Convert.ToInt32(dictionary["main_mission_group_masters_id"]);
		this.within_number = Convert.ToInt32(dictionary["within_number"]);
		this.name = dictionary["name"].ToString();
		this.difficulty = Convert.ToInt32(dictionary["difficulty"]);
		this.stage_masters_id = Convert.ToInt32(dictionary["stage_masters_id"]);
		this.wave_total_number = Convert.ToInt32(dictionary["wave_total_number"]);
		// The limit_turn_number value is stored in time_limit_seconds.
		this.time_limit_seconds = Convert.ToInt32(dictionary["limit_turn_number"]);
		this.spend_stamina = Convert.ToInt32(dictionary["spend_stamina"]);
		this.first_clear_reward_masters_group_id = Convert.ToInt32(dictionary["first_clear_reward_masters_group_id"]);
		this.task_masters_group_id = Convert.ToInt32(dictionary["task_masters_group_id"]);
		this.grant_exp = Convert.ToInt32(dictionary["grant_exp"]);
		this.grant_friendship_point = Convert.ToInt32(dictionary["grant_friendship_point"]);
		this.opening_scenario_masters_id = Convert.ToInt32(dictionary["opening_scenario_masters_id"]);
		this.ending_scenario_masters_id = Convert.ToInt32(dictionary["ending_scenario_masters_id"]);
		this.enemy_appearance_masters_group_id = Convert.ToInt32(dictionary["enemy_appearance_masters_group_id"]);
		this.attribute_masters_id = Convert.ToInt32(dictionary["attribute_masters_id"]);
		// open_datetime comes from the server only for main chapters; the point-event constructor
		// does not read it.
		this.open_datetime = dictionary["open_datetime"].ToString();
		this.description_detail = dictionary["description_detail"].ToString();
		this.chapter_type = AW_API_PostCreate.PostCreate.MissionType.Main;
	}
}
