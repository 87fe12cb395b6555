/*
 * Quest entry for one character: it stores the character id, sets the type to CHARACTER, and
 * builds the chapter list from raw entries. The copy constructor shares the origin's chapter list
 * object instead of copying it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class CharacterQuestModel : QuestModel
{
    public CharacterChapterListModel chapterListModel;

    public int character_id;
    public string character_name = string.Empty;

    public CharacterQuestModel(CharacterQuestModel origin) : base(origin)
    {
        if(origin == null) return;

        chapterListModel = origin.chapterListModel;
        character_id = origin.character_id;
        character_name = origin.character_name;
    }

    public CharacterQuestModel(int id, List<object> object_data)
    {
        type_id = type.CHARACTER;
        character_id = id;

        Init(object_data);
    }

    public void Init(List<object> object_data)
    {
        chapterListModel = new CharacterChapterListModel(character_id, object_data);
    }
}
