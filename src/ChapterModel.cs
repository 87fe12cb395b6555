/*
 * Holds one chapter (mission): master-data fields plus two client-side fields, the player's
 * mission info and a clear flag that ChapterListView sets. Subclasses fill the fields from their
 * own dictionary keys, while ReadMission fills the shared set using the mission-list key names.
 * The copy constructors only pass origin to the base and copy none of these fields themselves.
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

using AW_API_PostCreate;

[System.Serializable]
public class ChapterModel : Model
{
    public PostCreate.MissionType chapter_type;
    public int id;
    public int within_number;
    public string name;
    public int difficulty;
    public int stage_masters_id;
    public int wave_total_number;
    public int time_limit_seconds;
    public int spend_stamina;
    public int first_clear_reward_masters_group_id;
    public int task_masters_group_id;
    public int grant_exp;
    public int grant_friendship_point;
    public int opening_scenario_masters_id;
    public int ending_scenario_masters_id;
    public int enemy_appearance_masters_group_id;
    public int attribute_masters_id;
    public string open_datetime;
    public string description_detail;

    /// <summary>
    /// Set by ChapterElement.Display; null when the player has no entry for this chapter.
    /// </summary>
    public UserMissionModel.MissionInfo mission_info;

    /// <summary>
    /// Set to true by ChapterListView.Display when a mission entry with the same id exists; that
    /// code never sets it back to false.
    /// </summary>
    public bool is_clear;

    public ChapterModel(ChapterModel origin) : base(origin)
    {

    }

    public ChapterModel()
    {
    }

    /// <summary>Reads the fields every quest kind's mission entry of a "mission_list" holds.</summary>
    protected void ReadMission(System.Collections.Generic.Dictionary<string, object> cd)
    {
        // Numeric fields go through Convert.ToInt32, so boxed long, double or numeric-string
        // values are accepted; the two string fields are cast directly. A missing key throws
        // KeyNotFoundException. chapter_type and open_datetime are not set here.
        id = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.ID]);
        within_number = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.WITHIN_NUMBER]);
        name = (string)cd[AW_TableDefines.MISSION_LIST_DEFINE.NAME];
        difficulty = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.DIFFICULTY]);
        stage_masters_id = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.STAGE_MASTERS_ID]);
        wave_total_number = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.WAVE_TOTAL_NUMBER]);
        time_limit_seconds = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.TIME_LIMIT_SECONDS]);
        spend_stamina = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.SPEND_STAMINA]);
        first_clear_reward_masters_group_id = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.FIRST_CLEAR_REWARD_MASTERS_GROUP_ID]);
        task_masters_group_id = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.TASK_MASTERS_GROUP_ID]);
        grant_exp = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.GRANT_EXP]);
        grant_friendship_point = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.GRANT_FRIENDSHIP_POINT]);
        opening_scenario_masters_id = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.OPENING_SCENARIO_MASTERS_ID]);
        ending_scenario_masters_id = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.ENDING_SCENARIO_MASTERS_ID]);
        enemy_appearance_masters_group_id = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.ENEMY_APPEARANCE_MASTERS_GROUP_ID]);
        attribute_masters_id = System.Convert.ToInt32(cd[AW_TableDefines.MISSION_LIST_DEFINE.ATTRIBUTE_MASTERS_ID]);
        description_detail = (string)cd[AW_TableDefines.MISSION_LIST_DEFINE.DESCRIPTION_DETAIL];
    }
}
