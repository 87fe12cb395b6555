// The game server stand-in's gacha handlers: the gacha list, a gacha's drop rates and the draw, from the gachas of
// data/gacha.json (normal, step-up and box), with the draw's plain effect: cards picked from the gacha's own groups
// and weights go to the user (past the card box's size, to the present box), and what the payment order says is
// spent (a free draw of the day, else a ticket, else the currency with the gacha point campaign).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // Item types (the client's GameDefine.itemType): the currencies, cards and the gacha tickets.
        private const int MoneyType = 1, StoneType = 2, GachaPointType = 3, CardType = 4, EventPointType = 12, SingleTicketType = 13, ContinueTicketType = 14;
        private const int NormalGacha = 1, StepUpGacha = 2, BoxGacha = 3;
        // The present messages (data/presents.json) of a card drawn past the card box's size and of an exchanged item.
        private const int GachaPresentMessage = 4, ExchangePresentMessage = 5;
        private static readonly Random Lottery = new Random();

        private static JToken Gacha(State state, int id)
        {
            JToken gacha = state.Gacha["gachas"].FirstOrDefault(g => (int)g["id"] == id);
            if (gacha == null)
            {
                throw new ApiError(-3, "no such gacha: " + id);
            }
            return gacha;
        }

        // The user's counts of a gacha as user_gacha_restriction_managers holds them; the day's counts start again each day.
        private static JObject Plays(User user, JToken gacha)
        {
            int id = (int)gacha["id"];
            string today = DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd");
            JObject plays;
            if (!user.GachaPlays.TryGetValue(id, out plays))
            {
                plays = new JObject { ["id"] = id, ["user_masters_id"] = user.Id, ["gacha_masters_id"] = id, ["use_count"] = 0, ["continuity_use_count"] = 0 };
                user.GachaPlays[id] = plays;
            }
            if ((string)plays["day"] != today)
            {
                plays["day"] = today;
                plays["todays_use_count"] = 0;
                plays["todays_continuity_use_count"] = 0;
            }
            return plays;
        }

        // The user's items as the client's UserItemData reads them.
        private static JArray UserItems(User user)
        {
            return new JArray(user.Items.Select((item, i) => new JObject { ["id"] = item["id"] ?? i + 1, ["user_masters_id"] = user.Id,
                ["item_type_masters_id"] = item["item_type_masters_id"], ["masters_id"] = item["masters_id"], ["possession_number"] = item["possession_number"] }));
        }

        // The user's cards as the client's UserCardData reads them.
        private static JArray UserCards(User user)
        {
            return new JArray(user.Cards.Select(card => new JObject { ["id"] = card["user_cards_id"], ["user_masters_id"] = user.Id,
                ["card_masters_id"] = card["card_masters_id"], ["friendship_point"] = card["friendship_point"], ["exp"] = card["exp"],
                ["overlap_count"] = card["overlap_count"], ["card_skill_exp"] = card["skill_exp"], ["lock_flag"] = card["protection_flag"],
                ["del_flag"] = 0, ["created"] = card["get_datetime"] ?? user.RegisterDatetime }));
        }

        // What the user holds of a currency or an item type.
        private static JToken UserItem(User user, int type, int mastersId)
        {
            return user.Items.FirstOrDefault(i => (int)i["item_type_masters_id"] == type && (int)i["masters_id"] == mastersId);
        }

        private static int Possession(User user, int type, int mastersId)
        {
            switch (type)
            {
                case MoneyType:
                    return (int)user.Status["money"];
                case StoneType:
                    return (int)user.Stone["possession_value"] + (int)user.Stone["possession_value_free"];
                case GachaPointType:
                    return (int)user.Status["gacha_point"];
                case EventPointType:
                    return 0;
                default:
                    JToken item = UserItem(user, type, mastersId);
                    return item == null ? 0 : (int)item["possession_number"];
            }
        }

        // Spends a currency or items, refused when the user holds less; stones are taken from the free ones first.
        private static void Pay(User user, int type, int mastersId, int value)
        {
            if (Possession(user, type, mastersId) < value)
            {
                throw new ApiError(-3, "not enough of item type " + type);
            }
            switch (type)
            {
                case MoneyType:
                    user.Status["money"] = (int)user.Status["money"] - value;
                    break;
                case StoneType:
                    int free = Math.Min(value, (int)user.Stone["possession_value_free"]);
                    user.Stone["possession_value_free"] = (int)user.Stone["possession_value_free"] - free;
                    user.Stone["possession_value"] = (int)user.Stone["possession_value"] - (value - free);
                    break;
                case GachaPointType:
                    user.Status["gacha_point"] = (int)user.Status["gacha_point"] - value;
                    break;
                default:
                    JToken item = UserItem(user, type, mastersId);
                    item["possession_number"] = (int)item["possession_number"] - value;
                    break;
            }
        }

        // The gacha point campaign open now for the user's level (the login data's gacha_campaign_masters), as the client
        // reduces a gacha point price: value x percentage / 100, rounded, at least 1.
        public static int GachaPointPrice(State state, User user, int value)
        {
            string now = state.Now.ToString("yyyy-MM-dd HH:mm:ss");
            int level = (int)UserStatus(state, user)["level"];
            foreach (JToken c in state.Login["gacha_campaign_masters"].Where(c => string.CompareOrdinal((string)c["open_datetime"], now) <= 0 && string.CompareOrdinal(now, (string)c["close_datetime"]) < 0))
            {
                int rule = (int)c["subject_type"], limit = (int)c["subject_value"];
                if (rule == 0 || (rule == 1 && level >= limit) || (rule == 2 && level <= limit))
                {
                    value = Math.Max(1, (int)(value * (int)c["percentage_spend_gacha_point"] / 100f + 0.5f));
                }
            }
            return value;
        }

        // The cards of a continuous draw of a normal gacha paid in money, gacha points or event points: what the user
        // can pay for, from 2 to 10 (the client's GachaMasterData.UpdateSpendValueCount).
        public static int ContinuityCount(int possession, int spendValue)
        {
            return Math.Max(2, Math.Min(10, possession / spendValue));
        }

        // The step of a step-up gacha that the user's next draw takes (the client's StepUpGachaMasterData.getGachaGroupData):
        // after the last step, type 1 ends, type 2 stays on the last step and type 3 starts again from the first.
        public static JToken Step(JToken steps, int afterFinalStepType, int useCount)
        {
            int max = steps.Max(s => (int)s["gacha_count"]);
            int next = useCount + 1;
            if (next > max)
            {
                next = afterFinalStepType == 2 ? max : afterFinalStepType == 3 ? (next % max == 0 ? max : next % max) : 0;
            }
            return steps.FirstOrDefault(s => (int)s["gacha_count"] == next);
        }

        private static JToken Steps(State state, JToken gacha)
        {
            return new JArray(state.Gacha["step_up_gacha_group_masters"].Where(s => (int)s["group_id"] == (int)gacha["master"]["step_up_gacha_group_masters_group_id"]));
        }

        // A box gacha's prizes left for the user: each card's count less what the user has drawn; an empty box is full again.
        private static JArray Groups(User user, JToken gacha)
        {
            JArray groups = (JArray)gacha["groups"].DeepClone();
            if ((int)gacha["gacha_type_masters_id"] != BoxGacha)
            {
                return groups;
            }
            JObject drawn = (JObject)(Plays(user, gacha)["box"] ?? (Plays(user, gacha)["box"] = new JObject()));
            foreach (JToken card in groups.SelectMany(g => g["cards"]))
            {
                card["priority"] = (int)card["priority"] - ((int?)drawn[(string)card["card_masters_id"]] ?? 0);
            }
            if (groups.SelectMany(g => g["cards"]).All(card => (int)card["priority"] <= 0))
            {
                drawn.RemoveAll();
                return (JArray)gacha["groups"].DeepClone();
            }
            return groups;
        }

        // One card by the groups' weights, then the cards' weights within the group.
        public static int PickCard(JArray groups, Random random)
        {
            List<JToken> live = groups.Where(g => (int)g["priority"] > 0 && g["cards"].Any(c => (int)c["priority"] > 0)).ToList();
            int roll = random.Next(live.Sum(g => (int)g["priority"]));
            JToken group = live.First(g => (roll -= (int)g["priority"]) < 0);
            List<JToken> cards = group["cards"].Where(c => (int)c["priority"] > 0).ToList();
            roll = random.Next(cards.Sum(c => (int)c["priority"]));
            return (int)cards.First(c => (roll -= (int)c["priority"]) < 0)["card_masters_id"];
        }

        // GASHA_LIST: the open gachas with the user's counts and first-draw flags, the recommended cards and the user's
        // currencies, items and cards.
        private static JObject GachaList(Call c)
        {
            string now = DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss");
            JArray list = new JArray();
            foreach (JToken gacha in c.State.Gacha["gachas"].Where(g => string.CompareOrdinal((string)g["open_datetime"], now) <= 0 && string.CompareOrdinal(now, (string)g["close_datetime"]) < 0))
            {
                JObject plays = Plays(c.User, gacha);
                JObject info = new JObject();
                foreach (string key in new[] { "id", "gacha_type_masters_id", "masters_id", "display_number", "gacha_recommended_card_masters_group_id", "open_datetime", "close_datetime" })
                {
                    info[key] = gacha[key];
                }
                info["first_flag"] = (int)plays["use_count"] == 0 ? 1 : 0;
                info["continuity_first_flag"] = (int)plays["continuity_use_count"] == 0 ? 1 : 0;
                info["xxx_gacha_master"] = gacha["master"];
                if ((int)gacha["gacha_type_masters_id"] == StepUpGacha)
                {
                    info["step_up_gacha_group_masters"] = Steps(c.State, gacha);
                }
                list.Add(info);
            }
            JObject data = UserHoldings(c);
            data["user_gacha_restriction_managers"] = new JArray(c.User.GachaPlays.Values.Select(p => p.DeepClone()));
            data["gacha_info_list"] = list;
            data["gacha_recommended_card_masters"] = c.State.Gacha["gacha_recommended_card_masters"].DeepClone();
            return data;
        }

        // The user's status, stones, event points, items and cards, which the gacha and exchange answers carry.
        private static JObject UserHoldings(Call c)
        {
            return new JObject { ["user_status"] = UserStatus(c.State, c.User), ["user_stone"] = c.User.Stone.DeepClone(),
                ["user_event_point_managers"] = new JArray(), ["user_items"] = UserItems(c.User), ["user_cards"] = UserCards(c.User) };
        }

        // GASHA_GET_CARS_LIST: each group's weight and its cards' weights (a box gacha's: the prizes left for the user).
        private static JObject GachaDetail(Call c)
        {
            JArray groups = new JArray();
            foreach (JToken group in Groups(c.User, Gacha(c.State, c.GetInt("gacha_masters_id"))))
            {
                JArray cards = new JArray();
                foreach (JToken card in group["cards"])
                {
                    JObject master = Row(c.State, "MST_CARD", "card_masters", (int)card["card_masters_id"]);
                    cards.Add(new JObject { ["card_masters_id"] = card["card_masters_id"], ["name_01"] = master["name_01"], ["name_02"] = master["name_02"],
                        ["rarity_type_masters_id"] = master["rarity_type_masters_id"], ["level"] = card["level"], ["priority"] = card["priority"] });
                }
                groups.Add(new JObject { ["gacha_card_priority_masters_group_id"] = group["gacha_card_priority_masters_group_id"],
                    ["priority"] = group["priority"], ["card_priority_info_list"] = cards });
            }
            return Data("group_priority_info_list", groups);
        }

        // GASHA_EXE: one draw (is_single_flag 1) or a continuous draw (0; a step-up gacha draws its step's count), paid by
        // the payment order, the cards picked and given.
        private static JObject GachaDraw(Call c)
        {
            User user = c.User;
            JToken gacha = Gacha(c.State, c.GetInt("gacha_masters_id"));
            JToken master = gacha["master"];
            JObject plays = Plays(user, gacha);
            int type = (int)gacha["gacha_type_masters_id"], paidWith = c.GetInt("item_type_masters_id");
            bool single = c.Get("is_single_flag") == "1" || type == StepUpGacha;
            if (string.CompareOrdinal(DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss"), (string)gacha["close_datetime"]) >= 0)
            {
                throw new ApiError(-3, "the gacha is closed");
            }
            if (user.Cards.Count >= (int)user.Status["card_max_number"])
            {
                throw new ApiError(-3, "the card box is full");
            }
            int count, price, currency = (int)master["resource_spend__item_type_masters_id"];
            if (type == StepUpGacha)
            {
                JToken step = Step(Steps(c.State, gacha), (int)master["after_final_step_type"], (int)plays["use_count"]);
                if (step == null)
                {
                    throw new ApiError(-3, "the step-up gacha has ended");
                }
                count = (int)step["continuity_lottery_count"];
                price = (int)step["spend_value"];
            }
            else
            {
                string prefix = single ? "" : "continuity_";
                int limit = (int)master[prefix + "limit_count"];
                if (limit < 0 || (limit > 0 && (int)plays[prefix + "use_count"] >= limit))
                {
                    throw new ApiError(-3, "no more draws of this gacha");
                }
                count = single ? 1 : (int)master["continuity_lottery_count"];
                price = (int)master[prefix + "spend_value"];
                if (!single && type == NormalGacha && (currency == MoneyType || currency == GachaPointType || currency == EventPointType))
                {
                    count = ContinuityCount(Possession(user, currency, 0), (int)master["spend_value"]);
                    price = count * (int)master["spend_value"];
                }
                int first = (int)master["first_time_" + prefix + "spend_value"];
                if (first > 0 && (int)plays[prefix + "use_count"] == 0)
                {
                    price = first;
                }
                if ((int)plays["todays_" + prefix + "use_count"] < (int)master[prefix + "free_count"])
                {
                    price = 0;
                }
                else if (paidWith == (single ? SingleTicketType : ContinueTicketType) && (int)master[prefix + "item_spend__item_type_masters_id"] == paidWith)
                {
                    currency = paidWith;
                    price = (int)master[prefix + "item_spend_value"];
                }
            }
            if (currency == GachaPointType && price > 0)
            {
                price = GachaPointPrice(c.State, user, price);
            }
            int ticket = currency == SingleTicketType ? (int)master["item_spend__item_masters_id"] : currency == ContinueTicketType ? (int)master["continuity_item_spend__item_masters_id"] : 0;
            Pay(user, currency, ticket, price);

            JArray groups = Groups(user, gacha);
            JArray got = new JArray();
            for (int i = 0; i < count; i++)
            {
                int cardId = PickCard(groups, Lottery);
                if (type == BoxGacha)
                {
                    JObject box = (JObject)plays["box"];
                    box[cardId.ToString()] = ((int?)box[cardId.ToString()] ?? 0) + 1;
                    groups = Groups(user, gacha);
                }
                got.Add(GiveCard(c.State, user, cardId));
            }
            string played = single ? "use_count" : "continuity_use_count";
            plays[played] = (int)plays[played] + 1;
            plays["todays_" + played] = (int)plays["todays_" + played] + 1;
            Console.WriteLine("[server] user " + user.Id + " drew " + count + " from gacha " + gacha["id"]);
            JObject data = UserHoldings(c);
            data["get_card_info_list"] = got;
            return data;
        }

        // A drawn card goes to the user's cards, or to the present box when the card box is full (user_cards_id 0);
        // new_flag: the user had no card of that master before.
        private static JObject GiveCard(State state, User user, int cardId)
        {
            JObject master = Row(state, "MST_CARD", "card_masters", cardId);
            bool isNew = !user.Cards.Any(x => (int)x["card_masters_id"] == cardId) && !user.Presents.Any(p => (int)p["item_type_masters_id"] == CardType && (int)p["masters_id"] == cardId);
            int id = 0;
            if (user.Cards.Count < (int)user.Status["card_max_number"])
            {
                id = user.Cards.Select(x => (int)x["user_cards_id"]).DefaultIfEmpty(0).Max() + 1;
                user.Cards.Add(new JObject { ["user_cards_id"] = id, ["card_masters_id"] = cardId, ["level"] = 1, ["exp"] = 0, ["skill_level"] = 1, ["skill_exp"] = 0,
                    ["friendship_point"] = 0, ["overlap_count"] = 0, ["protection_flag"] = 0, ["get_datetime"] = DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss") });
            }
            else
            {
                AddPresent(user, CardType, cardId, 1, GachaPresentMessage);
            }
            return new JObject { ["card_masters_id"] = cardId, ["card_name"] = (string)master["name_01"] + " " + (string)master["name_02"],
                ["new_flag"] = isNew ? 1 : 0, ["user_cards_id"] = id };
        }

        // A present in the user's present box, with no time limit.
        private static void AddPresent(User user, int type, int mastersId, int quantity, int messageId)
        {
            user.Presents.Add(new JObject { ["id"] = user.Presents.Select(p => (int)p["id"]).DefaultIfEmpty(0).Max() + 1, ["user_masters_id"] = user.Id, ["present_message_masters_id"] = messageId,
                ["item_type_masters_id"] = type, ["masters_id"] = mastersId, ["quantity"] = quantity, ["card_level"] = 1, ["card_skill_level"] = 1,
                ["send_datetime"] = DateTime.UtcNow.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss"), ["receipt_flag"] = 0 });
        }
    }
}
