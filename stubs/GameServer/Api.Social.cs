// The game server stand-in's friends, presents, bonuses and items: the handlers of the routes under
// "Friends, presents, bonuses, items" in Api.cs.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // ---- friends ----

        // A player as the friend lists and the search show one (AW_TableDefines.USER_FRIEND_LIST_DEFINE).
        private static JObject FriendInfo(State state, User user)
        {
            int needExp;
            return new JObject
            {
                ["user_masters_id"] = user.Id,
                ["name"] = user.Name,
                ["user_level"] = Level(state, (int)user.Status["exp"], out needExp),
                ["card_masters_id"] = user.Cards.First(c => (int)c["user_cards_id"] == Leader(user))["card_masters_id"],
                ["last_login_datetime"] = user.LastLogin.ToString("yyyy-MM-dd HH:mm:ss"),
                ["introduction_comment"] = user.Status["introduction_comment"],
            };
        }

        private static JObject FriendList(Call c, IEnumerable<int> ids)
        {
            return Data("user_info_list", new JArray(ids.OrderBy(id => id).Select(id => FriendInfo(c.State, c.State.Users[id]))));
        }

        // The players who asked this one to be friends.
        private static IEnumerable<int> FriendRequestsTo(State state, User user)
        {
            return state.Users.Values.Where(u => u.FriendRequests.Contains(user.Id)).Select(u => u.Id);
        }

        private static User Target(Call c)
        {
            User target;
            if (!c.State.Users.TryGetValue(c.GetInt("target_user_masters_id"), out target) || target == c.User)
            {
                throw new ApiError(-3, "no such user: " + c.Get("target_user_masters_id"));
            }
            return target;
        }

        private static bool FriendsFull(User user, int more = 0)
        {
            return user.Friends.Count + more >= (int)user.Status["friend_max_number"];
        }

        private static JObject FriendSearch(Call c)
        {
            User target;
            bool found = c.State.Users.TryGetValue(c.GetInt("target_user_masters_id"), out target) && target != c.User;
            return Data("user_info", found ? new JArray(FriendInfo(c.State, target)) : new JArray());
        }

        // A request: refused to a friend (2001), to one who already asked this player (2002), twice (2003), to a
        // player whose friends are full (2004), and when this player's friends and requests reach its limit (2005).
        private static JObject FriendRequest(Call c)
        {
            User target = Target(c);
            if (c.User.Friends.Contains(target.Id))
            {
                throw new ApiError(2001, "already friends");
            }
            if (target.FriendRequests.Contains(c.User.Id))
            {
                throw new ApiError(2002, "the target has already sent a request");
            }
            if (c.User.FriendRequests.Contains(target.Id))
            {
                throw new ApiError(2003, "already requested");
            }
            if (FriendsFull(target))
            {
                throw new ApiError(2004, "the target's friends are full");
            }
            if (FriendsFull(c.User, c.User.FriendRequests.Count))
            {
                throw new ApiError(2005, "friends and requests are full");
            }
            c.User.FriendRequests.Add(target.Id);
            return new JObject();
        }

        private static JObject FriendRequestCancel(Call c)
        {
            if (!c.User.FriendRequests.Remove(Target(c).Id))
            {
                throw new ApiError(-3, "no such request");
            }
            return new JObject();
        }

        // An approval: refused when either side's friends are full.
        private static JObject FriendApproval(Call c)
        {
            User target = Target(c);
            if (!target.FriendRequests.Contains(c.User.Id))
            {
                throw new ApiError(-3, "no such request");
            }
            if (FriendsFull(c.User))
            {
                throw new ApiError(-1, "friends are full");
            }
            if (FriendsFull(target))
            {
                throw new ApiError(2004, "the target's friends are full");
            }
            State.MakeFriends(c.User, target);
            return new JObject();
        }

        private static JObject FriendReject(Call c)
        {
            if (!Target(c).FriendRequests.Remove(c.User.Id))
            {
                throw new ApiError(-3, "no such request");
            }
            return new JObject();
        }

        private static JObject FriendRelease(Call c)
        {
            User target = Target(c);
            if (!c.User.Friends.Remove(target.Id))
            {
                throw new ApiError(-3, "not friends");
            }
            target.Friends.Remove(c.User.Id);
            return new JObject();
        }
    }
}
