/*
 * Builds a character-mission chapter from a dictionary with literal keys. It fills the shared
 * ChapterModel fields, looks up the character name in the card master data, and sets the chapter
 * type to Character.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using AW_GameDefine;
using cmd;
using InputPacket;
using FullSerializer;

using AW_MasterData;
using AW_MasterDictionary;

using AW_API_PostCreate;

using System.Collections.Generic;

using MasterDataTable;
using AW_MasterManagerData;

[System.Serializable]
public class CharacterChapterModel : ChapterModel
{
    public string character_name;
    /// <summary>
    /// Not read from the dictionary; CharacterChapterListModel.Init assigns it after construction.
    /// </summary>
    public int character_id;

    public int card_masters_id;
    public int release_friendship_point;

    public CharacterChapterModel()
    {
    }

    public CharacterChapterModel(ChapterModel origin) : base(origin)
    {
    }

    public CharacterChapterModel(object data)
    {
        Dictionary<string, object> cd = (Dictionary<string, object>)data;
        // Numbers go through Convert.ToInt32 and strings are cast directly; any missing key throws
        // KeyNotFoundException.
        id = System.Convert.ToInt32(cd["id"]);
        card_masters_id = System.Convert.ToInt32(cd["card_masters_id"]);        
        within_number = System.Convert.ToInt32(cd["within_number"]);
        release_friendship_point = System.Convert.ToInt32(cd["release_friendship_point"]);
        name = (string)cd["name"];
        difficulty = System.Convert.ToInt32(cd["difficulty"]);
        stage_masters_id = System.Convert.ToInt32(cd["stage_masters_id"]);
        wave_total_number = System.Convert.ToInt32(cd["wave_total_number"]);
        // time_limit_seconds takes the "limit_turn_number" value unchanged.
        time_limit_seconds = System.Convert.ToInt32(cd["limit_turn_number"]);
        spend_stamina = System.Convert.ToInt32(cd["spend_stamina"]);
        first_clear_reward_masters_group_id = System.Convert.ToInt32(cd["first_clear_reward_masters_group_id"]);
        task_masters_group_id = System.Convert.ToInt32(cd["task_masters_group_id"]);
        grant_exp = System.Convert.ToInt32(cd["grant_exp"]);
        grant_friendship_point = System.Convert.ToInt32(cd["grant_friendship_point"]);
        opening_scenario_masters_id = System.Convert.ToInt32(cd["opening_scenario_masters_id"]);
        ending_scenario_masters_id = System.Convert.ToInt32(cd["ending_scenario_masters_id"]);
        enemy_appearance_masters_group_id = System.Convert.ToInt32(cd["enemy_appearance_masters_group_id"]);
        attribute_masters_id = System.Convert.ToInt32(cd["attribute_masters_id"]);
        description_detail = (string)cd["description_detail"];
        // The name comes from CardMaster indexed by card_masters_id, so that field has to be read
        // before this line.
        character_name = AW_MasterManager.MasterManager.Instanse.CardMaster[card_masters_id].name02;
        // The Character type makes ChapterElement hide the mission background and the clear marks.
        chapter_type = PostCreate.MissionType.Character;
    }
}
