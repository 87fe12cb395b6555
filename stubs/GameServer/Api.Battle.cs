// The game server stand-in's battles: a deck's detail as the battle load reads it, the mission start of every quest
// kind (it charges the AE and keeps the battle as the user's interrupted one until its result), the wave change, the
// continue paid with stones and the result with its plain effect on the user, from data/battles.json (missions with
// their waves, tasks, enemies and drops).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // party/get_user_deck.php (USER_DECK_DETAIL): a user's deck (deck_num 0: the selected one), a slot each card.
        private static JObject DeckDetail(Call c)
        {
            User user;
            if (!c.State.Users.TryGetValue(c.GetInt("target_user_masters_id"), out user))
            {
                throw new ApiError(-3, "no such user");
            }
            int deckNo = c.GetInt("deck_num") > 0 ? c.GetInt("deck_num") : (int)user.Status["select_deck_no"];
            JToken deck = user.Decks.FirstOrDefault(d => (int)d["deck_no"] == deckNo);
            if (deck == null)
            {
                throw new ApiError(-3, "no such deck: " + deckNo);
            }
            JArray slots = new JArray();
            foreach (JToken slot in deck["cards"].OrderBy(s => (int)s["slot_number"]))
            {
                JObject card = UserCard(user, (int)slot["user_cards_id"]);
                JObject master = CardMaster(c.State, (int)card["card_masters_id"]);
                JObject row = new JObject();
                row["main_user_card"] = card;
                row["main_card_master"] = master;
                row["main_card_skill_master"] = Row(c.State, "MST_CARD", "card_skill_masters", (int)master["card_skill_masters_id"]);
                row["main_card_ability_master"] = Row(c.State, "MST_CARD", "card_ability_masters", (int)master["card_ability_masters_id"]);
                row["main_state_abnormal_masters"] = new JArray(new[] { row["main_card_skill_master"] }
                    .Where(s => s.Type == JTokenType.Object && (int)s["state_abnormal_masters_id"] > 0)
                    .Select(s => Row(c.State, "MST_ABNORMAL", "state_abnormal_masters", (int)s["state_abnormal_masters_id"])));
                row["sub_user_cards"] = new JArray();
                row["sub_card_masters"] = new JArray();
                row["user_enhanced_armament"] = row["enhanced_armament_master"] = row["ea_state_abnormal_master"] = null;
                // The deck's armament goes with its first slot.
                JToken armament = (int)slot["slot_number"] == 1 ? user.EnhancedArmaments.FirstOrDefault(a => (int)a["user_equip_id"] == (int?)deck["user_enhanced_armaments_id"]) : null;
                if (armament != null)
                {
                    JObject eaMaster = Row(c.State, "MST_ITEM_LIST", "enhanced_armament_masters", (int)armament["equip_masters_id"]);
                    JObject ea = new JObject { ["id"] = armament["user_equip_id"], ["user_masters_id"] = user.Id, ["enhanced_armament_masters_id"] = armament["equip_masters_id"],
                                               ["exp"] = armament["exp"], ["overlap_count"] = armament["overlap_count"], ["del_flag"] = 0 };
                    foreach (string n in new[] { "first_", "second_", "third_", "fourth_", "fifth_" })
                    {
                        ea[n + "_sub_effect_type_masters_id"] = armament[n + "_sub_effect_type_masters_id"] ?? 0;
                        ea[n + "sub_effect_value"] = armament[n + "sub_effect_value"] ?? 0;
                    }
                    row["user_enhanced_armament"] = ea;
                    row["enhanced_armament_master"] = eaMaster;
                    if ((int)eaMaster["state_abnormal_masters_id"] > 0)
                    {
                        row["ea_state_abnormal_master"] = Row(c.State, "MST_ABNORMAL", "state_abnormal_masters", (int)eaMaster["state_abnormal_masters_id"]);
                    }
                }
                slots.Add(row);
            }
            return Data("deck_list", new JArray(new JObject { ["deck_no"] = deckNo, ["slot_list"] = slots }));
        }

        // One of a user's cards with the keys the client's card data reads.
        private static JObject UserCard(User user, int userCardId)
        {
            JToken owned = user.Cards.FirstOrDefault(x => (int)x["user_cards_id"] == userCardId);
            if (owned == null)
            {
                throw new ApiError(-3, "no such card: " + userCardId);
            }
            return new JObject { ["id"] = owned["user_cards_id"], ["user_masters_id"] = user.Id, ["card_masters_id"] = owned["card_masters_id"],
                                 ["friendship_point"] = owned["friendship_point"], ["exp"] = owned["exp"], ["overlap_count"] = owned["overlap_count"],
                                 ["card_skill_exp"] = owned["skill_exp"], ["lock_flag"] = owned["protection_flag"], ["del_flag"] = 0, ["created"] = user.RegisterDatetime };
        }

        // A card master with the battle keys that the seed rows leave out.
        private static JObject CardMaster(State state, int id)
        {
            JObject master = Row(state, "MST_CARD", "card_masters", id);
            master["normal_attack_add_wait"] = master["normal_attack_add_wait"] ?? 20;
            return master;
        }

        private static JObject Mission(State state, int id)
        {
            JToken mission = state.Battles["missions"].FirstOrDefault(m => (int)m["id"] == id);
            if (mission == null)
            {
                throw new ApiError(-3, "no such mission: " + id);
            }
            return (JObject)mission;
        }

        // mission/start*.php: a new battle (AE charged), or the interrupted one resumed at its wave with its saved blob.
        private static JObject MissionStart(Call c)
        {
            JObject mission = Mission(c.State, c.GetInt("mission_masters_id"));
            User user = c.User;
            int wave = Math.Max(1, c.GetInt("resume_wave_no"));
            JObject battle = user.InterruptedMission;
            // A resume sends back the interrupted battle's wave and saved blob.
            bool resume = battle != null && (int)battle["mission_masters_id"] == (int)mission["id"] && (int)battle["current_wave_no"] == wave
                          && (string)battle["return_information_blob"] == c.Get("return_information_blob");
            if (!resume)
            {
                int stamina = (int)user.Status["now_stamina"];
                if (stamina < (int)mission["spend_stamina"])
                {
                    throw new ApiError(-2, "not enough AE");
                }
                user.Status["now_stamina"] = stamina - (int)mission["spend_stamina"];
                wave = 1;
                battle = new JObject { ["mission_type_masters_id"] = c.GetInt("mission_type"), ["mission_masters_id"] = mission["id"],
                                       ["mission_group_masters_id"] = c.GetInt("time_limited_mission_group_masters_id"),
                                       ["mission_term_masters_id"] = c.GetInt("time_limited_mission_term_masters_id"),
                                       ["deck_no"] = c.GetInt("deck_no"), ["drops"] = new JArray(), ["enemies_exp"] = 0, ["enemies_money"] = 0 };
            }
            battle["current_wave_no"] = wave;
            battle["return_information_blob"] = c.Get("return_information_blob");
            battle["current_key"] = Guid.NewGuid().ToString("N");
            user.InterruptedMission = battle;

            JObject data = new JObject();
            data["current_key"] = battle["current_key"];
            JObject row = (JObject)mission.DeepClone();
            row.Remove("waves");
            data["mission"] = row;
            data["mission_task_list"] = new JArray(c.State.Battles["mission_tasks"].Where(t => (int)t["group_id"] == (int)mission["task_masters_group_id"]));
            data["wave_part"] = WavePart(c.State, mission, battle, wave);
            foreach (KeyValuePair<string, JToken> pair in UserStatus(c.State, user))
            {
                data[pair.Key] = pair.Value;
            }
            return data;
        }

        // The enemies of a wave with their masters' stats; the wave's drops and its enemies' exp and money are kept for the result.
        private static JObject WavePart(State state, JObject mission, JObject battle, int wave)
        {
            JArray enemies = new JArray();
            foreach (JToken entry in mission["waves"][wave - 1])
            {
                JObject enemy = (JObject)state.Battles["enemies"].First(e => (int)e["id"] == (int)entry["enemy"]).DeepClone();
                enemy["enemy_masters_id"] = enemy["id"];
                enemy["enemy_group_masters_id"] = mission["enemy_appearance_masters_group_id"];
                enemy["level"] = entry["level"];
                enemy["boss_flag"] = entry["boss_flag"] ?? 0;
                enemy["item_drop_flag"] = entry["get_item"] != null ? 1 : 0;
                enemy["get_item"] = entry["get_item"];
                enemy["mission_drop_item_masters_group_id"] = 0;
                enemies.Add(enemy);
                if (entry["get_item"] != null)
                {
                    ((JArray)battle["drops"]).Add(entry["get_item"].DeepClone());
                }
                battle["enemies_exp"] = (int)battle["enemies_exp"] + (int)enemy["grant_exp"];
                battle["enemies_money"] = (int)battle["enemies_money"] + (int)enemy["grant_money"];
            }
            return new JObject { ["wave_no"] = wave, ["enemies"] = enemies };
        }

        // The running battle that a wave change or result names by its key.
        private static JObject RunningBattle(Call c)
        {
            JObject battle = c.User.InterruptedMission;
            if (battle == null || (string)battle["current_key"] != c.Get("current_key"))
            {
                throw new ApiError(-3, "no battle with this key");
            }
            return battle;
        }

        // mission/update_wave*.php: the battle's state saved after a wave, and the next wave.
        private static JObject UpdateWave(Call c)
        {
            JObject battle = RunningBattle(c);
            JObject mission = Mission(c.State, (int)battle["mission_masters_id"]);
            int wave = (int)battle["current_wave_no"] + 1;
            if (wave > ((JArray)mission["waves"]).Count)
            {
                throw new ApiError(-3, "no wave " + wave);
            }
            battle["current_wave_no"] = wave;
            battle["return_information_blob"] = c.Get("return_information_blob");
            return Data("wave_part", WavePart(c.State, mission, battle, wave));
        }

        // mission/battle_continue.php: the party revived for the constant's stones, the free ones spent first.
        private static JObject BattleContinue(Call c)
        {
            JObject battle = c.User.InterruptedMission;
            if (battle == null)
            {
                throw new ApiError(-3, "no battle to continue");
            }
            int cost = (int)c.State.Masters["MST_CONSTANT"]["constant_master"]["stone_spend_value_continue"];
            JObject stone = c.User.Stone;
            int free = (int)stone["possession_value_free"], paid = (int)stone["possession_value"];
            if (free + paid < cost)
            {
                throw new ApiError(-2, "not enough stones");
            }
            stone["possession_value_free"] = Math.Max(0, free - cost);
            stone["possession_value"] = paid - Math.Max(0, cost - free);
            battle["return_information_blob"] = c.Get("return_information_blob");
            battle["continue_count"] = c.GetInt("continue_count");
            return Data("user_stone", stone.DeepClone());
        }

        // mission/result*.php: a win grants the mission's exp and friendship, its enemies' exp to the party's cards and
        // their money, and the drops; the battle ends either way.
        private static JObject MissionResult(Call c)
        {
            JObject battle = RunningBattle(c);
            JObject mission = Mission(c.State, (int)battle["mission_masters_id"]);
            User user = c.User;
            user.InterruptedMission = null;
            bool win = c.GetInt("clear_flag") == 1;
            JArray cards = new JArray();
            JArray drops = new JArray();
            int money = 0;
            if (win)
            {
                money = (int)battle["enemies_money"];
                user.Status["exp"] = (int)user.Status["exp"] + (int)mission["grant_exp"];
                user.Status["money"] = (int)user.Status["money"] + money;
                JToken deck = user.Decks.FirstOrDefault(d => (int)d["deck_no"] == (int)battle["deck_no"]) ?? user.Decks.First();
                foreach (JToken slot in deck["cards"])
                {
                    JToken card = user.Cards.First(x => (int)x["user_cards_id"] == (int)slot["user_cards_id"]);
                    card["exp"] = (int)card["exp"] + (int)battle["enemies_exp"];
                    card["friendship_point"] = (int)card["friendship_point"] + (int)mission["grant_friendship_point"];
                    cards.Add(UserCard(user, (int)card["user_cards_id"]));
                }
                foreach (JToken drop in battle["drops"])
                {
                    drops.Add(drop.DeepClone());
                    Grant(user, drop);
                }
                user.ClearedMissions.Add((int)mission["id"]);
                foreach (string task in c.Get("task_result_ssv").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = task.Split(',');
                    if (pair.Length == 2 && pair[1] == "1")
                    {
                        user.ClearedTasks.Add(int.Parse(pair[0]));
                    }
                }
            }
            return new JObject { ["user_status"] = UserStatus(c.State, user), ["user_cards"] = cards, ["get_money"] = money,
                                 ["get_event_point"] = 0, ["get_items"] = drops };
        }

        // A drop into the user's belongings: a card as a new card, anything else onto the item's count.
        private static void Grant(User user, JToken drop)
        {
            int type = (int)drop["item_type_masters_id"], id = (int)drop["masters_id"], quantity = (int)drop["quantity"];
            if (type == 4)
            {
                for (int i = 0; i < quantity; i++)
                {
                    int next = user.Cards.Max(x => (int)x["user_cards_id"]) + 1;
                    user.Cards.Add(new JObject { ["user_cards_id"] = next, ["card_masters_id"] = id, ["level"] = 1, ["exp"] = 0, ["skill_level"] = 1, ["skill_exp"] = 0,
                                                 ["friendship_point"] = 0, ["overlap_count"] = 0, ["protection_flag"] = 0 });
                }
                return;
            }
            JToken item = user.Items.FirstOrDefault(x => (int)x["item_type_masters_id"] == type && (int)x["masters_id"] == id);
            if (item == null)
            {
                user.Items.Add(new JObject { ["item_type_masters_id"] = type, ["masters_id"] = id, ["possession_number"] = quantity });
            }
            else
            {
                item["possession_number"] = (int)item["possession_number"] + quantity;
            }
        }
    }
}
