// The game server stand-in's quests: the mission lists of each kind (main groups opening one after another,
// normal and hard; character quests; weekday, time-limited and event groups within their periods), the
// user's cleared missions, the helpers a quest can take, the scenarios a quest plays and the album of those
// seen, and the decks of other players that the quest confirmation reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // By mission type (PostCreate.MissionType 1..6): the quests' kind in data/quests.json, the group id key
        // of its missions and progress, and the progress list's name.
        private static readonly string[] Kinds = { null, "main", "character", "weekday", "time_limited", "event_drop", "event_point" };
        private static readonly string[] GroupKeys = { null, "main_mission_group_masters_id", "card_masters_id", "weekday_mission_group_masters_id",
                                                       "time_limited_mission_group_masters_id", "event_drop_mission_group_masters_id", "event_point_mission_group_masters_id" };
        private static readonly string[] Progresses = { null, "user_main_mission_progresses", "user_character_mission_progresses", "user_weekday_mission_progresses",
                                                        "user_time_limited_mission_progresses", "user_event_drop_mission_progresses", "user_event_point_mission_progresses" };

        // MISSION_LIST: mission_list_type 1 main, 2 character, 3 the event tab's weekday, time-limited and event groups.
        private static JObject MissionList(Call c)
        {
            switch (c.GetInt("mission_list_type"))
            {
                case 1:
                    return Data("main_mission_group_list", MissionGroups(c, 1));
                case 2:
                    return Data("character_mission_group_list", MissionGroups(c, 2));
                case 3:
                    JObject data = new JObject();
                    data["weekday_mission_group_list"] = MissionGroups(c, 3);
                    data["time_limited_mission_group_list"] = MissionGroups(c, 4);
                    data["event_drop_mission_group_list"] = MissionGroups(c, 5);
                    data["event_point_mission_group_list"] = MissionGroups(c, 6);
                    return data;
                default:
                    throw new ApiError(-1, "unknown mission_list_type: " + c.Get("mission_list_type"));
            }
        }

        // The groups of a kind that are open now, each with its missions as the client's chapter models read them.
        private static JArray MissionGroups(Call c, int type)
        {
            JArray groups = new JArray();
            foreach (JObject group in c.State.Quests[Kinds[type]].Where(g => IsOpen(c, type, (JObject)g)))
            {
                JObject entry = new JObject();
                if (type == 2)
                {
                    entry["character_name"] = Row(c.State, "MST_CARD", "card_masters", (int)group["card_masters_id"])["name_02"];
                }
                else
                {
                    entry["group_name"] = group["group_name"];
                }
                if (type == 1)
                {
                    entry["mission_mode_type_masters_id"] = group["mode"];
                }
                if (type >= 3)
                {
                    DateTime today = c.State.Now.Date;
                    entry["open_datetime"] = group["open_datetime"] ?? today.ToString("yyyy-MM-dd HH:mm:ss");
                    entry["close_datetime"] = group["close_datetime"] ?? today.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss");
                }
                if (type == 4)
                {
                    entry["time_limited_mission_group_masters_id"] = group["id"];
                    entry["time_limited_mission_term_masters_id"] = group["term_id"];
                    // The term runs over its group's open time.
                    entry["start_datetime"] = entry["open_datetime"];
                    entry["end_datetime"] = entry["close_datetime"];
                }
                JArray missions = new JArray();
                foreach (JObject mission in group["missions"])
                {
                    JObject m = (JObject)c.State.Quests["mission_defaults"].DeepClone();
                    m.Merge(mission);
                    m[type == 4 ? "term_mission_group_masters_id" : GroupKeys[type]] = type == 2 ? group["card_masters_id"] : group["id"];
                    missions.Add(m);
                }
                entry["mission_list"] = missions;
                groups.Add(entry);
            }
            return groups;
        }

        // A main group opens when the one before it (of the same mode) is cleared; a weekday group on its days;
        // the others within their open and close times.
        private static bool IsOpen(Call c, int type, JObject group)
        {
            if (type == 1)
            {
                JObject before = c.State.Quests["main"].Cast<JObject>().TakeWhile(g => g != group).LastOrDefault(g => (int)g["mode"] == (int)group["mode"]);
                return before == null || before["missions"].All(m => c.User.Missions[(string)m["id"]] != null);
            }
            if (type == 3)
            {
                return group["weekdays"].Any(d => (int)d == (int)c.State.Now.DayOfWeek);
            }
            if (type >= 4)
            {
                string now = c.State.Now.ToString("yyyy-MM-dd HH:mm:ss");
                return string.CompareOrdinal((string)group["open_datetime"], now) <= 0 && string.CompareOrdinal(now, (string)group["close_datetime"]) <= 0;
            }
            return true;
        }

        // A mission's AE with the mission campaigns open now for its kind (the login data's mission_campaign_masters; one
        // with a subject_type other than 0 counts for the main or event group of that id), as the client reduces it:
        // value x the highest percentage / 100, rounded, at least 1.
        private static int MissionStamina(Call c, JObject mission)
        {
            int type = c.GetInt("mission_type"), groupId = 0;
            if (type == 1 || type == 5 || type == 6)
            {
                groupId = (int?)c.State.Quests[Kinds[type]].FirstOrDefault(g => g["missions"].Any(m => (int)m["id"] == (int)mission["id"]))?["id"] ?? 0;
            }
            string now = c.State.Now.ToString("yyyy-MM-dd HH:mm:ss");
            List<int> percentages = c.State.Login["mission_campaign_masters"]
                .Where(m => string.CompareOrdinal((string)m["open_datetime"], now) <= 0 && string.CompareOrdinal(now, (string)m["close_datetime"]) < 0
                            && (int)m["mission_set_type"] == type && ((int)m["subject_type"] == 0 || (int)m["subject_value"] == groupId))
                .Select(m => (int)m["percentage_spend_stamina"]).Where(p => p > 0).ToList();
            int stamina = (int)mission["spend_stamina"];
            return percentages.Count == 0 ? stamina : Math.Max(1, (int)(stamina * percentages.Max() / 100f + 0.5f));
        }

        // USER_MISSION_LIST: the user's progress in each group of a kind (mission_type) where a mission is cleared:
        // "id,mark1,mark2,mark3;..." in mission order; for character quests, the cleared mission ids.
        private static JObject UserMissions(Call c)
        {
            int type = c.GetInt("mission_type");
            if (type < 1 || type >= Kinds.Length)
            {
                throw new ApiError(-1, "unknown mission_type: " + c.Get("mission_type"));
            }
            JArray list = new JArray();
            foreach (JToken group in c.State.Quests[Kinds[type]])
            {
                List<JToken> cleared = group["missions"].Where(m => c.User.Missions[(string)m["id"]] != null).ToList();
                if (cleared.Count == 0)
                {
                    continue;
                }
                JObject progress = new JObject();
                if (type == 2)
                {
                    progress["card_masters_id"] = group["card_masters_id"];
                    progress["mission_information_csv"] = string.Join(",", cleared.Select(m => (string)m["id"]));
                    list.Add(progress);
                    continue;
                }
                progress[GroupKeys[type]] = group["id"];
                progress["clear_flag"] = cleared.Count == group["missions"].Count() ? 1 : 0;
                progress["latest_clear__main_mission_masters_id"] = cleared.Last()["id"];
                progress["mission_information_ssv"] = string.Join(";", cleared.Select(m => (string)m["id"] + "," + string.Join(",", c.User.Missions[(string)m["id"]].Select(x => (string)x))));
                list.Add(progress);
            }
            return Data(Progresses[type], list);
        }

        // MISSION_HELP_LIST: the helpers a quest can take, the player's friends first, then the other users (guests),
        // each with the leader of its selected deck.
        private static JObject HelperList(Call c)
        {
            IEnumerable<User> others = c.State.Users.Values.Where(u => u != c.User).OrderBy(u => u.Id).ToList();
            JObject data = new JObject();
            data["friend_helpers"] = new JArray(others.Where(u => c.User.Friends.Contains(u.Id)).Select(u => Helper(c.State, u)));
            data["guest_helpers"] = new JArray(others.Where(u => !c.User.Friends.Contains(u.Id)).Select(u => Helper(c.State, u)));
            return data;
        }

        private static JObject Helper(State state, User user)
        {
            int needExp;
            JObject slot = Slot(state, user, SelectedDeck(user), 1);
            JObject helper = new JObject();
            helper["user_masters_id"] = user.Id;
            helper["player_level"] = Level(state, (int)user.Status["exp"], out needExp);
            helper["card_level"] = slot["main_user_card"]["level"];
            helper["user_status"] = new JObject { ["user_masters_id"] = user.Id, ["name"] = user.Name, ["exp"] = user.Status["exp"],
                                                  ["introduction_comment"] = user.Status["introduction_comment"], ["select_deck_no"] = user.Status["select_deck_no"] };
            helper["user_card"] = slot["main_user_card"];
            helper["card_master"] = slot["main_card_master"];
            helper["card_skill_master"] = slot["main_card_skill_master"];
            helper["user_enhanced_armament"] = slot["user_enhanced_armament"];
            helper["enhanced_armament_master"] = slot["enhanced_armament_master"];
            return helper;
        }

        private static JToken SelectedDeck(User user)
        {
            return user.Decks.FirstOrDefault(d => (int)d["deck_no"] == (int)user.Status["select_deck_no"]) ?? user.Decks.First();
        }

        // USER_DECK_DETAIL: a user's deck (deck_num, 0 the selected one) slot by slot, with the cards' master rows.
        private static JObject DeckDetail(Call c)
        {
            int id = c.GetInt("target_user_masters_id");
            User user;
            if (!c.State.Users.TryGetValue(id, out user))
            {
                throw new ApiError(-3, "no such user: " + id);
            }
            int deckNo = c.GetInt("deck_num");
            JToken deck = deckNo == 0 ? SelectedDeck(user) : user.Decks.FirstOrDefault(d => (int)d["deck_no"] == deckNo);
            if (deck == null)
            {
                throw new ApiError(-3, "no such deck: " + deckNo);
            }
            JArray slots = new JArray();
            foreach (int slot in deck["cards"].Select(s => (int)s["slot_number"]).Distinct().OrderBy(s => s))
            {
                slots.Add(Slot(c.State, user, deck, slot));
            }
            return Data("deck_list", new JArray(new JObject { ["deck_no"] = deck["deck_no"], ["name"] = deck["name"], ["slot_list"] = slots }));
        }

        // One deck slot: its main card (slot index 0) and sub cards with their masters, and the slot's armament.
        private static JObject Slot(State state, User user, JToken deck, int slotNumber)
        {
            List<JToken> cards = deck["cards"].Where(s => (int)s["slot_number"] == slotNumber).OrderBy(s => (int?)s["slot_index"] ?? 0)
                                              .Select(s => user.Cards.First(x => (int)x["user_cards_id"] == (int)s["user_cards_id"])).ToList();
            JObject main = DeckCardMaster(state, (int)cards[0]["card_masters_id"]);
            JObject slot = new JObject();
            slot["main_user_card"] = DeckCard(user, cards[0]);
            slot["main_card_master"] = main;
            slot["main_card_skill_master"] = Row(state, "MST_CARD", "card_skill_masters", (int)main["card_skill_masters_id"]);
            slot["main_card_ability_master"] = Row(state, "MST_CARD", "card_ability_masters", (int)main["card_ability_masters_id"]);
            slot["main_state_abnormal_masters"] = new JArray();
            slot["sub_user_cards"] = new JArray(cards.Skip(1).Select(x => DeckCard(user, x)));
            slot["sub_card_masters"] = new JArray(cards.Skip(1).Select(x => DeckCardMaster(state, (int)x["card_masters_id"])));
            JToken set = deck["armaments"].FirstOrDefault(a => (int)a["slot_number"] == slotNumber);
            JToken armament = set == null ? null : user.EnhancedArmaments.FirstOrDefault(a => (int)a["user_equip_id"] == (int)set["user_enhanced_armaments_id"]);
            slot["user_enhanced_armament"] = slot["enhanced_armament_master"] = slot["ea_state_abnormal_master"] = JValue.CreateNull();
            if (armament != null)
            {
                JObject ea = Armament(state, armament);
                ea["id"] = armament["user_equip_id"];
                ea["user_masters_id"] = user.Id;
                ea["enhanced_armament_masters_id"] = armament["equip_masters_id"];
                ea["del_flag"] = 0;
                slot["user_enhanced_armament"] = ea;
                slot["enhanced_armament_master"] = Row(state, "MST_ITEM_LIST", "enhanced_armament_masters", (int)armament["equip_masters_id"]);
                slot["ea_state_abnormal_master"] = Row(state, "MST_ABNORMAL", "state_abnormal_masters", (int)slot["enhanced_armament_master"]["state_abnormal_masters_id"]);
            }
            return slot;
        }

        private static JObject DeckCard(User user, JToken card)
        {
            return new JObject { ["id"] = card["user_cards_id"], ["user_masters_id"] = user.Id, ["card_masters_id"] = card["card_masters_id"], ["level"] = card["level"],
                                 ["friendship_point"] = card["friendship_point"], ["exp"] = card["exp"], ["overlap_count"] = card["overlap_count"],
                                 ["card_skill_exp"] = card["skill_exp"], ["lock_flag"] = card["protection_flag"], ["del_flag"] = 0 };
        }

        private static JObject DeckCardMaster(State state, int id)
        {
            JObject master = Row(state, "MST_CARD", "card_masters", id);
            master["normal_attack_add_wait"] = master["normal_attack_add_wait"] ?? 0;
            return master;
        }

        // USER_ALBUM_ADV_NAME: the file of a scenario's opening or ending; a first view adds it to the album as
        // new, a later one marks it seen.
        private static JObject ScenarioFile(Call c)
        {
            int type = c.GetInt("scenario_type_masters_id"), id = c.GetInt("scenario_masters_id");
            bool opening = c.GetInt("opening_flag") == 1;
            JToken scenario = c.State.Quests["scenarios"].FirstOrDefault(s => (int)s["id"] == id && (int)s["scenario_type"] == type);
            if (scenario == null)
            {
                throw new ApiError(-3, "no such scenario: type " + type + ", id " + id);
            }
            string key = type + "_" + id + (opening ? "_op" : "_ed");
            c.User.Album[key] = c.User.Album[key] == null ? 1 : 0;
            return Data("scenario_file_name", scenario[opening ? "opening_file" : "ending_file"]);
        }

        // USER_ALBUM_ADV_LIST: the scenarios seen, with their new flags, and the main and character quests that
        // played them, which the album lists them under.
        private static JObject ScenarioList(Call c)
        {
            JArray seen = new JArray();
            foreach (JToken scenario in c.State.Quests["scenarios"])
            {
                string key = scenario["scenario_type"] + "_" + scenario["id"];
                JToken opening = c.User.Album[key + "_op"], ending = c.User.Album[key + "_ed"];
                if (opening != null || ending != null)
                {
                    seen.Add(new JObject { ["scenario_type_masters_id"] = scenario["scenario_type"],
                                           ["opening_scenario_masters_id"] = opening != null ? scenario["id"] : 0, ["opening_scenario_new_flag"] = opening ?? 0,
                                           ["ending_scenario_masters_id"] = ending != null ? scenario["id"] : 0, ["ending_scenario_new_flag"] = ending ?? 0 });
                }
            }
            JObject data = new JObject();
            data["user_scenario_album_info_list"] = seen;
            data["main_mission_group_list"] = Seen(c, MissionGroups(c, 1), 1);
            data["character_mission_group_list"] = Seen(c, MissionGroups(c, 2), 2);
            return data;
        }

        // The groups' missions whose opening or ending scenario the user has seen; groups left empty go.
        private static JArray Seen(Call c, JArray groups, int scenarioType)
        {
            Func<JToken, string, bool> seen = (m, key) => c.User.Album[scenarioType + "_" + m[key + "_scenario_masters_id"] + (key == "opening" ? "_op" : "_ed")] != null;
            foreach (JToken group in groups)
            {
                group["mission_list"] = new JArray(group["mission_list"].Where(m => seen(m, "opening") || seen(m, "ending")));
            }
            return new JArray(groups.Where(g => g["mission_list"].Any()));
        }
    }
}
