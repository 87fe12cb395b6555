// The game server stand-in's switches, flipped from outside while the game runs (the start's runs use it; tests set
// State directly): POST /standin/state with any of maintenance, ban, takeover_away (1 on, 0 off) and
// client_version sets them on State; the answer shows all four.
using System.Collections.Generic;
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
            JObject answer = new JObject();
            answer["maintenance"] = state.Maintenance ? 1 : 0;
            answer["ban"] = state.Ban ? 1 : 0;
            answer["takeover_away"] = state.TakeoverAway ? 1 : 0;
            answer["client_version"] = state.ClientVersion;
            return answer;
        }
    }
}
