/*
 * Builds a weekday group's chapter list from raw mission entries, stamping each mission with the
 * group's name and dates, or copies another list chapter by chapter.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The missions of one weekday quest group.
/// </summary>
[System.Serializable]
public class WeekdayChapterListModel : ChapterListModel
{
    public string group_name;
    public string open_datetime;
    public string close_datetime;
    /// <summary>
    /// -1 means not yet known. Init takes the first mission's group id, so a list built from an
    /// empty mission list keeps -1.
    /// </summary>
    public int weekday_mission_group_masters_id = -1;

    public WeekdayChapterListModel(WeekdayChapterListModel origin) : base(origin)
    {
        // A null origin leaves this class's fields at their defaults, -1 included.
        if (origin == null) return;
        group_name = origin.group_name;
        open_datetime = origin.open_datetime;
        close_datetime = origin.close_datetime;
        weekday_mission_group_masters_id = origin.weekday_mission_group_masters_id;
        // Each chapter is copied through ChapterModel's copy constructor, so the new list holds
        // new ChapterModel objects and none of the origin's.
        chapterModels = origin.chapterModels.Select(x => new ChapterModel(x)).ToList();
    }

    public WeekdayChapterListModel(string name, string open, string close, List<object> object_data)
    {
        group_name = name;
        open_datetime = open;
        close_datetime = close;

        Init(object_data);
    }

    public void Init(List<object> object_data)
    {
        // Init replaces any earlier list. The group's name and dates must be set before it runs,
        // because each mission copies them when it is made.
        chapterModels = new List<ChapterModel>();
        foreach (object data in object_data)
        {
            WeekdayChapterModel chapter_model = new WeekdayChapterModel(data);
            chapter_model.group_name = group_name;
            chapter_model.open_datetime = open_datetime;
            chapter_model.close_datetime = close_datetime;
            chapterModels.Add(chapter_model);
            // Only the first mission sets the id: missions with ids 12 and then 15 leave 12. A
            // later call to Init keeps whatever id is already set.
            if (weekday_mission_group_masters_id == -1)
            {
                weekday_mission_group_masters_id = chapter_model.weekday_mission_group_masters_id;
            }
        }
    }
}
