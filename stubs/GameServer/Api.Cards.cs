// The game server stand-in's card screens: the user's cards and items as the client's lists read them, and the
// plain effect of each card action on the user's state (decks, lock, awakening, fusion with cards or items, limit
// break, sale).
using System;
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

        // The item types of the fusion items and of the exchange items (GameDefine.itemType).
        private const int CombineItemType = 7, ExchangeItemType = 10;

        private static JToken CardMasterRow(State state, JToken card)
        {
            return state.Masters["MST_CARD"]["card_masters"].First(m => (int)m["id"] == (int)card["card_masters_id"]);
        }

        // A user's card by its id; refused when the user has none such, or when a material is locked or in a deck.
        private static JToken OwnedCard(Call c, int id, bool material)
        {
            JToken card = c.User.Cards.FirstOrDefault(x => (int)x["user_cards_id"] == id);
            if (card == null)
            {
                throw new ApiError(-3, "no such card: " + id);
            }
            if (material && ((int)card["protection_flag"] != 0 || Deck(c)["user_deck_cards"].Any(d => (int)d["user_cards_id"] == id)))
            {
                throw new ApiError(-1, "the card is locked or in a deck: " + id);
            }
            return card;
        }

        // The base card of a fusion takes the exp and skill exp; its level stays within its master's maximum less five
        // for each limit break it lacks (the client's CardModel.MaxCardLevel); the money is spent.
        private static JObject FusedCard(Call c, JToken card, double exp, double skillExp, double money)
        {
            Spend(c, (int)Math.Floor(money));
            JToken master = CardMasterRow(c.State, card);
            int needExp;
            card["exp"] = (int)card["exp"] + (int)Math.Floor(exp);
            card["level"] = Math.Min(Level(c.State, "card_level_calculate_masters", (int)card["exp"], out needExp),
                                     (int)master["max_card_level"] - ((int)master["max_overlap_count"] - (int)card["overlap_count"]) * 5);
            card["skill_exp"] = (int)card["skill_exp"] + (int)Math.Floor(skillExp);
            card["skill_level"] = Level(c.State, "card_skill_level_calculate_masters", (int)card["skill_exp"], out needExp);
            return new JObject { ["success_type"] = 0, ["card_info"] = CardInfo(c.State, c.User, card) };
        }

        // CARD_COMBINE: the exp and money of the client's UISceneFusion.GetExp, GetSkillExp and GetSpendMoney (no campaign).
        private static JObject CardCombine(Call c)
        {
            AlbumTakeIn(c.User);
            JToken card = OwnedCard(c, c.GetInt("base_user_card_id"), false);
            List<JToken> materials = Ids(c, "material_user_card_id_csv").Distinct().Select(id => OwnedCard(c, id, true)).ToList();
            if (materials.Count == 0 || materials.Count > 10 || materials.Contains(card))
            {
                throw new ApiError(-1, "wrong materials");
            }
            JToken constant = c.State.Masters["MST_CONSTANT"]["constant_master"];
            double exp = 0, skillExp = 0, money = (int)card["level"] * (double)constant["card_combine_spend_money_base"];
            foreach (JToken m in materials)
            {
                JToken master = CardMasterRow(c.State, m);
                int rarity = (int)master["rarity_type_masters_id"];
                double baseExp = (int)RarityConstant(c.State, rarity)["card_combine_base_exp"];
                double overlap = (int)m["overlap_count"] > 0 ? (double)constant["card_combine_material_overlap_count_correction_value"] : 1;
                double evolution = rarity % 2 == 0 ? (double)constant["card_combine_material_evolution_correction_value"] : 1;
                exp += (baseExp + baseExp * (((int)m["level"] - 1) * (double)constant["card_combine_level_correction_value"]) + baseExp * (int)m["overlap_count"] * overlap) * evolution;
                if ((int)master["card_skill_masters_id"] == (int)CardMasterRow(c.State, card)["card_skill_masters_id"])
                {
                    skillExp += (int)master["combine_grant_card_skill_exp"] >= 1 ? (int)master["combine_grant_card_skill_exp"]
                        : (double)constant["card_combine_card_skill_exp_base_value"] + ((int)m["skill_level"] - 1) * (double)constant["card_combine_card_skill_correction_value"];
                }
                money += (double)constant["card_combine_spend_money_material"] * ((int)m["level"] * (double)constant["card_combine_material_level_correction_value"]);
            }
            JObject answer = FusedCard(c, card, exp, skillExp, money);
            materials.ForEach(m => c.User.Cards.Remove(m));
            return answer;
        }

        // CARD_COMBINE_ITEM: one unit of a fusion item for each id sent (the client's user item ids), each giving its
        // master's exp and skill exp (UISceneFusion.GetItemExp, GetItemSkillExp, GetItemSpendMoney).
        private static JObject CardCombineItem(Call c)
        {
            JToken card = OwnedCard(c, c.GetInt("base_user_card_id"), false);
            List<int> ids = Ids(c, "material_user_item_id_csv");
            var units = ids.GroupBy(id => id).Select(g => new { Item = c.User.Items.FirstOrDefault(i => (int?)i["id"] == g.Key), Count = g.Count() }).ToList();
            if (ids.Count == 0 || ids.Count > 10 || units.Any(u => u.Item == null || (int)u.Item["item_type_masters_id"] != CombineItemType || (int)u.Item["possession_number"] < u.Count))
            {
                throw new ApiError(-1, "wrong materials");
            }
            JToken constant = c.State.Masters["MST_CONSTANT"]["constant_master"];
            double exp = 0, skillExp = 0;
            foreach (var u in units)
            {
                JToken master = c.State.Masters["MST_ITEM_LIST"]["combine_item_masters"].First(m => (int)m["id"] == (int)u.Item["masters_id"]);
                exp += u.Count * (int)master["grant_card_exp"];
                skillExp += u.Count * (int)master["grant_card_skill_exp"];
            }
            JObject answer = FusedCard(c, card, exp, skillExp, (int)card["level"] * (double)constant["card_combine_spend_money_base"] + ids.Count * (double)constant["card_combine_spend_money_material"]);
            units.ForEach(u => u.Item["possession_number"] = (int)u.Item["possession_number"] - u.Count);
            return answer;
        }

        // CARD_OVERLAP: a card of the base's group, or a limit-break card, is spent for one more limit break at the
        // client's price for it (PushLimitsController.GetOverlapPrice_); the maximum level rises with it.
        private static JObject CardOverlap(Call c)
        {
            AlbumTakeIn(c.User);
            JToken card = OwnedCard(c, c.GetInt("base_user_card_id"), false);
            JToken material = OwnedCard(c, c.GetInt("material_user_card_id"), true);
            JToken master = CardMasterRow(c.State, card), materialMaster = CardMasterRow(c.State, material);
            int[] prices = { 1000, 5000, 10000, 20000 };
            int next = (int)card["overlap_count"] + 1;
            if (material == card || next > Math.Min((int)master["max_overlap_count"], prices.Length)
                || ((int)materialMaster["card_group_id"] != (int)master["card_group_id"] && (int)materialMaster["card_group_id"] != LimitOverGroup))
            {
                throw new ApiError(-1, "wrong limit break");
            }
            Spend(c, prices[next - 1]);
            card["overlap_count"] = next;
            c.User.Cards.Remove(material);
            return new JObject { ["card_info"] = card.DeepClone() };
        }

        // The card group of the limit-break cards (CardUtils.CARD_GROUP.LIMIT_OVER).
        private const int LimitOverGroup = 800000000;

        // CARD_SELL: each card out of the decks and unlocked brings its master's disposal value (money stops at
        // 999,999,999) and its rarity's exchange items.
        private static JObject CardSell(Call c)
        {
            AlbumTakeIn(c.User);
            List<JToken> sold = Ids(c, "user_card_id_csv").Distinct().Select(id => OwnedCard(c, id, true)).ToList();
            if (sold.Count == 0 || sold.Count > 10)
            {
                throw new ApiError(-1, "nothing to sell");
            }
            int before = (int)c.User.Status["money"];
            c.User.Status["money"] = Math.Min(999999999, before + sold.Sum(x => (int)CardMasterRow(c.State, x)["disposal_value"]));
            int medals = sold.Sum(x => (int)RarityConstant(c.State, (int)CardMasterRow(c.State, x)["rarity_type_masters_id"])["card_disposal_grant_item_value"]);
            if (medals > 0)
            {
                GiveItem(c.User, ExchangeItemType, 1, medals);
            }
            sold.ForEach(x => c.User.Cards.Remove(x));
            return new JObject { ["before_money"] = before, ["after_money"] = c.User.Status["money"] };
        }

        private static JToken OwnedDeck(Call c)
        {
            JToken deck = c.User.Decks.FirstOrDefault(d => (int)d["deck_no"] == c.GetInt("deck_num"));
            if (deck == null)
            {
                throw new ApiError(-1, "no such deck: " + c.Get("deck_num"));
            }
            return deck;
        }

        // DECK_SET_MAIN: the deck becomes the one the user plays with; it needs its first slot's main card.
        private static JObject DeckSetMain(Call c)
        {
            JToken deck = OwnedDeck(c);
            if (!deck["cards"].Any(x => (int)x["slot_number"] == 1 && (int)x["slot_index"] == 0))
            {
                throw new ApiError(-1, "the deck has no main card");
            }
            c.User.Status["select_deck_no"] = deck["deck_no"];
            return new JObject();
        }

        // DECK_CHANGE_NAME: an empty name is refused.
        private static JObject DeckName(Call c)
        {
            JToken deck = OwnedDeck(c);
            if (c.Get("deck_name").Trim().Length == 0)
            {
                throw new ApiError(-1, "empty deck name");
            }
            deck["name"] = c.Get("deck_name");
            return new JObject();
        }

        // DECK_SET: one slot of a deck takes its main card and sub cards ("main,sub1,..,sub4", 0 for none; no main
        // empties the slot) and its armament (none when not sent), each the user's own and used once in the slot; a card that
        // another slot held leaves it (the recommended deck is saved slot by slot).
        private static JObject DeckSet(Call c)
        {
            JToken deck = OwnedDeck(c);
            int slot = c.GetInt("slot_number");
            List<int> ids = Ids(c, "user_cards_id_csv");
            if (slot < 1 || slot > 3 || ids.Count == 0 || ids.Count > 5)
            {
                throw new ApiError(-1, "wrong slot");
            }
            List<JToken> others = deck["cards"].Where(x => (int)x["slot_number"] != slot && !ids.Contains((int)x["user_cards_id"])).ToList();
            JArray cards = new JArray(others);
            for (int index = 0; index < ids.Count && ids[0] > 0; index++)
            {
                if (ids[index] <= 0)
                {
                    continue;
                }
                OwnedCard(c, ids[index], false);
                if (cards.Any(x => (int)x["user_cards_id"] == ids[index]))
                {
                    throw new ApiError(-1, "the card is twice in the deck: " + ids[index]);
                }
                cards.Add(new JObject { ["slot_number"] = slot, ["slot_index"] = index, ["user_cards_id"] = ids[index] });
            }
            JArray armaments = new JArray(deck["armaments"].Where(a => (int)a["slot_number"] != slot));
            int armament = c.GetInt("user_enhanced_armaments_id");
            if (armament > 0 && ids[0] > 0)
            {
                OwnedArmament(c, armament, true);
                armaments.Add(new JObject { ["slot_number"] = slot, ["user_enhanced_armaments_id"] = armament });
            }
            deck["cards"] = cards;
            deck["armaments"] = armaments;
            return new JObject();
        }

        // CARD_LOCK: a locked card can be neither sold nor spent as a material.
        private static JObject CardLock(Call c)
        {
            OwnedCard(c, c.GetInt("user_cards_id"), false)["protection_flag"] = c.GetInt("lock_flag") != 0 ? 1 : 0;
            return new JObject();
        }

        // CARD_EVOLUTION: the card becomes its awakened master, spending the awakening's items and the money of the
        // base's rarity (the client's CardUpgradeController: the awakened card's rarity less one).
        private static JObject CardEvolution(Call c)
        {
            AlbumTakeIn(c.User);
            JToken card = OwnedCard(c, c.GetInt("user_card_id"), false);
            JToken evolution = c.State.Masters["MST_ITEM_LIST"]["evolution_masters"].FirstOrDefault(
                e => (int)e["id"] == c.GetInt("evolution_id") && (int)e["group_id"] == (int)CardMasterRow(c.State, card)["evolution_masters_group_id"]);
            if (evolution == null)
            {
                throw new ApiError(-1, "the card has no such awakening");
            }
            var needs = c.State.Masters["MST_ITEM_LIST"]["evolution_material_masters"].Where(m => (int)m["group_id"] == (int)evolution["evolution_material_group_masters_id"])
                .Select(m => new { Item = c.User.Items.FirstOrDefault(i => (int)i["item_type_masters_id"] == EvolutionItemType && (int)i["masters_id"] == (int)m["evolution_item_masters_id"]), Count = (int)m["quantity"] })
                .ToList();
            if (needs.Any(n => n.Item == null || (int)n.Item["possession_number"] < n.Count))
            {
                throw new ApiError(-1, "not enough awakening items");
            }
            int rarity = (int)Row(c.State, "MST_CARD", "card_masters", (int)evolution["card_masters_id"])["rarity_type_masters_id"];
            Spend(c, (int)RarityConstant(c.State, rarity - 1)["evolution_spend_money"]);
            needs.ForEach(n => n.Item["possession_number"] = (int)n.Item["possession_number"] - n.Count);
            card["card_masters_id"] = evolution["card_masters_id"];
            return Data("card_info", CardInfo(c.State, c.User, card));
        }

        // The item type of the awakening items (GameDefine.itemType.EvolutionItem).
        private const int EvolutionItemType = 8;
    }
}
