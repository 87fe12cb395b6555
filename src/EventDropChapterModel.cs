/*
 * Event-drop chapter read from a dictionary with literal keys, including its group id, with the
 * chapter type set to DropType. The group name and datetime fields are not read from the
 * dictionary; EventDropChapterListModel.Init assigns them after construction. The copy constructor
 * copies the event fields after the base copy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using AW_GameDefine;
using cmd;
using InputPacket;
using FullSerializer;

using AW_MasterData;
using AW_MasterDictionary;

using System.Collections.Generic;

using MasterDataTable;
using AW_MasterManagerData;

using AW_API_PostCreate;

[System.Serializable]
public class EventDropChapterModel : ChapterModel
{
    public string group_name;
    public string provide_datetime;
    public string close_datetime;
    public int event_drop_mission_group_masters_id;

    public EventDropChapterModel()
    {
    }

    public EventDropChapterModel(EventDropChapterModel origin) : base(origin)
    {
        // There is no null check here, so a null origin throws.
        group_name = origin.group_name;
        provide_datetime = origin.provide_datetime;
        close_datetime = origin.close_datetime;
        event_drop_mission_group_masters_id = origin.event_drop_mission_group_masters_id;
    }

    public EventDropChapterModel(object data)
    {
        Dictionary<string, object> cd = (Dictionary<string, object>)data;
        // Numbers go through Convert.ToInt32 and strings are cast directly; a missing key throws
        // KeyNotFoundException.
        id = System.Convert.ToInt32(cd["id"]);
        event_drop_mission_group_masters_id = System.Convert.ToInt32(cd["event_drop_mission_group_masters_id"]);
        within_number = System.Convert.ToInt32(cd["within_number"]);
        name = (string)cd["name"];
        difficulty = System.Convert.ToInt32(cd["difficulty"]);
        stage_masters_id = System.Convert.ToInt32(cd["stage_masters_id"]);
        wave_total_number = System.Convert.ToInt32(cd["wave_total_number"]);
        // time_limit_seconds takes the "limit_turn_number" value unchanged.
        time_limit_seconds = System.Convert.ToInt32(cd["limit_turn_number"]);
        spend_stamina = System.Convert.ToInt32(cd["spend_stamina"]);
        first_clear_reward_masters_group_id = System.Convert.ToInt32(cd["first_clear_reward_masters_group_id"]);
        task_masters_group_id = System.Convert.ToInt32(cd["task_masters_group_id"]);
        grant_exp = System.Convert.ToInt32(cd["grant_exp"]);
        grant_friendship_point = System.Convert.ToInt32(cd["grant_friendship_point"]);
        enemy_appearance_masters_group_id = System.Convert.ToInt32(cd["enemy_appearance_masters_group_id"]);
        attribute_masters_id = System.Convert.ToInt32(cd["attribute_masters_id"]);
        description_detail = (string)cd["description_detail"];
        opening_scenario_masters_id = System.Convert.ToInt32(cd["opening_scenario_masters_id"]);
        ending_scenario_masters_id = System.Convert.ToInt32(cd["ending_scenario_masters_id"]);
        // DropType makes ChapterElement show the mission background and clear marks.
        chapter_type = PostCreate.MissionType.DropType;
    }
}
