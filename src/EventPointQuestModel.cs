/*
 * Groups the chapters of one point-type event under its group name and provide, open and close
 * datetimes. The value constructor stores these strings first and then calls Init, which hands
 * them with the raw chapter data to EventPointChapterListModel. The copy constructor builds a new
 * chapter list from origin's instead of sharing it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EventPointQuestModel : QuestModel
{
	public EventPointChapterListModel chapterListModel;
	public string group_name;
	public string provide_datetime;
	public string open_datetime;
	public string close_datetime;

	public EventPointQuestModel(EventPointQuestModel origin) : base(origin)
	{
		if (origin == null) {
			return;
		}
		chapterListModel = new EventPointChapterListModel(origin.chapterListModel);
		group_name = origin.group_name;
		provide_datetime = origin.provide_datetime;
		open_datetime = origin.open_datetime;
		close_datetime = origin.close_datetime;
	}

	public EventPointQuestModel(string name, string provide, string open, string close, List<object> object_data)
	{
		type_id = type.EVENT_POINT;
		group_name = name;
		provide_datetime = provide;
		open_datetime = open;
		close_datetime = close;
		// Init reads the four fields, so it must run after they are assigned.
		Init(object_data);
	}

	public void Init(List<object> object_data)
	{
		// Calling Init again replaces the whole chapter list with one rebuilt from the current
		// fields.
		chapterListModel = new EventPointChapterListModel(group_name, provide_datetime, open_datetime, close_datetime, object_data);
	}
}
