// The game server stand-in's raid event (data/raid.json): the event's masters, its bosses (the summaries of
// State.RaidBosses, each with its finder, its hp and each attacker's damage), the user's own bosses and the other
// players' help requests, seeded on the user's first look; the discard, the help request, the battle's preparation,
// its start (a battle stamina point, the battle kept as the user's cut-off raid battle until its result) and its
// result (the damage taken from the boss, the rewards of a defeat), and the history of the bosses fought.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        private const string RaidDate = "yyyy-MM-dd HH:mm:ss";

        private static JToken RaidRow(State state, string table, int id)
        {
            return state.Raid[table].First(r => (int)r["id"] == id);
        }

        // The event's term (the schedule's raid entry) and its master.
        private static JObject RaidDescription(Call c)
        {
            int id = c.GetInt("event_raid_masters_id");
            JToken raid = c.State.Raid["event_raid_masters"].FirstOrDefault(r => (int)r["id"] == id);
            JToken term = c.State.Schedule["event_term_masters"].FirstOrDefault(t => (int)t["event_type_masters_id"] == 3 && (int)t["masters_id"] == id);
            if (raid == null || term == null)
            {
                throw new ApiError(-3, "no such raid event: " + id);
            }
            return new JObject { ["event_term_master"] = term.DeepClone(), ["event_raid_master"] = raid.DeepClone() };
        }

        // A boss found at the given minutes before now, with the damage it has taken, owned by its finder.
        private static JObject NewRaidBoss(State state, int owner, JToken seed)
        {
            JToken master = RaidRow(state, "boss_masters", (int)seed["boss"]);
            JToken group = RaidRow(state, "boss_groups", (int)master["group_id"]);
            DateTime found = state.Now.AddMinutes(-(int)seed["minutes_ago"]);
            JObject boss = new JObject
            {
                ["id"] = state.RaidBosses.Count + 1, ["event_raid_masters_id"] = 1, ["event_raid_boss_masters_id"] = master["id"], ["user_masters_id"] = owner,
                ["discover_datetime"] = found.ToString(RaidDate), ["limit_datetime"] = found.AddSeconds((int)group["effective_seconds"]).ToString(RaidDate),
                ["now_hp"] = Math.Max(0, (int)master["hp"] - (int)seed["damage"]), ["withdrawal_flag"] = 0, ["relief"] = seed["owner"] != null,
                ["attackers"] = new JObject(),
            };
            if ((int)seed["damage"] > 0)
            {
                boss["attackers"][owner.ToString()] = new JObject { ["damage"] = seed["damage"], ["count"] = seed["attack_count"] ?? 1 };
            }
            state.RaidBosses.Add(boss);
            return boss;
        }

        // The user's bosses and the players' help requests, seeded once.
        private static void SeedRaid(State state, User user)
        {
            if (!state.RaidBosses.Any())
            {
                foreach (JToken seed in state.Raid["relief_requests"])
                {
                    NewRaidBoss(state, (int)seed["owner"], seed);
                }
            }
            if (state.RaidSeeded.Add(user.Id))
            {
                foreach (JToken seed in state.Raid["user_bosses"])
                {
                    NewRaidBoss(state, user.Id, seed);
                }
            }
        }

        private static bool RaidOver(State state, JToken boss)
        {
            return (int)boss["withdrawal_flag"] != 0 || (int)boss["now_hp"] <= 0 || state.Now > DateTime.ParseExact((string)boss["limit_datetime"], RaidDate, null);
        }

        // A boss as the lists show it: its summary, masters, the user's attacks on it and its finder's name.
        private static JObject RaidBossRow(State state, User user, JToken boss)
        {
            JToken master = RaidRow(state, "boss_masters", (int)boss["event_raid_boss_masters_id"]);
            JObject summary = new JObject(((JObject)boss).Properties().Where(p => p.Name != "relief" && p.Name != "attackers").Select(p => new JProperty(p.Name, p.Value)));
            JToken mine = boss["attackers"][user.Id.ToString()];
            User finder;
            state.Users.TryGetValue((int)boss["user_masters_id"], out finder);
            return new JObject { ["event_raid_boss_summary"] = summary, ["event_raid_boss_master"] = master.DeepClone(),
                                 ["event_raid_boss_group_master"] = RaidRow(state, "boss_groups", (int)master["group_id"]).DeepClone(),
                                 ["attack_count"] = mine != null ? mine["count"] : 0, ["discover_user_name"] = finder != null ? finder.Name : string.Empty };
        }

        // The boss a request names, still to be fought.
        private static JToken RaidBoss(Call c)
        {
            SeedRaid(c.State, c.User);
            JToken boss = c.State.RaidBosses.FirstOrDefault(b => (int)b["id"] == c.GetInt("event_raid_boss_summaries_id"));
            if (boss == null || RaidOver(c.State, boss))
            {
                throw new ApiError(-3, "no such raid boss");
            }
            return boss;
        }

        // raid/get_raid_top.php: the term, the user's bosses still to be fought and the others' help requests.
        private static JObject RaidTop(Call c)
        {
            JObject data = RaidDescription(c);
            SeedRaid(c.State, c.User);
            List<JToken> open = c.State.RaidBosses.Where(b => (int)b["withdrawal_flag"] == 0 && c.State.Now <= DateTime.ParseExact((string)b["limit_datetime"], RaidDate, null)).ToList();
            data.Remove("event_raid_master");
            data["boss_info_list"] = new JArray(open.Where(b => (int)b["user_masters_id"] == c.User.Id && (int)b["now_hp"] > 0).Select(b => RaidBossRow(c.State, c.User, b)));
            data["relief_request_list"] = new JArray(open.Where(b => (int)b["user_masters_id"] != c.User.Id && (bool)b["relief"]).Select(b => RaidBossRow(c.State, c.User, b)));
            return data;
        }

        // raid/discard_raid.php: a boss of the user's that no one has fought leaves the lists.
        private static JObject RaidDiscard(Call c)
        {
            JToken boss = RaidBoss(c);
            if ((int)boss["user_masters_id"] != c.User.Id || boss["attackers"].Any())
            {
                throw new ApiError(-2, "this boss cannot be discarded");
            }
            boss["withdrawal_flag"] = 1;
            boss["attackers"] = new JObject();
            return new JObject();
        }

        // raid/request_relief.php: the user's boss joins the help requests the other players see.
        private static JObject RaidRelief(Call c)
        {
            JToken boss = RaidBoss(c);
            if ((int)boss["user_masters_id"] != c.User.Id)
            {
                throw new ApiError(-2, "not the user's boss");
            }
            boss["relief"] = true;
            return new JObject();
        }

        // The boss's battle data: its summary, masters and stage.
        private static JObject RaidBattleData(State state, User user, JToken boss)
        {
            JObject data = RaidBossRow(state, user, boss);
            JToken group = data["event_raid_boss_group_master"];
            data["event_raid_stage_masters"] = new JArray(state.Raid["stage_masters"].Where(s => (int)s["group_id"] == (int)group["event_raid_stage_masters_group_id"]).Select(s => s.DeepClone()));
            return data;
        }

        // raid/get_battle_ready.php
        private static JObject RaidReady(Call c)
        {
            return RaidBattleData(c.State, c.User, RaidBoss(c));
        }

        // raid/battle_start.php: a battle stamina point spent (not for the cut-off battle resumed), the battle kept until its result.
        private static JObject RaidStart(Call c)
        {
            JToken boss = RaidBoss(c);
            User user = c.User;
            bool resume = user.RaidTemporary != null && (int)user.RaidTemporary["event_raid_boss_summaries_id"] == (int)boss["id"];
            if (!resume)
            {
                SpendStamina(c, "now_battle_stamina", (int)c.State.Raid["battle_stamina"]);
                user.RaidTemporary = new JObject { ["event_raid_boss_summaries_id"] = boss["id"], ["return_information_blob"] = c.Get("return_information_blob") };
            }
            JObject data = RaidBattleData(c.State, user, boss);
            data.Merge(UserStatus(c.State, user));
            return data;
        }

        // A battle's stamina (now_stamina or now_battle_stamina) spent after its recovery (res -2 when short).
        private static void SpendStamina(Call c, string gauge, int cost)
        {
            c.User.Recover(c.State.UnixNow);
            int stamina = (int)c.User.Status[gauge];
            if (stamina < cost)
            {
                throw new ApiError(-2, "not enough " + gauge);
            }
            c.User.Status[gauge] = stamina - cost;
        }

        // raid/battle_result.php: the damage taken from the boss; a defeat gives the join reward, the MVP's to the
        // attacker with the most damage and the finder's to its finder.
        private static JObject RaidResult(Call c)
        {
            User user = c.User;
            JToken boss = c.State.RaidBosses.FirstOrDefault(b => (int)b["id"] == c.GetInt("event_raid_boss_summaries_id"));
            if (boss == null || user.RaidTemporary == null || (int)user.RaidTemporary["event_raid_boss_summaries_id"] != (int)boss["id"])
            {
                throw new ApiError(-3, "no raid battle");
            }
            user.RaidTemporary = null;
            int damage = Math.Max(0, c.GetInt("damage"));
            JToken mine = boss["attackers"][user.Id.ToString()] ?? (boss["attackers"][user.Id.ToString()] = new JObject { ["damage"] = 0, ["count"] = 0 });
            mine["damage"] = (int)mine["damage"] + damage;
            mine["count"] = (int)mine["count"] + 1;
            bool defeated = (int)boss["now_hp"] > 0 && (int)boss["now_hp"] <= damage;
            boss["now_hp"] = Math.Max(0, (int)boss["now_hp"] - damage);
            JObject data = RaidBattleData(c.State, user, boss);
            data["result_flag"] = defeated ? 1 : 0;
            JToken rewards = c.State.Raid["rewards"];
            int mvp = boss["attackers"].Cast<JProperty>().OrderByDescending(a => (int)a.Value["damage"]).Select(a => int.Parse(a.Name)).First();
            data["reward"] = defeated ? rewards["join"].DeepClone() : null;
            data["reward_mvp"] = defeated && mvp == user.Id ? rewards["mvp"].DeepClone() : null;
            data["reward_discovery"] = defeated && (int)boss["user_masters_id"] == user.Id ? rewards["discovery"].DeepClone() : null;
            foreach (string key in new[] { "reward", "reward_mvp", "reward_discovery" }.Where(k => data[k].Type != JTokenType.Null))
            {
                Give(c.State, user, data[key].DeepClone());
            }
            return data;
        }

        // raid/get_history.php: the bosses the user fought that are over, defeated or not, the last found first.
        private static JObject RaidHistory(Call c)
        {
            SeedRaid(c.State, c.User);
            return Data("raid_history_list", new JArray(c.State.RaidBosses.Where(b => b["attackers"][c.User.Id.ToString()] != null && RaidOver(c.State, b))
                .OrderByDescending(b => (string)b["discover_datetime"]).Select(b => RaidBossRow(c.State, c.User, b))));
        }
    }
}
