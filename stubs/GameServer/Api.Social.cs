// The game server stand-in's friends, presents, bonuses and items: the handlers of the routes under
// "Friends, presents, bonuses, items" in Api.cs.
using System;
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
                ["card_masters_id"] = LeaderCard(user)["card_masters_id"],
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

        // ---- presents ----

        // The presents of the limited box (with a closing time, not passed) or of the unlimited one, not yet received.
        private static IEnumerable<JToken> PresentBox(State state, User user, bool limited)
        {
            string now = state.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return user.Presents.Where(p => (int)p["receipt_flag"] == 0 && (p["close_datetime"] != null) == limited
                                            && (!limited || string.CompareOrdinal((string)p["close_datetime"], now) > 0)).ToList();
        }

        // What the player may hold of each kind of present (as PresentListController.__checkLimit counts it), and
        // how much of it the player holds.
        private static bool PresentFits(User user, JToken present)
        {
            int type = (int)present["item_type_masters_id"], held, max;
            switch (type)
            {
                case MoneyType: held = (int)user.Status["money"]; max = 999999999; break;
                case StoneType: held = (int)user.Stone["possession_value_free"]; max = 100000; break;
                case GachaPointType: held = (int)user.Status["gacha_point"]; max = 100000; break;
                case CardType: held = user.Cards.Count; max = (int)user.Status["card_max_number"]; break;
                case 5: held = user.EnhancedArmaments.Count; max = (int)user.Status["enhanced_armament_max_number"]; break;
                case EventPointType: held = 0; max = 99999; break;
                default: held = Possession(user, type, (int)present["masters_id"]); max = type >= 7 && type <= 9 ? 9999 : 99999; break;
            }
            return held + (int)present["quantity"] <= max;
        }

        // Adds count of an item to the player's items, a new row for an item not held before.
        private static void GiveItem(User user, int type, int mastersId, int count)
        {
            JToken item = UserItem(user, type, mastersId);
            if (item == null)
            {
                user.Items.Add(item = new JObject { ["id"] = user.Items.Select(i => (int?)i["id"] ?? 0).DefaultIfEmpty(0).Max() + 1,
                                                    ["item_type_masters_id"] = type, ["masters_id"] = mastersId, ["possession_number"] = 0 });
            }
            item["possession_number"] = (int)item["possession_number"] + count;
        }

        // A present's content goes to the player: money, free stones, gacha points, cards, armaments or items.
        private static void Give(State state, User user, JToken present)
        {
            int type = (int)present["item_type_masters_id"], mastersId = (int)present["masters_id"], quantity = (int)present["quantity"];
            switch (type)
            {
                case MoneyType: user.Status["money"] = (int)user.Status["money"] + quantity; break;
                case StoneType: user.Stone["possession_value_free"] = (int)user.Stone["possession_value_free"] + quantity; break;
                case GachaPointType: user.Status["gacha_point"] = (int)user.Status["gacha_point"] + quantity; break;
                case CardType:
                    for (int i = 0; i < quantity; i++)
                    {
                        GiveCard(state, user, mastersId);
                    }
                    break;
                case 5:
                    for (int i = 0; i < quantity; i++)
                    {
                        user.EnhancedArmaments.Add(new JObject { ["user_equip_id"] = user.EnhancedArmaments.Select(x => (int)x["user_equip_id"]).DefaultIfEmpty(0).Max() + 1,
                            ["equip_masters_id"] = mastersId, ["level"] = 1, ["exp"] = 0, ["overlap_count"] = 0 });
                    }
                    break;
                default: GiveItem(user, type, mastersId, quantity); break;
            }
            present["receipt_flag"] = 1;
        }

        // PRESENT_RECEIVE: the present user_present_id of the limited (limited_flag 1) or the unlimited box, refused
        // past what the player may hold; with id 0, each present of that box that still fits, in turn.
        private static JObject PresentReceive(Call c)
        {
            List<JToken> box = PresentBox(c.State, c.User, c.GetInt("limited_flag") == 1).ToList();
            int id = c.GetInt("user_present_id");
            if (id != 0)
            {
                JToken present = box.FirstOrDefault(p => (int)p["id"] == id);
                if (present == null)
                {
                    throw new ApiError(-3, "no such present: " + id);
                }
                if (!PresentFits(c.User, present))
                {
                    throw new ApiError(-1, "the present goes past what the player may hold");
                }
                box = new List<JToken> { present };
            }
            foreach (JToken present in box.Where(p => PresentFits(c.User, p)))
            {
                Give(c.State, c.User, present);
            }
            return new JObject();
        }

        // ---- stones: stamina, battle stamina, box extensions ----

        // The stones a card or armament box extension costs and the slots it adds (CardExtensionButton and
        // AddArmorExtensionButton charge and announce these).
        private const int ExtensionStones = 60, ExtensionSlots = 5;

        private static JObject StatusAndStones(Call c)
        {
            return new JObject { ["user_status"] = UserStatus(c.State, c.User), ["user_stone"] = c.User.Stone.DeepClone() };
        }

        // SHOP_BUY_AE_RECOVER, SHOP_BUY_BE_RECOVER: the constant master's stones buy the gauge's maximum on top of what it
        // holds; refused while it is full and when the stones are short.
        private static JObject RecoverWithStones(Call c, string gauge, string max, string cost)
        {
            c.User.Recover(c.State.UnixNow);
            if ((int)c.User.Status[gauge] >= (int)c.User.Status[max])
            {
                throw new ApiError(-1, gauge + " is full");
            }
            Pay(c.User, StoneType, 0, (int)c.State.Masters["MST_CONSTANT"]["constant_master"][cost]);
            c.User.Status[gauge] = (int)c.User.Status[gauge] + (int)c.User.Status[max];
            return StatusAndStones(c);
        }

        // SHOP_BUY_CARD_EXTEND, SHOP_BUY_EA_EXTEND: five more slots, up to the constant master's largest box; refused at
        // the largest and when the stones are short.
        private static JObject ExtendWithStones(Call c, string slots, string largest)
        {
            int most = (int)c.State.Masters["MST_CONSTANT"]["constant_master"][largest];
            if ((int)c.User.Status[slots] >= most)
            {
                throw new ApiError(-1, "the box is at its largest");
            }
            Pay(c.User, StoneType, 0, ExtensionStones);
            c.User.Status[slots] = Math.Min(most, (int)c.User.Status[slots] + ExtensionSlots);
            return StatusAndStones(c);
        }

        // ---- items ----

        // One of the player's items (masters_id, item_type_masters_id), refused when fewer than count are held.
        private static JToken HeldItem(Call c, int count)
        {
            JToken item = UserItem(c.User, c.GetInt("item_type_masters_id"), c.GetInt("masters_id"));
            if (count < 1 || item == null || (int)item["possession_number"] < count)
            {
                throw new ApiError(-3, "not enough of the item");
            }
            return item;
        }

        // ITEM_USE: a normal item (type 6) restores stamina by its effect_value percent of the maximum (effect 1) or
        // battle stamina by effect_value (effect 2), the gauge recovered to now first; refused while that gauge is full.
        private static JObject ItemUse(Call c)
        {
            JToken item = HeldItem(c, 1);
            JObject master = (int)item["item_type_masters_id"] == 6 ? Row(c.State, "MST_ITEM_LIST", "normal_item_masters", (int)item["masters_id"]) : null;
            int effect = master != null ? (int)master["normal_item_effect_type_masters_id"] : 0;
            if (effect != 1 && effect != 2)
            {
                throw new ApiError(-1, "the item is not used this way");
            }
            string gauge = effect == 1 ? "now_stamina" : "now_battle_stamina", max = effect == 1 ? "max_stamina" : "max_battle_stamina";
            c.User.Recover(c.State.UnixNow);
            if ((int)c.User.Status[gauge] >= (int)c.User.Status[max])
            {
                throw new ApiError(-1, gauge + " is full");
            }
            int value = (int)master["effect_value"];
            c.User.Status[gauge] = (int)c.User.Status[gauge] + (effect == 1 ? (int)c.User.Status[max] * value / 100 : value);
            item["possession_number"] = (int)item["possession_number"] - 1;
            return Data("user_status", UserStatus(c.State, c.User));
        }

        // ITEM_SELL: sell_value of an item for its master's disposal_price each, the money kept within 999,999,999.
        private static JObject ItemSell(Call c)
        {
            int count = c.GetInt("sell_value");
            JToken item = HeldItem(c, count);
            string table;
            JObject master = ItemMasterLists.TryGetValue((int)item["item_type_masters_id"], out table) ? Row(c.State, "MST_ITEM_LIST", table, (int)item["masters_id"]) : null;
            if (master == null || master["disposal_price"] == null)
            {
                throw new ApiError(-1, "the item is not sold");
            }
            item["possession_number"] = (int)item["possession_number"] - count;
            c.User.Status["money"] = (int)Math.Min(999999999L, (long)(int)c.User.Status["money"] + (long)(int)master["disposal_price"] * count);
            return Data("user_status", UserStatus(c.State, c.User));
        }
    }
}
