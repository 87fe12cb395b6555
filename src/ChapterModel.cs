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

[System.Serializable]
public class ChapterModel : Model
{
    public PostCreate.MissionType chapter_type;
    public int id;
    public int within_number;
    public string name;
    public int difficulty;
    public int stage_masters_id;
    public int wave_total_number;
    public int time_limit_seconds;
    public int spend_stamina;
    public int first_clear_reward_masters_group_id;
    public int task_masters_group_id;
    public int grant_exp;
    public int grant_friendship_point;
    public int opening_scenario_masters_id;
    public int ending_scenario_masters_id;
    public int enemy_appearance_masters_group_id;
    public int attribute_masters_id;
    public string open_datetime;
    public string description_detail;

    public UserMissionModel.MissionInfo mission_info;

    public bool is_clear;

    public ChapterModel(ChapterModel origin) : base(origin)
    {

    }

    public ChapterModel()
    {
    }
}
