using System.Collections.Generic;
using AW_API_PostCreate;
using AW_TableDefines;

/// <summary>
/// One mission of a time-limited quest group, read from an entry of the group's "mission_list";
/// TermChapterListModel fills in the group's names, dates and ids.
/// </summary>
[System.Serializable]
public class TermChapterModel : ChapterModel
{
    public string group_name;
    public string close_datetime;
    public string start_datetime;
    public string end_datetime;
    public int time_limited_mission_group_masters_id;
    public int time_limited_mission_term_masters_id;
    public int term_mission_group_masters_id;

    public TermChapterModel()
    {
    }

    public TermChapterModel(object data)
    {
        Dictionary<string, object> cd = (Dictionary<string, object>)data;
        id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.ID]);
        within_number = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.WITHIN_NUMBER]);
        name = (string)cd[MISSION_LIST_DEFINE.NAME];
        difficulty = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.DIFFICULTY]);
        stage_masters_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.STAGE_MASTERS_ID]);
        wave_total_number = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.WAVE_TOTAL_NUMBER]);
        time_limit_seconds = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.TIME_LIMIT_SECONDS]);
        spend_stamina = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.SPEND_STAMINA]);
        first_clear_reward_masters_group_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.FIRST_CLEAR_REWARD_MASTERS_GROUP_ID]);
        task_masters_group_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.TASK_MASTERS_GROUP_ID]);
        grant_exp = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.GRANT_EXP]);
        grant_friendship_point = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.GRANT_FRIENDSHIP_POINT]);
        opening_scenario_masters_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.OPENING_SCENARIO_MASTERS_ID]);
        ending_scenario_masters_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.ENDING_SCENARIO_MASTERS_ID]);
        enemy_appearance_masters_group_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.ENEMY_APPEARANCE_MASTERS_GROUP_ID]);
        attribute_masters_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.ATTRIBUTE_MASTERS_ID]);
        description_detail = (string)cd[MISSION_LIST_DEFINE.DESCRIPTION_DETAIL];
        term_mission_group_masters_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.TERM_MISSION_GROUP_MASTERS_ID]);
        chapter_type = PostCreate.MissionType.Period;
    }
}
