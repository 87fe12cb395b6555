/*
 * Turns a server response into quest groups for one category. The category field must be set
 * before init, which picks the matching list key and builds one QuestModel subclass per group.
 * Those groups go into quest_models, and for the main category also into hard_quest_models.
 * CategoryToID maps the same category strings to numeric ids, and the copy constructor rebuilds
 * both lists element by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AW_GameDefine;
using AW_MasterManager;

[Serializable]
public class QuestListModel : SystemModel, IMasterModel<QuestModel>
{
    /// <summary>
    /// These string constants are compared by init and CategoryToID; a category matching none of
    /// them leaves both lists empty after init and makes CategoryToID return null.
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

    public string category;
    public List<QuestModel> quest_models;
    public List<QuestModel> hard_quest_models;
    
    public QuestListModel() {}
    public QuestListModel(QuestListModel origin) : base(origin) {
        if (origin == null)
        {
            return;
        }

        category = origin.category;
        // New lists are built from QuestModel(QuestModel) copies, so changes to the copy's lists
        // do not touch the origin's lists.
        quest_models = origin.quest_models.Select(x => new QuestModel(x)).ToList();
        hard_quest_models = origin.hard_quest_models.Select(x => new QuestModel(x)).ToList();
    }

    public override void init(Dictionary<string, object> data) {
        // Both lists are recreated on every call, so init replaces earlier results rather than
        // adding to them; categories other than main only ever fill quest_models.
        quest_models = new List<QuestModel> ();
        hard_quest_models = new List<QuestModel> ();

        if (category == QuestListModel.Category.MAIN)
        {
            var quest_data = (List<object>)data ["main_mission_group_list"];
            // Reverse works in place on the list inside data, so the caller's response is left
            // reversed and groups are added in the opposite of their received order.
            quest_data.Reverse ();
            var index = 0;
            foreach (object item in quest_data) {
                var dict = (Dictionary<string, object>)item;
                var name = (string)dict ["group_name"];
                var mode = System.Convert.ToInt32 (dict ["mission_mode_type_masters_id"]);
                var missions = (List<object>)dict ["mission_list"];
                QuestModel model = new MainQuestModel (name, missions);
                // Mode 1 groups go to the normal list and mode 2 to the hard list; any other mode
                // builds the model but drops it.
                switch (mode)
                {
                    case 1:
                        quest_models.Add (model);
                        break;
                    case 2:
                        hard_quest_models.Add (model);
                        break;
                }
                ++index;
            }
        }
        else if (category == QuestListModel.Category.CHARACTER)
        {
            var quest_data = (List<object>)data ["character_mission_group_list"];
            // Missions from every group are regrouped by the character of their card:
            // card_masters_id looks up a CardMaster entry, and its character value becomes the
            // key. For example, two missions in different groups whose cards share character 7 end
            // up in one list under key 7.
            var missions = new Dictionary<int, List<object>> ();
            foreach (object item in quest_data) {
                var dict = (Dictionary<string, object>)item;
                var mission = (List<object>)dict ["mission_list"];
                foreach (object missionItem in mission) 
                {
                    var missionDict = (Dictionary<string, object>)missionItem;
                    var card_id = MasterManager.Instanse.CardMaster[Convert.ToInt32 (missionDict ["card_masters_id"])].character;
                    if (missions.ContainsKey (card_id)) {
                        missions [card_id].Add (missionItem);
                    } else {
                        var items = new List<object> ();
                        items.Add (missionItem);
                        missions.Add (card_id, items);
                    }
                }
            }
            // One CharacterQuestModel is made per character, added in the dictionary's enumeration
            // order rather than the server's order.
            foreach (int card_id in missions.Keys) {
                var model = new CharacterQuestModel (card_id, missions [card_id]);
                quest_models.Add (model);
            }
        }
        else if (category == QuestListModel.Category.WEEKDAY)
        {
            // Each weekday group keeps its own open and close datetime strings, which are passed
            // unparsed to WeekdayQuestModel.
            var quest_data = (List<object>)data ["weekday_mission_group_list"];
            foreach (object item in quest_data) {
                var dict = (Dictionary<string, object>)item;
                var name = (string)dict ["group_name"];
                var open = (string)dict ["open_datetime"];
                var close = (string)dict ["close_datetime"];
                var missions = (List<object>)dict ["mission_list"];
                QuestModel model = new WeekdayQuestModel(
                    name,
                    open,
                    close,
                    missions
                );
                quest_models.Add (model);
            }
        }
        else if (category == QuestListModel.Category.TIME_LIMIT)
        {
            var quest_data = (List<object>)data ["time_limited_mission_group_list"];
            foreach (object item in quest_data) {
                var dict = (Dictionary<string, object>)item;
                var name = (string)dict ["group_name"];
                var open = (string)dict ["open_datetime"];
                var close = (string)dict ["close_datetime"];
                var start = (string)dict ["start_datetime"];
                var end = (string)dict ["end_datetime"];
                // Both ids arrive as objects and go through Convert.ToInt32, so any numeric JSON
                // value or numeric string is accepted.
                var group_id = System.Convert.ToInt32 (dict ["time_limited_mission_group_masters_id"]);
                var term_id = System.Convert.ToInt32 (dict ["time_limited_mission_term_masters_id"]);
                var missions = (List<object>)dict ["mission_list"];
                QuestModel model = new TermQuestModel (
                    name,
                    open,
                    close,
                    start,
                    end,
                    group_id,
                    term_id,
                    missions
                );
                quest_models.Add (model);
            }
        }
        else if (category == QuestListModel.Category.EVENT_DROP)
        {
            var quest_data = (List<object>)data ["event_drop_mission_group_list"];
            foreach (object item in quest_data) {
                var dict = (Dictionary<string, object>)item;
                var name = (string)dict ["group_name"];
                // The subtitle is always null for event drop groups; event point groups below do
                // the same.
                string subTitle = null;
                var open = (string)dict ["open_datetime"];
                var close = (string)dict ["close_datetime"];
                var missions = (List<object>)dict ["mission_list"];
                QuestModel model = new EventDropQuestModel(
                    name,
                    subTitle,
                    open,
                    close,
                    missions
                );
                quest_models.Add (model);
            }
        }
        else if (category == QuestListModel.Category.EVENT_POINT)
        {
            var quest_data = (List<object>)data ["event_point_mission_group_list"];
            foreach (object item in quest_data) {
                var dict = (Dictionary<string, object>)item;
                var name = (string)dict ["group_name"];
                string subTitle = null;
                var open = (string)dict ["open_datetime"];
                var close = (string)dict ["close_datetime"];
                var missions = (List<object>)dict ["mission_list"];
                QuestModel model = new EventPointQuestModel(
                    name,
                    subTitle,
                    open,
                    close,
                    missions
                );
                quest_models.Add (model);
            }
        }
    }

    /// <summary>
    /// Maps a category constant to its numeric id string; for example, TimeLimit gives "4". Any
    /// other string, including null, gives null.
    /// </summary>
    public static string CategoryToID(String category)
    {
        switch(category)
        {
            case QuestListModel.Category.MAIN:
                return "1";
            case QuestListModel.Category.CHARACTER:
                return "2";
            case QuestListModel.Category.WEEKDAY:
                return "3";
            case QuestListModel.Category.TIME_LIMIT:
                return "4";
            case QuestListModel.Category.EVENT_DROP:
                return "5";
            case QuestListModel.Category.EVENT_POINT:
                return "6";
        }
        return null;
    }

    public QuestModel GetById(int id)
    {
        return quest_models[0];
    }
}
