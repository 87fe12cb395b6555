/*
 * Wraps one main quest: its title and a MainChapterListModel built from raw chapter data. Init
 * builds that list from the title.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MainQuestModel : QuestModel
{
	public MainChapterListModel chapterListModel;
	public string title;

	public MainQuestModel()
	{
	}

	public MainQuestModel(MainQuestModel origin) : base(origin)
	{
		if (origin == null) {
			return;
		}
		chapterListModel = new MainChapterListModel(origin.chapterListModel);
		title = origin.title;
	}

	public MainQuestModel(string title, List<object> object_data)
	{
		type_id = type.MAIN;
		this.title = title;
		// title must be assigned before Init, which passes it to the chapter list as questID.
		Init(object_data);
	}

	public void Init(List<object> object_data)
	{
		chapterListModel = new MainChapterListModel(title, object_data);
	}
}
