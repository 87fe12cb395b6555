// The game server stand-in's armament (enhanced armament) handlers: the list, craft, fusion, limit break and
// sale of a user's armaments, with their plain effect on the user's armaments, items and money; and the card album.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        private static readonly string[] SubEffectOrdinals = { "first", "second", "third", "fourth", "fifth" };

        // One armament as UserEnhancedArmament reads it: its master's name and its five sub effects.
        private static JObject Armament(State state, JToken owned)
        {
            JObject armament = (JObject)owned.DeepClone();
            armament["name"] = ArmamentMaster(state, (int)owned["equip_masters_id"])["name"];
            foreach (string ordinal in SubEffectOrdinals)
            {
                armament[ordinal + "__sub_effect_type_masters_id"] = owned[ordinal + "__sub_effect_type_masters_id"] ?? 0;
                armament[ordinal + "_sub_effect_value"] = owned[ordinal + "_sub_effect_value"] ?? 0;
            }
            return armament;
        }

        private static JToken ArmamentMaster(State state, int id)
        {
            JToken master = state.Masters["MST_ITEM_LIST"]["enhanced_armament_masters"].FirstOrDefault(m => (int)m["id"] == id);
            if (master == null)
            {
                throw new ApiError(-3, "no such armament master: " + id);
            }
            return master;
        }

        private static JToken RarityConstant(State state, int rarity)
        {
            return state.Masters["MST_CONSTANT"]["rarity_constant_masters"].First(r => (int)r["rarity_type_masters_id"] == rarity);
        }

        private static double Constant(State state, string key)
        {
            return (double)state.Masters["MST_CONSTANT"]["constant_master"][key];
        }

        // A user's armament by its id; refused when the user has none such, or when it is in a deck and must not be.
        private static JToken OwnedArmament(Call c, int id, bool mayBeInDeck)
        {
            JToken owned = c.User.EnhancedArmaments.FirstOrDefault(a => (int)a["user_equip_id"] == id);
            if (owned == null)
            {
                throw new ApiError(-3, "no such armament: " + id);
            }
            if (!mayBeInDeck && Deck(c)["user_deck_enhanced_armaments"].Any(d => (int?)d["user_enhanced_armaments_id"] == id))
            {
                throw new ApiError(-1, "the armament is in a deck: " + id);
            }
            return owned;
        }

        private static List<int> Ids(Call c, string key)
        {
            return c.Get(key).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        }

        private static void Spend(Call c, int money)
        {
            if ((int)c.User.Status["money"] < money)
            {
                throw new ApiError(-1, "not enough money");
            }
            c.User.Status["money"] = (int)c.User.Status["money"] - money;
        }

        // EA_CREATE: the recipe's materials and its rarity's price are spent, within the armament box's capacity;
        // the new armament has its rarity's first sub effects.
        private static JObject ArmamentCreate(Call c)
        {
            JToken master = ArmamentMaster(c.State, c.GetInt("equip_master_id"));
            int group = (int)master["enhanced_armament_create_material_masters_group_id"];
            if (group == 0)
            {
                throw new ApiError(-1, "the armament is not crafted");
            }
            if (c.User.EnhancedArmaments.Count >= (int)c.User.Status["enhanced_armament_max_number"])
            {
                throw new ApiError(-1, "the armament box is full");
            }
            var needs = c.State.Masters["MST_ITEM_LIST"]["enhanced_armament_create_material_masters"].Where(m => (int)m["group_id"] == group)
                .Select(m => new { Item = c.User.Items.FirstOrDefault(i => (int)i["item_type_masters_id"] == ArmamentMaterialType && (int)i["masters_id"] == (int)m["enhanced_armament_material_item_masters_id"]), Count = (int)m["quantity"] })
                .ToList();
            if (needs.Any(n => n.Item == null || (int)n.Item["possession_number"] < n.Count))
            {
                throw new ApiError(-1, "not enough materials");
            }
            JToken rarity = RarityConstant(c.State, (int)master["rarity_type_masters_id"]);
            Spend(c, (int)rarity["enhanced_armament_create_price"]);
            needs.ForEach(n => n.Item["possession_number"] = (int)n.Item["possession_number"] - n.Count);

            int id = c.User.EnhancedArmaments.Select(a => (int)a["user_equip_id"]).DefaultIfEmpty(0).Max() + 1;
            JObject created = new JObject { ["user_equip_id"] = id, ["equip_masters_id"] = master["id"], ["level"] = 1, ["exp"] = 0, ["overlap_count"] = 0 };
            for (int i = 0; i < (int)rarity["sub_effect_initial_max_number"]; i++)
            {
                created[SubEffectOrdinals[i] + "__sub_effect_type_masters_id"] = (id + i) % 4 + 1;
                created[SubEffectOrdinals[i] + "_sub_effect_value"] = 1;
            }
            c.User.EnhancedArmaments.Add(created);
            return Data("equip_info", Armament(c.State, created));
        }

        // The item type of the armament materials (the client's Utils.UserItemType.WEAPONS_SELECT_MATERIAL).
        private const int ArmamentMaterialType = 9;

        // EA_COMBINE: the materials' exp (the client's Utils.GetEACombineBaseExp) goes to the base, whose level
        // stays within 10 above its limit breaks; the money (Utils.GetEACombineSpentValue) is spent, the
        // materials are gone.
        private static JObject ArmamentCombine(Call c)
        {
            JToken armament = OwnedArmament(c, c.GetInt("base_user_equip_id"), true);
            List<JToken> materials = Ids(c, "material_user_equip_id_csv").Distinct().Select(id => OwnedArmament(c, id, false)).ToList();
            if (materials.Count == 0 || materials.Count > 10 || materials.Contains(armament))
            {
                throw new ApiError(-1, "wrong materials");
            }
            double exp = 0, money = (int)armament["level"] * Constant(c.State, "ea_combine_spend_money_base");
            foreach (JToken m in materials)
            {
                int baseExp = (int)RarityConstant(c.State, (int)ArmamentMaster(c.State, (int)m["equip_masters_id"])["rarity_type_masters_id"])["enhanced_armament_combine_base_exp"];
                exp += baseExp + baseExp * (((int)m["level"] - 1) * Constant(c.State, "ea_combine_level_correction_value"))
                     + baseExp * (int)m["overlap_count"] * Constant(c.State, "ea_combine_material_overlap_count_correction_value");
                money += Constant(c.State, "ea_combine_spend_money_material") * ((int)m["level"] * Constant(c.State, "ea_combine_material_level_correction_value"));
            }
            Spend(c, (int)Math.Floor(money));
            armament["exp"] = (int)armament["exp"] + (int)Math.Floor(exp);
            int needExp;
            armament["level"] = Math.Min(Level(c.State, "enhanced_armament_level_calculate_masters", (int)armament["exp"], out needExp), (int)armament["overlap_count"] + 10);
            materials.ForEach(m => c.User.EnhancedArmaments.Remove(m));
            return Data("equip_info", Armament(c.State, armament));
        }

        // EA_OVERLAP: a copy of the same armament is spent for one more limit break (at most 100), at
        // (limit breaks + 1) times the constant's price.
        private static JObject ArmamentOverlap(Call c)
        {
            JToken armament = OwnedArmament(c, c.GetInt("base_user_equip_id"), true);
            JToken material = OwnedArmament(c, c.GetInt("material_user_equip_id"), false);
            if (material == armament || (int)material["equip_masters_id"] != (int)armament["equip_masters_id"] || (int)armament["overlap_count"] >= 100)
            {
                throw new ApiError(-1, "wrong limit break material");
            }
            Spend(c, ((int)armament["overlap_count"] + 1) * (int)Constant(c.State, "ea_overlap_spend_money_base"));
            armament["overlap_count"] = (int)armament["overlap_count"] + 1;
            c.User.EnhancedArmaments.Remove(material);
            return Data("equip_info", Armament(c.State, armament));
        }

        // EA_SELL: each armament out of the decks brings its rarity's disposal price.
        private static JObject ArmamentSell(Call c)
        {
            List<JToken> sold = Ids(c, "user_equip_id_csv").Distinct().Select(id => OwnedArmament(c, id, false)).ToList();
            if (sold.Count == 0)
            {
                throw new ApiError(-1, "nothing to sell");
            }
            int before = (int)c.User.Status["money"];
            int price = sold.Sum(a => (int)RarityConstant(c.State, (int)ArmamentMaster(c.State, (int)a["equip_masters_id"])["rarity_type_masters_id"])["enhanced_armament_disposal_price"]);
            c.User.Status["money"] = Math.Min(999999999, before + price);
            sold.ForEach(a => c.User.EnhancedArmaments.Remove(a));
            return new JObject { ["before_money"] = before, ["after_money"] = c.User.Status["money"] };
        }

        // The card album takes in each card the user holds now, new until its details are seen.
        private static void AlbumTakeIn(User user)
        {
            foreach (JToken card in user.Cards)
            {
                if (!user.AlbumCards.ContainsKey((int)card["card_masters_id"]))
                {
                    user.AlbumCards[(int)card["card_masters_id"]] = true;
                }
            }
        }

        // USER_ALBUM_CARD_LIST: the card masters the user has had, with their new flags.
        private static JObject AlbumCards(Call c)
        {
            AlbumTakeIn(c.User);
            return Data("user_album_card_info_list", new JArray(c.User.AlbumCards.Select(a => new JObject { ["card_masters_id"] = a.Key, ["new_flag"] = a.Value ? 1 : 0 })));
        }

        // USER_ALBUM_CARD_DETAIL: a card the user has had, seen now (no longer new), with its character quests and the
        // most friendship that the user's cards of its character group have, which opens them.
        private static JObject AlbumCardDetail(Call c)
        {
            int id = c.GetInt("card_masters_id");
            AlbumTakeIn(c.User);
            if (!c.User.AlbumCards.ContainsKey(id))
            {
                throw new ApiError(-1, "not in the album: " + id);
            }
            c.User.AlbumCards[id] = false;
            JObject master = Row(c.State, "MST_CARD", "card_masters", id);
            int friendship = c.User.Cards.Where(x => (int)CardMasterRow(c.State, x)["card_group_id"] == (int)master["card_group_id"])
                .Select(x => (int)x["friendship_point"]).DefaultIfEmpty(0).Max();
            JObject data = new JObject();
            data["card_info"] = master;
            data["mission_list"] = new JArray(MissionGroups(c, 2).SelectMany(g => g["mission_list"]).Where(m => (int)m["card_masters_id"] == id));
            data["user_character_mission_managers"] = new JArray(new JObject { ["character_mission_group_masters_group_id"] = master["character_mission_group_masters_group_id"], ["max_friendship_point"] = friendship });
            return data;
        }
    }
}
