using System.Collections.Generic;
using AW_DataClasses;
using AW_MasterManager;

// Card arithmetic shared by the screens: a card's stats from its master and level, what a deck
// slot's sub cards add to its main card, levels from experience, sale values, and the way to a
// card's or an armament's detail screen.
public static class CardUtils
{
    public enum CARD_GROUP
    {
        // The group of the limit-break material cards (the deck and fusion lists leave them out).
        LIMIT_OVER = 800000000,
    }

    public struct CardStat
    {
        public int hp;
        public int atk;
        public int def;
        public int agi;
    }

    // A stat at a level: the initial value plus the share of the growth up to the master's
    // maximum level that the level reaches, the growth raised by friendship / 200.
    public static int CalculationStatus(int initial, int max, int level, int max_level, int friendship)
    {
        if (max_level <= 1)
        {
            return initial;
        }
        return UnityEngine.Mathf.FloorToInt(initial + ((float)max - initial) * ((level - 1f) / (max_level - 1f)) * (1f + friendship / 200f));
    }

    public static CardStat GetStatsForLevel(UserCardModel card, int level)
    {
        var stat = new CardStat();
        if (card == null || card.CardModel == null)
        {
            return stat;
        }
        CardModel m = card.CardModel;
        int maxLevel = m.MaxCardMasterLevel;
        stat.hp = CalculationStatus(m.InitialHp, m.MaxHp, level, maxLevel, card.FriendshipPoints);
        stat.atk = CalculationStatus(m.InitialAttack, m.MaxAttack, level, maxLevel, card.FriendshipPoints);
        stat.def = CalculationStatus(m.InitialDefense, m.MaxDefense, level, maxLevel, card.FriendshipPoints);
        stat.agi = CalculationStatus(m.InitialAgility, m.MaxAgility, level, maxLevel, card.FriendshipPoints);
        return stat;
    }

    public static CardStat GetStatsForCard(UserCardModel card)
    {
        return GetStatsForLevel(card, card == null ? 0 : card.Level);
    }

    // The main card's stats with what each sub card passes on to it.
    public static CardStat GetFinalStatsForMain(UserCardModel main, IEnumerable<UserCardModel> subs)
    {
        CardStat stat = GetStatsForCard(main);
        if (main == null || main.CardModel == null || subs == null)
        {
            return stat;
        }
        foreach (var sub in subs)
        {
            if (sub == null || sub.CardModel == null)
            {
                continue;
            }
            int rate = TakeoverRate(main.CardModel.AttributeTypeId, sub.CardModel.AttributeTypeId);
            CardStat s = GetStatsForCard(sub);
            stat.hp += Takeover(s.hp, rate);
            stat.atk += Takeover(s.atk, rate);
            stat.def += Takeover(s.def, rate);
            stat.agi += Takeover(s.agi, rate);
        }
        return stat;
    }

    // The level that an amount of card experience gives, at most the card's maximum level.
    public static int CalculateCardLevel(CardModel card, int exp)
    {
        int level = MasterManager.Instanse.geLevelCard(exp);
        if (card != null && card.MaxCardLevel > 0 && level > card.MaxCardLevel)
        {
            level = card.MaxCardLevel;
        }
        return level;
    }

    // A deck slot's values from the user's card list: the slot's cards by index (0 the main card,
    // then the sub cards) as user card ids. Keys: 1 HP, 2 attack, 3 defence, 4 speed (the main
    // card's with what the sub cards pass on), 5 the main card's level. Null without a main card.
    public static Dictionary<int, int> CalculateAvaterParam(Dictionary<int, int> userCardIds, UserCardList userCards)
    {
        if (userCardIds == null || userCards == null || userCards.List == null)
        {
            return null;
        }
        int mainId;
        UserCardList.CardList main;
        if (!userCardIds.TryGetValue(0, out mainId) || mainId <= 0 || !userCards.List.TryGetValue(mainId, out main))
        {
            return null;
        }
        int hp = main.hp;
        int atk = main.atk;
        int def = main.def;
        int spd = main.spd;
        foreach (var pair in userCardIds)
        {
            UserCardList.CardList sub;
            if (pair.Key == 0 || pair.Value <= 0 || !userCards.List.TryGetValue(pair.Value, out sub))
            {
                continue;
            }
            int rate = TakeoverRate(main.attribute, sub.attribute);
            hp += Takeover(sub.hp, rate);
            atk += Takeover(sub.atk, rate);
            def += Takeover(sub.def, rate);
            spd += Takeover(sub.spd, rate);
        }
        return Param(hp, atk, def, spd, main.level);
    }

    // The same values for a slot of a deck that the server sent in full (a helper's or an
    // opponent's): levels from experience, stats from the masters sent with the cards.
    public static Dictionary<int, int> CalculateAvaterParameSlotData(DeckInfoDetailData.SlotData slot)
    {
        if (slot == null || slot.main_user_card == null || slot.main_card_master == null)
        {
            return Param(0, 0, 0, 0, 0);
        }
        var master = slot.main_card_master;
        int level = SlotCardLevel(slot.main_user_card, master);
        int hp = CalculationStatus(master.initial_hp, master.max_hp, level, master.max_card_level, slot.main_user_card.friendship_point);
        int atk = CalculationStatus(master.initial_attack, master.max_attack, level, master.max_card_level, slot.main_user_card.friendship_point);
        int def = CalculationStatus(master.initial_defense, master.max_defense, level, master.max_card_level, slot.main_user_card.friendship_point);
        int spd = CalculationStatus(master.initial_agility, master.max_agility, level, master.max_card_level, slot.main_user_card.friendship_point);
        if (slot.sub_card_list != null && slot.sub_card_master_list != null)
        {
            foreach (var sub in slot.sub_card_list)
            {
                if (sub == null)
                {
                    continue;
                }
                var subMaster = slot.sub_card_master_list.Find(x => x != null && x.id == sub.card_masters_id);
                if (subMaster == null)
                {
                    continue;
                }
                int subLevel = SlotCardLevel(sub, subMaster);
                int rate = TakeoverRate(master.attribute_type_masters_id, subMaster.attribute_type_masters_id);
                hp += Takeover(CalculationStatus(subMaster.initial_hp, subMaster.max_hp, subLevel, subMaster.max_card_level, sub.friendship_point), rate);
                atk += Takeover(CalculationStatus(subMaster.initial_attack, subMaster.max_attack, subLevel, subMaster.max_card_level, sub.friendship_point), rate);
                def += Takeover(CalculationStatus(subMaster.initial_defense, subMaster.max_defense, subLevel, subMaster.max_card_level, sub.friendship_point), rate);
                spd += Takeover(CalculationStatus(subMaster.initial_agility, subMaster.max_agility, subLevel, subMaster.max_card_level, sub.friendship_point), rate);
            }
        }
        return Param(hp, atk, def, spd, level);
    }

    // The money that selling cards brings: each card's disposal value from its master.
    public static int GetCardValue(IEnumerable<UserCardModel> cards)
    {
        int sum = 0;
        if (cards == null)
        {
            return sum;
        }
        foreach (var card in cards)
        {
            if (card != null && card.CardModel != null)
            {
                sum += card.CardModel.BaseDisposalValue;
            }
        }
        return sum;
    }

    // The money that selling enhanced armaments brings: the sale price of each one's rarity.
    public static int GetEnhancedValue(IEnumerable<UserEnhancedArmorModel> armaments)
    {
        int sum = 0;
        if (armaments == null)
        {
            return sum;
        }
        var rarity = MasterManager.Instanse.Constant.Rarity;
        var masters = MasterManager.Instanse.EA;
        foreach (var ea in armaments)
        {
            EnhancedArmament master;
            RarityConstant price;
            if (ea == null || rarity == null || masters == null || !masters.TryGetValue(ea.EnhancedArmorId, out master))
            {
                continue;
            }
            if (rarity.TryGetValue(master.rarity, out price))
            {
                sum += price.ea_sell_price;
            }
        }
        return sum;
    }

    // Opens the character detail screen on a user's card.
    public static void GoToCharacterDetails(UserCardModel card)
    {
        if (card == null)
        {
            return;
        }
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.Transition(UIScene.Id.CharacterDetails, new CharacterDetailsModel(card.UserCardId, false), true, string.Empty);
    }

    // Opens the enhanced armament detail screen on a user's armament.
    public static void GoToEnhancedDetails(UserEnhancedArmorModel armament)
    {
        if (armament == null)
        {
            return;
        }
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorDetails, armament, true, string.Empty);
    }

    // The share (percent) of a sub card's stats that passes on to the main card: the master's
    // rate for the same attribute or for a different one.
    private static int TakeoverRate(int mainAttribute, int subAttribute)
    {
        var battle = MasterManager.Instanse.Constant.Battle;
        return mainAttribute == subAttribute ? battle.same_attribute_rate : battle.defferent_attribute_rate;
    }

    private static int Takeover(int value, int rate)
    {
        return UnityEngine.Mathf.FloorToInt(value * rate / 100f);
    }

    // A card's level from its experience, within 1 and its maximum after its limit breaks.
    private static int SlotCardLevel(FriendSelectCardModel.UserCardData card, FriendSelectCardModel.CardMasterData master)
    {
        int level = MasterManager.Instanse.geLevelCard(card.exp);
        int max = master.max_card_level - (master.max_overlap_count - card.overlap_count) * 5;
        if (max > 0 && level > max)
        {
            level = max;
        }
        return level < 1 ? 1 : level;
    }

    private static Dictionary<int, int> Param(int hp, int atk, int def, int spd, int level)
    {
        return new Dictionary<int, int>
        {
            { 1, hp },
            { 2, atk },
            { 3, def },
            { 4, spd },
            { 5, level },
        };
    }
}
