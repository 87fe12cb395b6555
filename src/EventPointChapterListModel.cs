/*
 * Chapter list for an event point group. Each raw entry becomes an EventPointChapterModel given
 * the group's name and dates, and the group id is taken from the first entry. The copy constructor
 * rebuilds each chapter with the copy constructor that matches its type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using MasterDataTable;
using AW_MasterManagerData;

[System.Serializable]
public class EventPointChapterListModel : ChapterListModel
{
    public string group_name;
    public string provide_datetime;
    public string open_datetime;
    public string close_datetime;

    /// <summary>
    /// -1 means not set yet; an empty entry list leaves it at -1, and ChapterListView.Update passes
    /// that value to the campaign lookup.
    /// </summary>
    public int event_point_mission_group_masters_id = -1;

    public EventPointChapterListModel(EventPointChapterListModel origin) : base(origin)
    {
        if(origin == null) return;
        group_name = origin.group_name;
        provide_datetime = origin.provide_datetime;
        open_datetime = origin.open_datetime;
        close_datetime = origin.close_datetime;
        event_point_mission_group_masters_id = origin.event_point_mission_group_masters_id;
        // A null chapter list on origin throws here. EventPointChapterModel items stay that
        // subclass; anything else becomes a plain ChapterModel.
        chapterModels = origin.chapterModels.Select(x => x is EventPointChapterModel ? new EventPointChapterModel((EventPointChapterModel)x) : new ChapterModel(x)).ToList();
    }

    public EventPointChapterListModel(string name, string provite, string open, string close, List<object> object_data)
    {
        group_name = name;
        provide_datetime = provite;
        open_datetime = open;
        close_datetime = close;

        Init(object_data);
    }

    public void Init(List<object> object_data)
    {
        chapterModels = new List<ChapterModel>();

        List<string> names = new List<string>();
        foreach (object i in object_data)
        {
            EventPointChapterModel chapter_model = new EventPointChapterModel(i);
            chapter_model.group_name = group_name;
            chapter_model.provide_datetime = provide_datetime;
            chapter_model.open_datetime = open_datetime;
            chapter_model.close_datetime = close_datetime;
            chapterModels.Add(chapter_model);
            // Only the first usable group id is kept: group ids 4 then 9 give 4. A first entry
            // carrying -1 lets a later entry's id be taken.
            if(event_point_mission_group_masters_id == -1) event_point_mission_group_masters_id = chapter_model.event_point_mission_group_masters_id;
        }
    }
}
