using System.Collections.Generic;
using AW_API_PostCreate;
using AW_TableDefines;

/// <summary>
/// One mission of a weekday quest group, read from an entry of the group's "mission_list".
/// </summary>
[System.Serializable]
public class WeekdayChapterModel : ChapterModel
{
    public string group_name;
    public string close_datetime;
    public int weekday_mission_group_masters_id;

    public WeekdayChapterModel()
    {
    }

    public WeekdayChapterModel(object data)
    {
        Dictionary<string, object> cd = (Dictionary<string, object>)data;
        ReadMission(cd);
        weekday_mission_group_masters_id = System.Convert.ToInt32(cd[MISSION_LIST_DEFINE.WEEKDAY_MISSION_GROUP_MASTERS_ID]);
        chapter_type = PostCreate.MissionType.Weekday;
    }
}
