// The game server stand-in's card screens: the user's cards and items as the client's lists read them, and the
// plain effect of each card action on the user's state.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        // The item master list of each item type (GameDefine.itemType) in MST_ITEM_LIST.
        private static readonly Dictionary<int, string> ItemMasterLists = new Dictionary<int, string>
        {
            { 6, "normal_item_masters" }, { 7, "combine_item_masters" }, { 8, "evolution_item_masters" },
            { 9, "enhanced_armament_material_item_masters" }, { 10, "exchange_item_masters" },
            { 13, "single_gacha_ticket_masters" }, { 14, "continuity_gacha_ticket_masters" },
        };

        // One of the user's cards as UserCardList reads it: the stored row with its master's names and its obtain time.
        private static JObject CardInfo(State state, User user, JToken owned)
        {
            JObject card = (JObject)owned.DeepClone();
            JObject master = Row(state, "MST_CARD", "card_masters", (int)card["card_masters_id"]);
            card["id"] = card["user_cards_id"];
            card["user_masters_id"] = user.Id;
            card["name_01"] = master["name_01"];
            card["name_02"] = master["name_02"];
            card["get_datetime"] = card["get_datetime"] ?? user.RegisterDatetime;
            return card;
        }

        private static JObject CardList(Call c)
        {
            return Data("card_info_list", new JArray(c.User.Cards.Select(card => CardInfo(c.State, c.User, card))));
        }

        // The user's items with their masters' names, descriptions and prices; spent items (none left) are not listed.
        private static JObject ItemList(Call c)
        {
            JArray list = new JArray();
            foreach (JToken owned in c.User.Items.Where(i => (int)i["possession_number"] > 0))
            {
                JObject item = (JObject)owned.DeepClone();
                string table;
                JObject master = ItemMasterLists.TryGetValue((int)item["item_type_masters_id"], out table) ? Row(c.State, "MST_ITEM_LIST", table, (int)item["masters_id"]) : null;
                item["user_masters_id"] = c.User.Id;
                item["item_name"] = master != null ? master["name"] : string.Empty;
                item["description_text"] = master != null ? master["description_text"] : string.Empty;
                item["disposal_price"] = master != null && master["disposal_price"] != null ? master["disposal_price"] : 0;
                list.Add(item);
            }
            return Data("user_item_info_list", list);
        }
    }
}
