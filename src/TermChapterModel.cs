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
        ReadMission(cd);
        term_mission_group_masters_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.TERM_MISSION_GROUP_MASTERS_ID]);
        chapter_type = PostCreate.MissionType.Period;
    }
}
