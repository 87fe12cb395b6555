// The game server stand-in's exchange market and stone purchase handlers: the exchanges of data/shop.json open now
// with what the user has taken of each item, and an exchange's plain effect: the exchange's currency spent, the item
// to the present box, the count taken kept against the item's limit. A stone purchase: the store's purchase data (the
// receipt's json) names the product of data/shop.json, whose paid and free stones the user gets and whose price counts
// toward the month's spend.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        private static JArray UserExchanges(User user)
        {
            return new JArray(user.Exchanged.Select(e => new JObject { ["exchange_item_display_masters_id"] = e.Key, ["change_count"] = e.Value }));
        }

        // EXCHANGE_LIST: the open exchanges with their items, the user's holdings and what the user has taken.
        private static JObject ExchangeList(Call c)
        {
            string now = c.State.Now.ToString("yyyy-MM-dd HH:mm:ss");
            JObject data = UserHoldings(c);
            data["exchange_info_list"] = new JArray(c.State.Shop["exchange_info_list"].Where(e => string.CompareOrdinal((string)e["open_datetime"], now) <= 0
                && string.CompareOrdinal(now, (string)e["close_datetime"]) < 0).Select(e => e.DeepClone()));
            data["user_exchange_info_list"] = UserExchanges(c.User);
            return data;
        }

        // EXCHANGE_EXE: exchange_count of one item, refused past the item's limit or when the currency is short.
        private static JObject ExchangeItem(Call c)
        {
            int id = c.GetInt("exchange_item_display_masters_id"), count = c.GetInt("exchange_count");
            JToken exchange = c.State.Shop["exchange_info_list"].FirstOrDefault(e => e["exchange_item_display_masters"].Any(i => (int)i["id"] == id));
            if (exchange == null || count < 1)
            {
                throw new ApiError(-1, "no such exchange item: " + id);
            }
            JToken item = exchange["exchange_item_display_masters"].First(i => (int)i["id"] == id);
            int taken;
            c.User.Exchanged.TryGetValue(id, out taken);
            if (taken + count > (int)item["limit_count"])
            {
                throw new ApiError(-3, "past the exchange's limit");
            }
            Pay(c.User, (int)exchange["item_type_masters_id"], (int)exchange["masters_id"], (int)item["spend_value"] * count);
            AddPresent(c.User, (int)item["item_type_masters_id"], (int)item["masters_id"], (int)item["quantity"] * count, ExchangePresentMessage);
            c.User.Exchanged[id] = taken + count;
            JObject data = UserHoldings(c);
            data["user_exchange_info_list"] = UserExchanges(c.User);
            return data;
        }

        public static int MonthlyPurchase(State state, User user)
        {
            int amount;
            user.Purchased.TryGetValue(state.Now.ToString("yyyy-MM"), out amount);
            return amount;
        }

        // SHOP_BUY_STONE: the product named by the receipt's purchase data, refused when none is named.
        private static JObject Purchase(Call c)
        {
            JObject receipt;
            try
            {
                receipt = JObject.Parse(c.Get("receipt"));
            }
            catch (Newtonsoft.Json.JsonException)
            {
                throw new ApiError(-1, "the receipt cannot be read");
            }
            JToken product = c.State.Shop["stone_sale_list"].FirstOrDefault(p => (string)p["product_id"] == (string)receipt["productId"]);
            if (product == null)
            {
                throw new ApiError(-3, "no such product");
            }
            User user = c.User;
            user.Stone["possession_value"] = (int)user.Stone["possession_value"] + (int)product["set_number"];
            user.Stone["possession_value_free"] = (int)user.Stone["possession_value_free"] + (int)product["set_number_free"];
            user.Purchased[c.State.Now.ToString("yyyy-MM")] = MonthlyPurchase(c.State, user) + (int)product["price"];
            Console.WriteLine("[server] user " + user.Id + " bought " + product["product_id"]);
            return (JObject)user.Stone.DeepClone();
        }
    }
}
