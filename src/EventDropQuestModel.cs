/*
 * Quest entry for an event drop group. It keeps the group's name and dates, sets the type to
 * EVENT_DROP, and builds an EventDropChapterListModel from the raw entries using the same values.
 * The copy constructor builds a new chapter list from the origin's instead of sharing it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class EventDropQuestModel : QuestModel
{
    public EventDropChapterListModel chapterListModel;

    public string group_name;
    public string provide_datetime;
    public string open_datetime;
    public string close_datetime;

    public EventDropQuestModel(EventDropQuestModel origin): base(origin)
    {
        if(origin == null) return;
        // A null chapter list on origin reaches the list copy constructor, which returns early and
        // leaves its chapters unset.
        chapterListModel = new EventDropChapterListModel(origin.chapterListModel);
        group_name = origin.group_name;
        provide_datetime = origin.provide_datetime;
        open_datetime = origin.open_datetime;
        close_datetime = origin.close_datetime;
    }

    public EventDropQuestModel(string name, string provide, string open, string close, List<object> object_data)
    {
        type_id = type.EVENT_DROP;

        group_name = name;
        provide_datetime = provide;
        open_datetime = open;
        close_datetime = close;

        Init(object_data);
    }

    public void Init(List<object> object_data)
    {
        // The list model copies the name and dates onto every chapter it builds.
        chapterListModel = new EventDropChapterListModel(group_name, provide_datetime, open_datetime, close_datetime, object_data);
    }
}
