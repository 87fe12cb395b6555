using System.Collections.Generic;

/// <summary>
/// A time-limited quest group of the quest list: its name, dates, group and term ids and
/// missions.
/// </summary>
[System.Serializable]
public class TermQuestModel : QuestModel
{
    public TermChapterListModel chapterListModel;

    public string group_name;
    public string open_datetime;
    public string close_datetime;
    public string start_datetime;
    public string end_datetime;

    public TermQuestModel(string name, string open, string close, string start, string end, int group_id, int term_id, List<object> object_data)
    {
        type_id = type.TERM;

        group_name = name;
        open_datetime = open;
        close_datetime = close;
        start_datetime = start;
        end_datetime = end;

        chapterListModel = new TermChapterListModel(group_name, open_datetime, close_datetime, start_datetime, end_datetime, group_id, term_id, object_data);
    }
}
