/*
 * Chapter list for one character's missions. Each raw entry becomes a CharacterChapterModel tagged
 * with the character id, and an entry whose id was already seen is dropped, so the first
 * occurrence wins.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using MasterDataTable;
using AW_MasterManagerData;

[System.Serializable]
public class CharacterChapterListModel : ChapterListModel
{
    public string character_name { get; set; }
    public int card_masters_id;
    public int character_id;

    public CharacterChapterListModel(CharacterChapterListModel origin) : base(origin)
    {
        if(origin == null) return;
        character_name = origin.character_name;
        card_masters_id = origin.card_masters_id;
        // Each chapter is rebuilt with the ChapterModel copy constructor, so the copies are plain
        // ChapterModel objects, not CharacterChapterModel. A null chapter list on origin throws
        // here.
        chapterModels = origin.chapterModels.Select(x => new ChapterModel(x)).ToList();
        character_id = origin.character_id;
    }

    public CharacterChapterListModel(int id, List<object> object_data)
    {
        character_id = id;
        Init(object_data);
    }

    public void Init(List<object> object_data)
    {
        chapterModels = new List<ChapterModel>();

        List<string> names = new List<string>();
        List<int> ids = new List<int>();
        foreach (object i in object_data)
        {
            CharacterChapterModel chapter_model = new CharacterChapterModel(i);
            // Duplicates are skipped before the character id is set; ids 3, 5, 3 give two
            // chapters.
            if (ids.Contains(chapter_model.id)) continue;

            chapter_model.character_id = character_id;
            chapterModels.Add(chapter_model);
            ids.Add(chapter_model.id);
        }
    }
}
