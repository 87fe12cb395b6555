/*
 * Holds a base card and a fixed-size array of material slots, along with a pool of the user's
 * cards loaded from the server. ApiRequest queues a card-list request and a deck request, runs
 * them together and waits frame by frame until both finish. It then builds a UserCardModel for
 * each listed card to form the pool. load_flg and err report completion and failure to callers,
 * and the optional callback runs on success and on every failure path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PushLimitsModel : Model
{
    /// <summary>
    /// A value of -1 means no preset; ApiRequest resets it to -1 after a successful load, whether
    /// or not a matching card was found.
    /// </summary>
    public int presetUserCardId = -1;
    private UserCardModel[] _cardsPool;
    private UserCardModel baseCard;
    private UserCardModel[] materialCards;
    /// <summary>
    /// Keyed by loadApi values and holding the ids returned by CallStack, so each result can be
    /// read back after the batch runs.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    public AW_DataClasses.UserDeck userDeck;
    public Dictionary<int, AW_DataClasses.UserCardList.CardList> userCards;

    private enum loadApi
    {
        deckInfo,
        getList
    }

    /// <summary>
    /// Copies the base and material cards through UserCardModel's copy constructor; with a null
    /// origin these fields keep their defaults.
    /// </summary>
    public PushLimitsModel(PushLimitsModel origin)
        : base(origin)
    {
        if (origin == null)
            return;

        this.baseCard = new UserCardModel(origin.baseCard);
        this.materialCards = origin.materialCards.Select(x => { return new UserCardModel(x); }).ToArray();
        this.forceClean = origin.forceClean;
    }

    /// <summary>
    /// Starts with no base card, every material slot empty and forceClean true by default.
    /// </summary>
    public PushLimitsModel(bool forceClean = true)
        : this(null, new UserCardModel[] { }, forceClean)
    {
        
    }

    /// <summary>
    /// The slot array always has Constants.MAX_PUSHLIMITS_MATERIALS entries: extra inputs are
    /// dropped and missing ones become null, so if the maximum were 5 and 2 cards were given, slots
    /// 2 to 4 would be null.
    /// </summary>
    public PushLimitsModel(UserCardModel baseCard, UserCardModel[] materialCards, bool forceClean = false)
    {
        this.forceClean = forceClean;
        this.baseCard = baseCard;
        this.materialCards = new UserCardModel[Constants.MAX_PUSHLIMITS_MATERIALS];
        for (int i = 0; i < this.materialCards.Length; ++i)
            this.materialCards[i] = i < materialCards.Length ? materialCards[i] : null;
    }

    public bool forceClean { get; protected set; }

    public UserCardModel[] pool
    {
        get { return _cardsPool; }
        set { _cardsPool = value; }
    }
    public UserCardModel[] MaterialCards
    {
        get { return materialCards; }
        set { materialCards = value; }
    }
    public UserCardModel BaseCard
    {
        get { return this.baseCard; }
        set { this.baseCard = value; }
    }

    /// <summary>
    /// Null material slots are filtered out and duplicate references collapse in the HashSet, so
    /// each card appears at most once.
    /// </summary>
    public UserCardModel[] Exclude
    {
        get
        {
            HashSet<UserCardModel> exclude = new HashSet<UserCardModel>(MaterialCards.Where(x => { return x != null; }).ToArray());
            exclude.Add(BaseCard);
            return exclude.ToArray();
        }
    }

    /// <summary>
    /// Slots follow input indices, so the input must not be longer than the slot array; null inputs
    /// leave their slot unchanged, and inputs without a CardModel clear it.
    /// </summary>
    public void Update(UserCardModel baseCard, UserCardModel[] materialCards)
    {
        this.baseCard = baseCard;
        for (int i = 0; i < materialCards.Length; ++i)
        {
            if (materialCards[i] != null)
            {
                if (materialCards[i].CardModel == null)
                {
                    this.materialCards[i] = null;
                    continue;
                }
                this.materialCards[i] = materialCards[i];
            }
        }
    }

    /// <summary>
    /// Compares references, not UserCardId, so an equal but separately built model does not match.
    /// </summary>
    public bool Contains(UserCardModel c)
    {
        if (c == baseCard) return true;
        return MaterialCards.Where(x => x == c).Count() > 0;
    }

    public override IEnumerator ApiRequest(System.Action callback = null)
    {
        load_flg = false;
        err = 0;
        int id = -1;
        int userId = UserLoginManager.Instance.UserId;
        string uuId = UserLoginManager.Instance.UUid;

        // Both requests are queued before CallRun so they run as a single batch.
        QuavoVio.APIManager.Instance.init();

        var postData = AW_API_PostCreate.PostCreate.PostUserCommon(userId, uuId);
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_CARD_LIST, postData);
        loadId[(int)loadApi.getList] = id;

        postData = AW_API_PostCreate.PostCreate.PostUserCommon(userId, uuId);
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_DECK, postData);
        loadId[(int)loadApi.deckInfo] = id;

        QuavoVio.APIManager.Instance.CallRun();
        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            yield return null;
        }

        // GET API STUFFS
        int apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.deckInfo]);
        // The deck result is checked first, and its failure ends the load before the card list is
        // read.
        if (apiErr == 0)
        {
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.deckInfo]);
            this.userDeck = new AW_DataClasses.UserDeck(data);
        }
        else
        {
            load_flg = true;
            err = apiErr;
            if (callback != null) callback();
            yield break;
        }

        AW_DataClasses.UserCardList userCardList = null;
        apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.getList]);
        if (apiErr == 0)
        {
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.getList]);
            userCardList = new AW_DataClasses.UserCardList(data);
        }
        else
        {
            load_flg = true;
            err = apiErr;
            if (callback != null) callback();
            yield break;
        }
        if (userCardList == null)
        {
            load_flg = true;
            err = apiErr;
            if (callback != null) callback();
            yield break;
        }

        this.userCards = userCardList.List;

        // The array is sized to the dictionary count, so each entry fills exactly one position, in
        // the dictionary's enumeration order.
        var tempModelList = new UserCardModel[this.userCards.Count];
        var userCardCount = 0;
        foreach (var userCard in this.userCards)
        {
            var p = userCard.Value;
            int overlapCount = p.overlap_count;

            var master = new AW_MasterManager.CardMaster();
            master = AW_MasterManager.MasterManager.Instanse.CardMaster[userCard.Value.card_masters_id];

            CardModel cm = new CardModel(master, userCard.Value.card_masters_id, overlapCount);

            UserCardModel m = new UserCardModel() { UserCardId = userCard.Value.user_cards_id, CardId = userCard.Value.card_masters_id, CardModel = cm , Exp = userCard.Value.exp, CardSkillExp = userCard.Value.skill_exp, Level = userCard.Value.level, SkillLevel = userCard.Value.skill_level, OverlapCount = overlapCount, CardList = userCard.Value , FriendshipPoints = userCard.Value.friendship };
            tempModelList[userCardCount] = m;

            ++userCardCount;
        }

        // update
        this.pool = tempModelList;

        // The preset is resolved only after the pool exists; when no pool card matches, baseCard
        // keeps its previous value.
        if (this.presetUserCardId != -1)
        {
            var o = this.pool.FirstOrDefault(x => { return x.UserCardId == this.presetUserCardId; });
            if (o != null)
                this.baseCard = o;
            this.presetUserCardId = -1;
        }

        // Set last, so anything polling load_flg sees pool, userDeck and userCards already filled.
        load_flg = true;
        if (callback != null) callback();
    }
}
