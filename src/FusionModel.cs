/*
 * Holds the state of the fusion screen: the owned-card pool, the chosen base card and material
 * cards or items, the cards to gray out, and the experience and cost figures the views read.
 * ApiRequest is a coroutine that loads the card list, deck and item list into pool, userCards,
 * userDeck and the item lists. GridDataSet and GetDeckCards read those results, so they need a
 * finished load first. Reset rebinds the base card to the reloaded pool after a fusion and empties
 * the selections.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AW_MasterManager;
using AW_DataClasses;
using System;
using QuavoVio;

public class FusionModel : Model
{
    /// <summary>
    /// Card to make the base card after the next successful load; -1 means none, and it goes back
    /// to -1 once used.
    /// </summary>
    public int presetUserCardId = -1;
    public const int MAX_SELECTED_CARDS = 10;
    UserCardModel mainCardSelected;
    List<UserCardModel> cardsSelected;
    List<UserCardModel> grayout = new List<UserCardModel>();
    List<UserItemDisplayModel> cardsSelectedItem;
    List<UserItemDisplayModel> grayoutItem;
    public bool isAllowMultipleSelection;
    public float baseExp;
    public float spendValue;
    public List<UserItemModel> userItemModelList;
    public List<UserItemDisplayModel> userItemDisplayModelList;
    public UserItemList userItemList;
    public UserDeck userDeck;
    UserCardModel[] _cardsPool;
    /// <summary>
    /// Maps each loadApi value to the request id returned by CallStack, so each result can be
    /// fetched on its own after the batch runs.
    /// </summary>
    Dictionary<int, int> loadId = new Dictionary<int, int>();

    /// <summary>
    /// Raw card entries from the card list response; GridDataSet looks them up by UserCardId to
    /// read lock_flg.
    /// </summary>
    public Dictionary<int, UserCardList.CardList> userCards;

    /// <summary>
    /// The base card and each material card are copied through UserCardModel's copy constructor;
    /// the other lists become new lists holding the same elements. pool, userCards, userDeck and
    /// userItemList are not carried over.
    /// </summary>
    public FusionModel(FusionModel origin) : base(origin)
    {
        if (origin == null) return;
        mainCardSelected = new UserCardModel(origin.mainCardSelected);
        cardsSelected = origin.cardsSelected.Select(x => new UserCardModel(x)).ToList();
        isAllowMultipleSelection = origin.isAllowMultipleSelection;
        baseExp = origin.baseExp;
        spendValue = origin.spendValue;
        grayout = new List<UserCardModel>(origin.Grayout);
        grayoutItem = new List<UserItemDisplayModel>(origin.GrayoutItem);
        cardsSelectedItem = new List<UserItemDisplayModel>(origin.CardsSelectedItem);
        userItemModelList= new List<UserItemModel>(origin.userItemModelList);
        userItemDisplayModelList= new List<UserItemDisplayModel>(origin.userItemDisplayModelList);
    }

    public FusionModel():base()
    {
        cardsSelected = new List<UserCardModel>();
        grayout = new List<UserCardModel>();
        cardsSelectedItem = new List<UserItemDisplayModel>();
        grayoutItem = new List<UserItemDisplayModel>();
        userItemModelList = new List<UserItemModel>();
        userItemDisplayModelList = new List<UserItemDisplayModel>();
    }



    public UserCardModel[] pool
    {
        get { return _cardsPool; }
        set { _cardsPool = value; }
    }

    public UserCardModel MainCardSelected
    {
        set { mainCardSelected = value; }
        get { return mainCardSelected; }
    }

    public List<UserCardModel> CardsSelected
    {
        set { cardsSelected = value; }
        get { return cardsSelected; }
    }

    public List<UserItemDisplayModel> CardsSelectedItem
    {
        set { cardsSelectedItem = value; }
        get { return cardsSelectedItem; }
    }

    public List<UserCardModel> Grayout
    {
        set { grayout = value; }
        get { return grayout; }
    }

    public List<UserItemDisplayModel> GrayoutItem
    {
        set { grayoutItem = value; }
        get { return grayoutItem; }
    }

    /// <summary>
    /// Acts as a toggle: passing the current base card clears it, and any other card replaces it.
    /// </summary>
    public void SelectCard(UserCardModel c)
    {
        if (mainCardSelected == c)
        {
            mainCardSelected = null;
        }
        else
            mainCardSelected = c;
    }

    enum loadApi
    {
        deckInfo,
        getList,
        getItemList,
    };

    /// <summary>
    /// Grayout is rebuilt from scratch on each call: the base card, every deck card from
    /// GetDeckCards, then every pool card whose userCards entry has lock_flg set. A card meeting
    /// more than one rule is added once per rule.
    /// </summary>
    public CardsGridModel GridDataSet()
    {
        Grayout.Clear();
        if (MainCardSelected != null)
        {
            Grayout.Add(MainCardSelected);
        }
        var deck = GetDeckCards();
        for (int i = 0; i < deck.Length; i++)
        {
            Grayout.Add(deck[i]);
        }
        foreach (var card in pool)
        {
            if (userCards.ContainsKey(card.UserCardId))
            {
                if (userCards[card.UserCardId].lock_flg)
                {
                    Grayout.Add(card);
                }
            }
        }
        var selected = CardsSelected.ToArray();
        var rt = new CardsGridModel(pool, Grayout.ToArray(), selected);
        return rt;
    }

    /// <summary>
    /// Keeps pool order; a pool card is included when its UserCardId is in
    /// userDeck.getDeckUseCardsAll().
    /// </summary>
    public UserCardModel[] GetDeckCards()
    {
        List<UserCardModel> list = new List<UserCardModel>();
        var deckUseCardsAll = userDeck.getDeckUseCardsAll();
        foreach (var item in _cardsPool)
        {
            if (deckUseCardsAll.Contains(item.UserCardId))
            {
                list.Add(item);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Meant for after a fusion once the pool has been reloaded: the base card is swapped for the
    /// pool entry with the same UserCardId so it carries the new level and stats, and it is dropped
    /// when fusionedLevel equals the cap. Selection slots are set to null rather than removed, so
    /// both lists keep their Count.
    /// </summary>
    public void Reset(int fusionedLevel)
    {
        for (int i = 0; i < pool.Length; i++)
        {
            UserCardModel card = _cardsPool[i];
            if (MainCardSelected.UserCardId == card.UserCardId)
            {
                MainCardSelected = card;
                break;
            }
        }
        if (fusionedLevel == MainCardSelected.CardModel.MaxCardLevel)
        {
            MainCardSelected = null;
        }
        for (int cnt = 0; cnt < CardsSelected.Count; cnt++)
        {
            CardsSelected[cnt] = null;
        }
        for (int cnt = 0; cnt < CardsSelectedItem.Count; cnt++)
        {
            CardsSelectedItem[cnt] = null;
        }
        Grayout.Clear();
        GrayoutItem.Clear();
    }

    /// <summary>
    /// Queues three requests in one batch, yields each frame until the batch finishes, then checks
    /// the results in the order item list, deck, card list. On the first error it sets err to that
    /// status, sets load_flg and calls callback before stopping, so callers must check err;
    /// callback also fires after success.
    /// </summary>
    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;
        err = 0;
        int id = -1;
        loadId.Clear();
        // User
        int userId = UserLoginManager.Instance.UserId;
        string uuId = UserLoginManager.Instance.UUid;

        APIManager.Instance.init(false);

        //Deck structure
        var param = AW_API_PostCreate.PostCreate.PostUserCommon(userId, uuId);
        id = APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_CARD_LIST, param);
        loadId.Add((int)loadApi.getList, id);
        param = AW_API_PostCreate.PostCreate.PostUserCommon(userId, uuId);
        id = APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_DECK, param);
        loadId.Add((int)loadApi.deckInfo, id);
        param = AW_API_PostCreate.PostCreate.PostUserCommon(userId, uuId);
        id = APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_ITEM_LIST, param);
        loadId.Add((int)loadApi.getItemList, id);

        APIManager.Instance.CallRun(null);

        while (APIManager.Instance.isFinish() == false)
        {
            yield return null;
        }

        int status = APIManager.Instance.isErr(loadId[(int)loadApi.getItemList]);

        if (status == 0)
        {
            Dictionary<string, System.Object> data = APIManager.Instance.getData(loadId[(int)loadApi.getItemList]);
            userItemList = new UserItemList(data);

            Dictionary<int, UserItemList.ItemBase> itemList = userItemList.getItem(7);
            userItemModelList.Clear();
            if (itemList != null)
            {
                foreach (var item in itemList)
                {
                    UserItemModel userItemModel = new UserItemModel(item.Value);
                    userItemModelList.Add(userItemModel);
                }
            }
            // One display entry is made per owned unit, with a running index: items owning 2 and 1
            // units give entries with index 0, 1 and 2.
            userItemDisplayModelList.Clear();
            var index = 0;
            for (int iUserItem = 0; iUserItem < userItemModelList.Count; iUserItem++)
            {
                var userItem = userItemModelList[iUserItem];
                for (int kPossession = 0; kPossession < userItem.PossessionNumber; kPossession++)
                {
                    UserItemDisplayModel userDisplayItem = new UserItemDisplayModel(index, userItem.Id, userItem.ItemId, userItem.Name, userItem.Description, userItem.Type);
                    userItemDisplayModelList.Add(userDisplayItem);
                    index++;
                }
            }
        }
        else
        {
            load_flg = true;
            err = status;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        status = APIManager.Instance.isErr(loadId[(int)loadApi.deckInfo]);

        if (status == 0)
        {
            Dictionary<string, System.Object> data = APIManager.Instance.getData(loadId[(int)loadApi.deckInfo]);
            userDeck = new UserDeck(data);
        }
        else
        {
            load_flg = true;
            err = status;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        UserCardList userCardList = null;

        status = APIManager.Instance.isErr(loadId[(int)loadApi.getList]);

        if (status == 0)
        {
            Dictionary<string, System.Object> data = APIManager.Instance.getData(loadId[(int)loadApi.getList]);

            userCardList = new UserCardList(data);
        }
        else
        {
            load_flg = true;
            err = status;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        if (userCardList == null)
        {
            load_flg = true;
            err = status;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        userCards = userCardList.List;

        // The array is sized to the entry count and filled in dictionary enumeration order.
        UserCardModel[] tempModelList = new UserCardModel[userCards.Count];
        int userCardCount = 0;
        foreach (KeyValuePair<int, UserCardList.CardList> userCard in userCards) {
            UserCardList.CardList val = userCard.Value;
            int overlapCount = val.overlap_count;
            CardMaster cardMaster = new CardMaster();
            // Card stats come from the master record for card_masters_id, combined with the
            // entry's overlap count in CardModel.
            cardMaster = MasterManager.Instanse.CardMaster[userCard.Value.card_masters_id];
            CardModel cm = new CardModel(cardMaster, userCard.Value.card_masters_id, overlapCount);
            UserCardModel userCardModel = new UserCardModel()
            {
                UserCardId = userCard.Value.user_cards_id,
                CardId = userCard.Value.card_masters_id,
                CardModel = cm,
                Exp = userCard.Value.exp,
                CardSkillExp = userCard.Value.skill_exp,
                Level = userCard.Value.level,
                SkillLevel = userCard.Value.skill_level,
                OverlapCount = overlapCount,
                CardList = userCard.Value,
                FriendshipPoints = userCard.Value.friendship
            };
            tempModelList[userCardCount] = userCardModel;
            userCardCount++;
        }
        pool = tempModelList;
        // The preset is used once: it is cleared whether or not a matching card was found.
        if(presetUserCardId != -1) {
            UserCardModel tempUserCardModel = pool.FirstOrDefault(x => x.UserCardId == presetUserCardId);
            if(tempUserCardModel != null) {
                this.mainCardSelected = tempUserCardModel;
            }
            presetUserCardId = -1;
        }
        load_flg = true;
        if (callback != null)
        {
            callback();
        }
    }
}
