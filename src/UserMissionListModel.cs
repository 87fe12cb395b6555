/*
 * Turns a user's mission progress response into an array of UserMissionModel. init reads the list
 * under the given key. From each entry it takes the group id under group_key plus the clear flag
 * and latest cleared id, defaulting each to 0 when missing. SetMissionInfoSSV then parses the
 * semicolon- and comma-separated mission info string into MissionInfo records.
 */
using System;
using System.Collections.Generic;

public class UserMissionListModel:Model{

    /// <summary>
    /// These values match the dictionary keys used by MainQuestSelectionModel and
    /// MainQuestSelectionController.
    /// </summary>
    [Serializable]
    public sealed class Category
    {
        public const string MAIN = "Main";
        public const string CHARACTER = "Character";
        public const string WEEKDAY = "Weekday";
		public const string TIME_LIMIT = "TimeLimit";
		public const string EVENT_DROP = "EventDrop";
        public const string EVENT_POINT = "EventPoint";
    }

    public UserMissionModel [] models;

    public UserMissionListModel()
    {
    }

    public void init(Dictionary<string,object> data,string key,string group_key)
    {
        // The key must exist and hold a List<object>, or this line throws.
        List<object> mission_group_progresses_list = (List<object>)data[key];
        models = new UserMissionModel[mission_group_progresses_list.Count];
        for (int i = 0; i < models.Length; i++)
        {
            Dictionary<string,object> mission_group_progresses = (Dictionary<string,object>)mission_group_progresses_list[i];
            models[i] = new UserMissionModel();

            if (mission_group_progresses.ContainsKey (group_key)) {
                    // Every category's group id is stored in main_mission_group_masters_id,
                    // because group_key changes per category but the field does not.
                    models[i].main_mission_group_masters_id = Convert.ToInt32(mission_group_progresses[group_key]);
            } else {
                models[i].main_mission_group_masters_id = 0;
            }
            if (mission_group_progresses.ContainsKey ("clear_flag")) {
                    models[i].clear_flag = Convert.ToInt32(mission_group_progresses["clear_flag"]);
            } else {
                models[i].clear_flag = 0;
            }
            // The key is matched exactly as written, double underscore included; any other
            // spelling falls back to 0.
            if (mission_group_progresses.ContainsKey ("latest_clear__main_mission_masters_id")) {
                    models[i].lastest_clear_main_mission_masters_id = Convert.ToInt32(mission_group_progresses["latest_clear__main_mission_masters_id"]);
            } else {
                models[i].lastest_clear_main_mission_masters_id = 0;
            }
            // Unlike the fields above, this key has no default, so a missing entry throws
            // KeyNotFoundException.
            models[i].SetMissionInfoSSV((string)mission_group_progresses["mission_information_ssv"]);
        }
    }
    public void initCharaMission(Dictionary<string,object> data)
    {
    }
}

public class UserMissionModel : Model
{
    public int main_mission_group_masters_id;
    public int clear_flag;
    public int lastest_clear_main_mission_masters_id;

    public MissionInfo [] mission_information_ssv;

    public UserMissionModel()
    {

    }

    /// <summary>
    /// An empty string leaves mission_information_ssv null, so readers must handle null. A null
    /// argument passes the empty check and then throws at Split.
    /// </summary>
    public void SetMissionInfoSSV(string str)
    {
        if (str == string.Empty)
            return;
        //";"で分割してそこから","でわける
        string [] mision_array = str.Split (';');
        mission_information_ssv = new MissionInfo[mision_array.Length];
        for (int i = 0; i < mision_array.Length; i++) {
            mission_information_ssv [i] = new MissionInfo ();
            string[] mission = mision_array [i].Split (',');
            if (mission.Length >= 4) {
                mission_information_ssv [i].id = Convert.ToInt32 (mission [0]);
                mission_information_ssv [i].mission_info_ssv1 = Convert.ToInt32 (mission [1]);
                mission_information_ssv [i].mission_info_ssv2 = Convert.ToInt32 (mission [2]);
                mission_information_ssv [i].mission_info_ssv3 = Convert.ToInt32 (mission [3]);
            }
        }
    }

    /// <summary>
    /// Holds the four numbers of one mission info entry, in the order they appear.
    /// </summary>
    public class MissionInfo
    {
        public int id;
        public int mission_info_ssv1;
        public int mission_info_ssv2;
        public int mission_info_ssv3;
    }
}
