using System.Collections.Generic;

/// <summary>
/// A weekday quest group of the quest list: its name, open/close dates and missions.
/// </summary>
[System.Serializable]
public class WeekdayQuestModel : QuestModel
{
    public WeekdayChapterListModel chapterListModel;

    public string group_name;
    public string open_datetime;
    public string close_datetime;

    public WeekdayQuestModel(string name, string open, string close, List<object> object_data)
    {
        type_id = type.WEEKDAY;

        group_name = name;
        open_datetime = open;
        close_datetime = close;

        chapterListModel = new WeekdayChapterListModel(group_name, open_datetime, close_datetime, object_data);
    }
}
