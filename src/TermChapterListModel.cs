/*
 * Holds one time-limited mission group: its name, open/close and start/end datetime strings, group
 * and term ids, and its chapters. The building constructor stores the group data and then calls
 * Init. Init turns each raw mission object into a TermChapterModel stamped with those same fields.
 * The copy constructor copies the fields and builds a new chapter list through the ChapterModel
 * copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AW_MasterManager;

[Serializable]
public class TermChapterListModel : ChapterListModel
{
    public string group_name;
    public string open_datetime;
    public string close_datetime;
    public string start_datetime;
    public string end_datetime;
    public int time_limited_mission_group_masters_id;
    public int time_limited_mission_term_masters_id;
    public int time_limited_mission_masters_group_id;

    public TermChapterListModel(TermChapterListModel origin) : base(origin)
    {
        if (origin == null)
        {
            return;
        }
        group_name = origin.group_name;
        open_datetime = origin.open_datetime;
        close_datetime = origin.close_datetime;
        start_datetime = origin.start_datetime;
        end_datetime = origin.end_datetime;
        time_limited_mission_group_masters_id = origin.time_limited_mission_group_masters_id;
        time_limited_mission_term_masters_id = origin.time_limited_mission_term_masters_id;
        time_limited_mission_masters_group_id = origin.time_limited_mission_masters_group_id;
        chapterModels = origin.chapterModels.Select(x => new ChapterModel(x)).ToList();
    }

    public TermChapterListModel(string name, string open, string close, string start, string end, int group_id, int term_id, List<object> object_data)
    {
        group_name = name;
        open_datetime = open;
        close_datetime = close;
        start_datetime = start;
        end_datetime = end;
        time_limited_mission_group_masters_id = group_id;
        time_limited_mission_term_masters_id = term_id;

        // Init has to come after the assignments above because it copies them into every chapter.
        this.Init(object_data);
    }

    public void Init(List<object> object_data)
    {
        // The list is recreated, so calling Init again replaces the chapters instead of appending
        // to them.
        chapterModels = new List<ChapterModel>();
        var terms_names = new List<string>();
        foreach (object data in object_data) {
            TermChapterModel item = new TermChapterModel(data);
            item.group_name = group_name;
            item.open_datetime = open_datetime;
            item.close_datetime = close_datetime;
            item.start_datetime = start_datetime;
            item.end_datetime = end_datetime;
            item.time_limited_mission_group_masters_id = time_limited_mission_group_masters_id;
            item.time_limited_mission_term_masters_id = time_limited_mission_term_masters_id;
            // This field flows the other way, from chapter to group, so it ends up holding the
            // last chapter's term_mission_group_masters_id and keeps its old value for an empty
            // list.
            time_limited_mission_masters_group_id = item.term_mission_group_masters_id;
            chapterModels.Add(item);
        }
    }
}
