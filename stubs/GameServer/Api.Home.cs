// The game server stand-in's home area: the event schedule, the news list and the profile change.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // The longest name and self-introduction, as the client's input popup (PopupInputView) cuts them.
        public const int NameMax = 10;
        public const int CommentMax = 15;

        // EV_LIST: the events' announcement and holding terms, as data/schedule.json holds them, and the legion events'
        // masters (a legion battle reads its stage group there).
        private static JObject Schedule(Call c)
        {
            JObject data = Data("event_term_masters", c.State.Schedule["event_term_masters"].DeepClone());
            data["event_team_masters"] = c.State.Legion["event_team_masters"].DeepClone();
            return data;
        }

        // NEWS_LIST: the information entries, the same rows as the login data carries.
        private static JObject NewsList(Call c)
        {
            return Data("information_masters", c.State.Login["information_masters"].DeepClone());
        }

        // PROFILE_CHANGE: the new name and self-introduction; an empty or too long name, or a too long
        // self-introduction, is refused (res -1) and nothing changes.
        private static JObject SetProfile(Call c)
        {
            string name = c.Get("name"), comment = c.Get("introduction_comment");
            if (name.Trim().Length == 0 || name.Length > NameMax || comment.Length > CommentMax)
            {
                throw new ApiError(-1, "name or introduction not allowed");
            }
            c.User.Name = name;
            c.User.Status["introduction_comment"] = comment;
            return Data("user_status", UserStatus(c.State, c.User));
        }
    }
}
