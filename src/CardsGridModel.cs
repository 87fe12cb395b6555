/*
 * Holds the pool of a user's cards for a grid view and refills it from the server. ApiRequest is a
 * coroutine. It queues the card list call, waits frame by frame for the API manager to finish,
 * then turns each returned entry into a UserCardModel backed by a CardModel built from the card
 * master table. The new array replaces the pool only after every entry is built. Then load_flg is
 * raised and the optional callback runs. On an API error the pool keeps its earlier contents and
 * err holds the error code.
 */
using System.Collections;
using System.Linq;
using QuavoVio;
using System.Collections.Generic;

public class CardsGridModel : GridModelBase<UserCardModel>
{
    /// <summary>
    /// Keys for loadId: getList holds the request id of the card list call, so its error and data
    /// can be read after the run.
    /// </summary>
    private enum loadApi {
        getList=0,
    }

    private UserCardModel[] _cardsPool;
    private Dictionary<int, int> loadId = new Dictionary<int, int>();
    public CardsGridModel(CardsGridModel origin) : base(origin)
    {
        // A null origin leaves the copy with an unset pool. Otherwise the copy holds new
        // UserCardModel objects made by their copy constructor rather than the origin's own
        // objects.
        if (origin == null) return;
        _cardsPool = origin._cardsPool.Select(x => new UserCardModel(x)).ToArray();
    }

    public CardsGridModel(UserCardModel[] cardsPool, UserCardModel[] alreadySelected, UserCardModel[] topCards, bool upgradableCards = false)
    {
        if (upgradableCards)
        {
            pool = cardsPool;
        }
        else
        {
            pool = cardsPool;
        }
        top = topCards;
        // gray falls back to an empty array, so it is not null after this constructor; pool and
        // top keep the caller's array references.
        gray = alreadySelected ?? new UserCardModel[0];
    }
    public CardsGridModel() : base()
    {
    }

    public UserCardModel[] pool
    {
        get { return _cardsPool; }
        set { _cardsPool = value; }
    }

    #region Api

    public override IEnumerator ApiRequest(System.Action callback=null) {
        load_flg = false;
        err = 0;
        int id = -1;
        int userId = UserLoginManager.Instance.UserId;
        string uuId = UserLoginManager.Instance.UUid;
        QuavoVio.APIManager.Instance.init(false);
        var postData = AW_API_PostCreate.PostCreate.PostUserCommon(userId,uuId);
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_CARD_LIST,postData);
        loadId[(int)loadApi.getList] = id;
        QuavoVio.APIManager.Instance.CallRun();
        // Yields once per frame until the API manager reports the queued call finished; the error
        // and data reads below rely on this wait.
        while(!QuavoVio.APIManager.Instance.isFinish()){yield return null; }
        AW_DataClasses.UserCardList data = null;
        int apiErr = APIManager.Instance.isErr(loadId[(int)loadApi.getList]);
        if (apiErr == 0) {
            var api_data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.getList]);
            data = new AW_DataClasses.UserCardList(api_data);
        } else {
            load_flg = true;
            err = apiErr;
        }

        // data stays null only when apiErr is non-zero, so this path ends with load_flg set and a
        // non-zero err, and the callback still runs so callers are not left waiting.
        if (data == null)
        {
            load_flg = true;
            err = apiErr;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        // ユーザーのカードのリスト
        var list = data.List;

        // This local array shadows the pool property. Its size equals list.Count, and entries keep
        // the order in which data.List enumerates them.
        UserCardModel[] pool = new UserCardModel[list.Count];
        int count = 0;

        foreach (var masterCard in list)
        {
            var item = masterCard.Value;
            int newOverlap = item.overlap_count;

            AW_MasterManager.CardMaster cm_ = new AW_MasterManager.CardMaster();
            cm_ = AW_MasterManager.MasterManager.Instanse.CardMaster[masterCard.Value.card_masters_id];
            CardModel cardModel = new CardModel(cm_, masterCard.Value.card_masters_id, newOverlap);
            UserCardModel cmodel = new UserCardModel()
            {
                UserCardId = masterCard.Value.user_cards_id,
                CardId = masterCard.Value.card_masters_id,
                CardModel = cardModel,
                Exp = masterCard.Value.exp,
                CardSkillExp = masterCard.Value.skill_exp,
                Level = masterCard.Value.level,
                SkillLevel = masterCard.Value.skill_level,
                OverlapCount = newOverlap,
                CardList = masterCard.Value,
                FriendshipPoints = masterCard.Value.friendship, // かんのう度
            };

            pool[count] = cmodel;
            ++count;
        }

        _cardsPool = pool;

        load_flg = true;
        if (callback != null)
        {
            callback();
        }
    }
    #endregion
}
