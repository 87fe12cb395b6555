/*
 * Builds the chapter list of one main quest from raw server data. Each entry becomes a
 * MainChapterModel tagged with the quest's questID. The list keeps the group id of its first
 * chapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class MainChapterListModel : ChapterListModel
{
	public string questID { get; set; }
	public int main_mission_group_masters_id = -1;

	public MainChapterListModel()
	{
	}

	public MainChapterListModel(MainChapterListModel origin) : base(origin)
	{
		if (origin == null) {
			return;
		}
		questID = origin.questID;
		// Each chapter is copied through the ChapterModel copy constructor.
		chapterModels = origin.chapterModels.Select(x => new ChapterModel(x)).ToList();
	}

	public MainChapterListModel(string title, List<object> object_data)
	{
		questID = title;
		// questID is assigned before Init because Init copies it into every chapter.
		Init(object_data);
	}

	public void Init(List<object> object_data)
	{
		chapterModels = new List<ChapterModel>();

		List<string> id_list = new List<string>();
		foreach (object data in object_data) {
			MainChapterModel mainModel = new MainChapterModel(data);
			mainModel.questID = questID;
			chapterModels.Add(mainModel);
			// -1 marks "not yet set", so only the first chapter's group id is kept. For chapters
			// with group ids 5, 5, 6 the list keeps 5.
			if (main_mission_group_masters_id == -1) {
				main_mission_group_masters_id = mainModel.main_mission_group_masters_id;
			}
		}
	}
}
