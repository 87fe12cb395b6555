// The game server stand-in's switches, flipped from outside while the game runs (the start's runs use it; tests set
// State directly): POST /standin/state with any of maintenance, ban, takeover_away (1 on, 0 off), client_version and
// day (the days the stand-in's clock is moved on) sets them on State; the answer shows them. A few more set the users' data for a run.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Switches
    {
        public const string Path = "standin/state";

        public static JObject Apply(State state, Dictionary<string, string> form)
        {
            string value;
            if (form.TryGetValue("maintenance", out value))
            {
                state.Maintenance = value == "1";
            }
            if (form.TryGetValue("ban", out value))
            {
                state.Ban = value == "1";
            }
            if (form.TryGetValue("takeover_away", out value))
            {
                state.TakeoverAway = value == "1";
            }
            if (form.TryGetValue("client_version", out value))
            {
                state.ClientVersion = value;
            }
            if (form.TryGetValue("day", out value))
            {
                state.Day = int.Parse(value);
            }
            // interrupted_mission: a battle of that mission cut off at its first wave for every user (0 clears it).
            if (form.TryGetValue("interrupted_mission", out value))
            {
                foreach (User user in state.Users.Values)
                {
                    if (value == "0")
                    {
                        user.InterruptedMission = null;
                    }
                    else
                    {
                        state.SetInterruptedMission(user.Id, int.Parse(value));
                    }
                }
            }
            // stamina / battle_stamina: every user's stamina or battle stamina set to that value now, recovering from here.
            foreach (string key in new[] { "stamina", "battle_stamina" }.Where(k => form.ContainsKey(k)))
            {
                long now = state.UnixNow;
                foreach (User user in state.Users.Values)
                {
                    user.Recover(now);
                    user.Status["now_" + key] = int.Parse(form[key]);
                }
            }
            // purchase_amount: what every user has paid for stones this month (the shop's age limits read it).
            if (form.TryGetValue("purchase_amount", out value))
            {
                foreach (User user in state.Users.Values)
                {
                    user.Purchased[state.Now.ToString("yyyy-MM")] = int.Parse(value);
                }
            }
            JObject answer = new JObject();
            answer["maintenance"] = state.Maintenance ? 1 : 0;
            answer["ban"] = state.Ban ? 1 : 0;
            answer["takeover_away"] = state.TakeoverAway ? 1 : 0;
            answer["client_version"] = state.ClientVersion;
            answer["day"] = state.Day;
            return answer;
        }
    }
}
