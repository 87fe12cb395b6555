// The game server stand-in's legion event (data/legion.json): the event's master, its legions with their points,
// the legion each user joined (State.LegionOf: chosen from the list before the event opens, allotted once it is
// open) and each user's points; the top, the rewards with their rank bands and point steps, the opponents (other
// legions' players, the extra legions' decks), a battle's confirmation, its start (a battle stamina point, the battle
// kept as the user's cut-off legion battle until its result) and its result (a win's points).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        private static JToken LegionEvent(Call c)
        {
            JToken legion = c.State.Legion["event_team_masters"].FirstOrDefault(e => (int)e["id"] == c.GetInt("event_team_masters_id"));
            if (legion == null)
            {
                throw new ApiError(-3, "no such legion event");
            }
            return legion;
        }

        private static JToken Legion(State state, int id)
        {
            return state.Legion["legions"].First(l => (int)l["event_team_legion_masters_id"] == id);
        }

        // A legion's rank among all: one more than the number of legions with more points.
        private static int LegionRank(State state, int points)
        {
            return state.Legion["legions"].Count(l => (int)l["total_point"] > points) + 1;
        }

        private static int UserLegion(Call c)
        {
            LegionEvent(c);
            int legion;
            if (!c.State.LegionOf.TryGetValue(c.User.Id, out legion))
            {
                throw new ApiError(-3, "no legion chosen");
            }
            return legion;
        }

        private static int UserPoints(Call c)
        {
            int points;
            return c.State.LegionUserPoints.TryGetValue(c.User.Id, out points) ? points : 0;
        }

        // The user's legion with its points and the user's (res -3, the client's 6, when none is chosen).
        private static JObject OwnLegion(Call c)
        {
            JToken legion = Legion(c.State, UserLegion(c));
            return new JObject { ["legion_point"] = legion["total_point"], ["user_point"] = UserPoints(c), ["legion_info"] = legion.DeepClone() };
        }

        // legion/get_legion_top.php: the user's legion with its rank.
        private static JObject LegionTop(Call c)
        {
            JObject data = OwnLegion(c);
            data["ranking_no"] = LegionRank(c.State, (int)data["legion_point"]);
            return data;
        }

        // legion/select_legion.php: the user joins the legion chosen, once.
        private static JObject LegionSelect(Call c)
        {
            LegionEvent(c);
            int id = c.GetInt("event_team_legion_masters_id");
            if (c.State.LegionOf.ContainsKey(c.User.Id) || !c.State.Legion["legions"].Any(l => (int)l["event_team_legion_masters_id"] == id))
            {
                throw new ApiError(-2, "legion already chosen or unknown");
            }
            c.State.LegionOf[c.User.Id] = id;
            return new JObject();
        }

        // legion/allot_legion.php: a user without a legion is put in the one with the fewest members (the first of them).
        private static JObject LegionAllot(Call c)
        {
            LegionEvent(c);
            if (!c.State.LegionOf.ContainsKey(c.User.Id))
            {
                c.State.LegionOf[c.User.Id] = c.State.Legion["legions"].Select(l => (int)l["event_team_legion_masters_id"])
                    .OrderBy(id => c.State.LegionOf.Values.Count(v => v == id)).First();
            }
            return new JObject();
        }

        // legion/get_reward_list.php: the rank bands' rewards and the personal point steps, reached or not.
        private static JObject LegionRewards(Call c)
        {
            LegionEvent(c);
            int points = UserPoints(c);
            JArray personal = new JArray(c.State.Legion["personal_rewards"].Select(r =>
            {
                JObject row = (JObject)r.DeepClone();
                row["achieved_flag"] = points >= (int)r["need_point"] ? 1 : 0;
                return row;
            }));
            return new JObject { ["now_point"] = points, ["ranking_reward_list"] = c.State.Legion["ranking_rewards"].DeepClone(), ["personal_reward_list"] = personal };
        }

        // legion/get_battle_legion_list.php: the other legions and the extra ones.
        private static JObject LegionOpponents(Call c)
        {
            int own = UserLegion(c);
            return new JObject { ["legion_point"] = Legion(c.State, own)["total_point"], ["user_point"] = UserPoints(c),
                                 ["legion_info_list"] = new JArray(c.State.Legion["legions"].Where(l => (int)l["event_team_legion_masters_id"] != own).Select(l => l.DeepClone())),
                                 ["extra_legion_list"] = c.State.Legion["extra_legions"].DeepClone() };
        }

        // legion/get_battle_user_list.php: the players of a legion, each with its leader card.
        private static JObject LegionPlayers(Call c)
        {
            int needExp;
            JObject data = OwnLegion(c);
            JArray players = new JArray();
            foreach (User player in (c.State.Legion["members"][c.Get("event_team_legion_masters_id")] ?? new JArray()).Select(id => c.State.Users[(int)id]))
            {
                JToken leader = LeaderCard(player);
                players.Add(new JObject { ["user_masters_id"] = player.Id, ["name"] = player.Name, ["user_level"] = Level(c.State, (int)player.Status["exp"], out needExp),
                                          ["card_masters_id"] = leader["card_masters_id"], ["card_exp"] = leader["exp"], ["skill_exp"] = leader["skill_exp"] ?? 0,
                                          ["total_card_level"] = player.Cards.Sum(card => Level(c.State, "card_level_calculate_masters", (int)card["exp"], out needExp)) });
            }
            data["user_list"] = players;
            return data;
        }

        // legion/get_event_description.php
        private static JObject LegionDescription(Call c)
        {
            return (JObject)LegionEvent(c).DeepClone();
        }

        // legion/get_select_legion_list.php
        private static JObject LegionList(Call c)
        {
            LegionEvent(c);
            return Data("legion_list", c.State.Legion["legions"].DeepClone());
        }

        // A deck as the battle's confirmation and start show it: each slot's main card and its armament's master.
        private static JObject LegionDeck(User user, JToken deck)
        {
            JArray slots = new JArray();
            foreach (JToken main in deck["cards"].Where(s => ((int?)s["slot_index"] ?? 0) == 0).OrderBy(s => (int)s["slot_number"]))
            {
                JToken set = deck["armaments"].FirstOrDefault(a => (int)a["slot_number"] == (int)main["slot_number"]);
                JToken armament = set == null ? null : user.EnhancedArmaments.FirstOrDefault(a => (int)a["user_equip_id"] == (int)set["user_enhanced_armaments_id"]);
                slots.Add(new JObject { ["card_masters_id"] = user.Cards.First(card => (int)card["user_cards_id"] == (int)main["user_cards_id"])["card_masters_id"],
                                        ["enhanced_armament_masters_id"] = armament != null ? armament["equip_masters_id"] : 0 });
            }
            return new JObject { ["deck_no"] = deck["deck_no"], ["deck_name"] = deck["name"], ["slot_info_list"] = slots };
        }

        // The user's deck of the number given (the selected one when there is none).
        private static JToken DeckOf(User user, string number)
        {
            int no;
            return int.TryParse(number, out no) ? user.Decks.FirstOrDefault(d => (int)d["deck_no"] == no) ?? SelectedDeck(user) : SelectedDeck(user);
        }

        // The player of another legion that a request names.
        private static User LegionTarget(Call c)
        {
            int own = UserLegion(c), id = c.GetInt("target_user_masters_id");
            User target;
            if (!c.State.Legion["members"].Cast<JProperty>().Any(m => m.Name != own.ToString() && m.Value.Any(v => (int)v == id)) || !c.State.Users.TryGetValue(id, out target))
            {
                throw new ApiError(-3, "no such opponent: " + id);
            }
            return target;
        }

        // An extra deck group that a request names, with its decks' rows as the battle reads them.
        private static JToken ExtraDeckGroup(Call c)
        {
            UserLegion(c);
            JToken group = c.State.Legion["extra_deck_groups"].FirstOrDefault(g => (int)g["event_team_extra_deck_group_masters_id"] == c.GetInt("event_team_extra_deck_masters_group_id"));
            if (group == null)
            {
                throw new ApiError(-3, "no such extra deck");
            }
            return group;
        }

        private static JArray ExtraDecks(State state, JToken group)
        {
            return new JArray(group["decks"].Select((d, i) =>
            {
                JObject row = (JObject)state.Legion["extra_deck_slot"].DeepClone();
                row.Merge(d);
                row["event_team_extra_deck_masters_id"] = group["event_team_extra_deck_group_masters_id"];
                row["slot_number"] = i + 1;
                return row;
            }));
        }

        // legion/get_battle_extra_deck_list.php: an extra legion's deck groups.
        private static JObject LegionExtraDecks(Call c)
        {
            JObject data = OwnLegion(c);
            data["extra_deck_group_list"] = new JArray(c.State.Legion["extra_deck_groups"].Where(g => (int)g["extra_legion"] == c.GetInt("event_team_extra_legion_masters_id"))
                .Select(g => new JObject { ["event_team_extra_deck_group_masters_id"] = g["event_team_extra_deck_group_masters_id"], ["grant_event_point"] = g["grant_event_point"],
                                           ["distribute_open_datetime"] = g["distribute_open_datetime"], ["distribute_close_datetime"] = g["distribute_close_datetime"],
                                           ["extra_deck_info_list"] = ExtraDecks(c.State, g) }));
            return data;
        }

        // legion/get_battle_ready.php: the opponent's leader and deck, and the user's decks.
        private static JObject LegionReady(Call c)
        {
            User target = LegionTarget(c);
            int needExp;
            JToken leader = LeaderCard(target);
            JToken armament = target.EnhancedArmaments.FirstOrDefault(a => SelectedDeck(target)["armaments"].Any(s => (int)s["slot_number"] == 1 && (int)s["user_enhanced_armaments_id"] == (int)a["user_equip_id"]));
            return new JObject { ["user_info"] = new JObject { ["name"] = target.Name, ["user_level"] = Level(c.State, (int)target.Status["exp"], out needExp), ["card_masters_id"] = leader["card_masters_id"],
                                                               ["card_exp"] = leader["exp"], ["skill_exp"] = leader["skill_exp"] ?? 0,
                                                               ["enhanced_armament_masters_id"] = armament != null ? armament["equip_masters_id"] : 0, ["enhanced_armament_exp"] = armament != null ? armament["exp"] : 0 },
                                 ["deck_info_list"] = new JArray(c.User.Decks.Select(d => LegionDeck(c.User, d))), ["target_deck_info"] = LegionDeck(target, SelectedDeck(target)) };
        }

        // legion/get_extra_battle_ready.php: the extra deck and the user's decks.
        private static JObject LegionExtraReady(Call c)
        {
            return new JObject { ["extra_deck_info_list"] = ExtraDecks(c.State, ExtraDeckGroup(c)), ["deck_info_list"] = new JArray(c.User.Decks.Select(d => LegionDeck(c.User, d))) };
        }

        // legion/battle_start.php and extra_battle_start.php: a battle stamina point spent (not for the cut-off battle
        // resumed), the battle kept as the user's cut-off legion battle until its result; the decks and the stage.
        private static JObject LegionStart(Call c, bool extra)
        {
            User target = extra ? null : LegionTarget(c);
            JToken group = extra ? ExtraDeckGroup(c) : null;
            JObject battle = new JObject { ["event_team_masters_id"] = LegionEvent(c)["id"], ["target_user_masters_id"] = extra ? 0 : target.Id,
                                           ["event_team_extra_deck_masters_group_id"] = extra ? group["event_team_extra_deck_group_masters_id"] : 0,
                                           ["event_team_extra_legion_masters_id"] = extra ? c.GetInt("event_team_extra_legion_masters_id") : 0 };
            JObject saved = c.User.LegionTemporary;
            if (saved == null || (int)saved["target_user_masters_id"] != (int)battle["target_user_masters_id"]
                || (int)saved["event_team_extra_deck_masters_group_id"] != (int)battle["event_team_extra_deck_masters_group_id"])
            {
                SpendStamina(c, "now_battle_stamina", (int)c.State.Legion["battle_stamina"]);
                battle["return_information_blob"] = c.Get("return_information_blob");
                c.User.LegionTemporary = saved = battle;
            }
            JObject data = UserStatus(c.State, c.User);
            data["deck_info"] = LegionDeck(c.User, DeckOf(c.User, (string)saved["return_information_blob"]));
            data["stage_masters"] = c.State.Legion["stage_masters"].DeepClone();
            if (extra)
            {
                data["extra_deck_info_list"] = ExtraDecks(c.State, group);
                data["event_team_extra_deck_masters_group_id"] = group["event_team_extra_deck_group_masters_id"];
            }
            else
            {
                data["target_deck_info"] = LegionDeck(target, SelectedDeck(target));
                data["target_user_masters_id"] = target.Id;
            }
            return data;
        }

        // legion/battle_result.php and extra_battle_result.php: a win's points (a player's: the battle's points by the
        // opponent legion's correction; an extra deck's: its group's) to the user and the user's legion.
        private static JObject LegionResult(Call c, bool extra)
        {
            JObject saved = c.User.LegionTemporary;
            int target = c.GetInt("target_user_masters_id");
            if (saved == null || (int)saved[extra ? "event_team_extra_deck_masters_group_id" : "target_user_masters_id"] != target)
            {
                throw new ApiError(-3, "no legion battle");
            }
            c.User.LegionTemporary = null;
            int points = 0;
            if (c.GetInt("result_flag") == 1)
            {
                points = extra ? (int)c.State.Legion["extra_deck_groups"].First(g => (int)g["event_team_extra_deck_group_masters_id"] == target)["grant_event_point"]
                    : (int)c.State.Legion["battle_point"] * (int)Legion(c.State, int.Parse(c.State.Legion["members"].Cast<JProperty>().First(m => m.Value.Any(v => (int)v == target)).Name))["correction_value"] / 100;
            }
            c.State.LegionUserPoints[c.User.Id] = UserPoints(c) + points;
            JToken own = Legion(c.State, UserLegion(c));
            own["total_point"] = (int)own["total_point"] + points;
            return new JObject { ["get_point"] = points, ["user_point"] = UserPoints(c), ["ranking_no"] = LegionRank(c.State, (int)own["total_point"]) };
        }
    }
}
