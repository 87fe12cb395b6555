// The game server stand-in's drop and point events (data/events.json; each event's quests are the group of its id in
// data/quests.json): their descriptions, the point event's reach and ranking rewards with the user's points and rank
// among the event's rivals, and the points that a won quest of the point event adds (the reach rewards they pass go to
// the present box). The drop event's drops are its quests' enemies' (data/battles.json).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        private const int EventRewardMessage = 6;

        // The drop or point event of that id.
        private static JToken Event(Call c, string kind, string idKey)
        {
            JToken ev = c.State.Events[kind].FirstOrDefault(e => (int)e["id"] == c.GetInt(idKey));
            if (ev == null)
            {
                throw new ApiError(-3, "no such " + kind + " event: " + c.Get(idKey));
            }
            return ev;
        }

        // EV_DROP_DESCRIPTION and EV_POINT_DESCRIPTION: the event's name, page and scenarios (the point event's with the
        // user's points and rank).
        private static JObject EventDescription(Call c, string kind)
        {
            JToken ev = Event(c, kind, "event_" + kind + "_mission_group_masters_id");
            JObject data = new JObject { ["name"] = ev["name"], ["description_text"] = ev["description_text"],
                                         ["opening_scenario_masters_id"] = ev["opening_scenario_masters_id"], ["ending_scenario_masters_id"] = ev["ending_scenario_masters_id"] };
            if (kind == "point")
            {
                data["event_point"] = Points(c.User, ev);
                data["rank_num"] = Rank(c.User, ev);
            }
            return data;
        }

        // EV_POINT_ARRIVE_REWARD_LIST: each reach reward, marked once the user's points reach it.
        private static JObject PointRewards(Call c)
        {
            JToken ev = Event(c, "point", "event_point_mission_group_masters_id");
            int points = Points(c.User, ev);
            return new JObject { ["event_point"] = points, ["point_rewards"] = new JArray(ev["point_rewards"].Select(r => new JObject {
                ["need_point"] = r["need_point"], ["achieved_flag"] = points >= (int)r["need_point"] ? 1 : 0, ["reward"] = r["reward"] })) };
        }

        // EV_POINT_RANKING_REWARD_LIST: each reward of a rank band, marked for the band that holds the user's rank.
        private static JObject RankingRewards(Call c)
        {
            JToken ev = Event(c, "point", "event_point_mission_group_masters_id");
            int rank = Rank(c.User, ev);
            return new JObject { ["rank_num"] = rank, ["ranking_rewards"] = new JArray(ev["ranking_rewards"].Select(r => new JObject {
                ["rank_num_upper"] = r["rank_num_upper"], ["rank_num_lower"] = r["rank_num_lower"],
                ["achieved_flag"] = rank >= (int)r["rank_num_upper"] && rank <= (int)r["rank_num_lower"] ? 1 : 0, ["reward"] = r["reward"] })) };
        }

        private static int Points(User user, JToken ev)
        {
            int points;
            return user.EventPoints.TryGetValue((int)ev["id"], out points) ? points : 0;
        }

        // The user's place among the event's rivals: one more than those with more points.
        private static int Rank(User user, JToken ev)
        {
            return 1 + ev["rivals"].Count(p => (int)p > Points(user, ev));
        }

        // The point event whose quest group holds the mission, or null.
        private static JToken PointEventOf(State state, int missionId)
        {
            JToken group = state.Quests["event_point"].FirstOrDefault(g => g["missions"].Any(m => (int)m["id"] == missionId));
            return group == null ? null : state.Events["point"].FirstOrDefault(e => (int)e["id"] == (int)group["id"]);
        }

        // A won quest of the point event: its points are added, and the reach rewards they pass are sent to the present
        // box. Answers the points earned.
        private static int EventWin(State state, User user, int missionId)
        {
            JToken ev = PointEventOf(state, missionId);
            if (ev == null)
            {
                return 0;
            }
            int before = Points(user, ev), earned = (int?)ev["mission_points"][missionId.ToString()] ?? 0;
            user.EventPoints[(int)ev["id"]] = before + earned;
            foreach (JToken reward in ev["point_rewards"].Where(r => (int)r["need_point"] > before && (int)r["need_point"] <= before + earned).Select(r => r["reward"]))
            {
                AddPresent(user, (int)reward["item_type_masters_id"], (int)reward["masters_id"], (int)reward["quantity"], EventRewardMessage);
            }
            return earned;
        }
    }
}
