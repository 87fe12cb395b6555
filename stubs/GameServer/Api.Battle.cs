// The game server stand-in's battles: the mission start of every quest kind (it charges the AE and keeps the battle as
// the user's interrupted one until its result), the wave change, the continue paid with stones and the result with its
// plain effect on the user. The missions are the quests' (data/quests.json); their waves, mission tasks and enemies with
// their drops are data/battles.json's.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // A mission of any quest kind, with the defaults its row leaves out.
        private static JObject Mission(State state, int id)
        {
            JToken row = Kinds.Skip(1).SelectMany(k => state.Quests[k]).SelectMany(g => g["missions"]).FirstOrDefault(m => (int)m["id"] == id);
            if (row == null)
            {
                throw new ApiError(-3, "no such mission: " + id);
            }
            JObject mission = (JObject)state.Quests["mission_defaults"].DeepClone();
            mission.Merge(row);
            return mission;
        }

        // The enemies of a mission's waves: its own, else the default ones, as many waves as the mission has.
        private static JToken Waves(State state, JObject mission, int wave)
        {
            JToken waves = state.Battles["waves"][(string)mission["id"]] ?? state.Battles["waves"]["default"];
            return waves[(wave - 1) % waves.Count()];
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
                SpendStamina(c, "now_stamina", MissionStamina(c, mission));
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

            JObject data = UserStatus(c.State, user);
            data["current_key"] = battle["current_key"];
            data["mission"] = mission;
            data["mission_task_list"] = new JArray(c.State.Battles["mission_tasks"].Where(t => (int)t["group_id"] == (int)mission["task_masters_group_id"]));
            // A resume's wave was counted when it was reached: its enemies are answered on a copy of the battle's totals.
            data["wave_part"] = WavePart(c.State, mission, resume ? (JObject)battle.DeepClone() : battle, wave);
            return data;
        }

        // The enemies of a wave with their masters' stats; the wave's drops and its enemies' exp and money are kept for the result.
        private static JObject WavePart(State state, JObject mission, JObject battle, int wave)
        {
            JArray enemies = new JArray();
            foreach (JToken entry in Waves(state, mission, wave))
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
            if (wave > (int)mission["wave_total_number"])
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
            return Data("user_stone", stone.DeepClone());
        }

        // mission/result*.php: a win grants the mission's exp and friendship, its enemies' exp to the party's cards and
        // their money, and the drops, and marks the mission cleared with the tasks done; the battle ends either way.
        private static JObject MissionResult(Call c)
        {
            JObject battle = RunningBattle(c);
            JObject mission = Mission(c.State, (int)battle["mission_masters_id"]);
            User user = c.User;
            user.InterruptedMission = null;
            JArray cards = new JArray();
            JArray drops = new JArray();
            int money = 0, point = 0;
            if (c.GetInt("clear_flag") == 1)
            {
                money = (int)battle["enemies_money"];
                user.Status["exp"] = (int)user.Status["exp"] + (int)mission["grant_exp"];
                user.Status["money"] = (int)user.Status["money"] + money;
                JToken deck = user.Decks.FirstOrDefault(d => (int)d["deck_no"] == (int)battle["deck_no"]) ?? user.Decks.First();
                foreach (JToken card in deck["cards"].Where(s => ((int?)s["slot_index"] ?? 0) == 0).Select(s => user.Cards.First(x => (int)x["user_cards_id"] == (int)s["user_cards_id"])))
                {
                    card["exp"] = (int)card["exp"] + (int)battle["enemies_exp"];
                    card["friendship_point"] = (int)card["friendship_point"] + (int)mission["grant_friendship_point"];
                    JObject row = DeckCard(user, card);
                    row["created"] = user.RegisterDatetime;
                    cards.Add(row);
                }
                foreach (JToken drop in battle["drops"])
                {
                    drops.Add(drop.DeepClone());
                    Give(c.State, user, drop.DeepClone());
                }
                point = EventWin(c.State, user, (int)mission["id"]);
                // The marks of the mission's three tasks: the clear itself, and the others as the battle reports them.
                Dictionary<int, int> done = c.Get("task_result_ssv").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                                             .Select(t => t.Split(',')).ToDictionary(t => int.Parse(t[0]), t => int.Parse(t[1]));
                JArray marks = (JArray)user.Missions[(string)mission["id"]] ?? new JArray(0, 0, 0);
                marks[0] = 1;
                foreach (JToken task in c.State.Battles["mission_tasks"].Where(t => (int)t["group_id"] == (int)mission["task_masters_group_id"] && (int)t["display_number"] > 1))
                {
                    int mark;
                    marks[(int)task["display_number"] - 1] = done.TryGetValue((int)task["id"], out mark) && mark == 1 ? 1 : marks[(int)task["display_number"] - 1];
                }
                user.Missions[(string)mission["id"]] = marks;
            }
            return new JObject { ["user_status"] = UserStatus(c.State, user), ["user_cards"] = cards, ["get_money"] = money,
                                 ["get_event_point"] = point, ["get_items"] = drops };
        }
    }
}
