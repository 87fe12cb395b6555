// The card sell screen's data: the player's cards (in the grid model), the same cards' list entries by
// user card id (for their lock flags), the decks (cards in a deck cannot be sold) and the up to ten
// cards picked for sale, one slot each (null when empty).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuavoVio;

public class PartySellModel : Model
{
    public const int MAX_SELECTED_CARDS = 10;

    public CardsGridModel grid;
    public List<UserCardModel> selectedCards = new List<UserCardModel>(new UserCardModel[MAX_SELECTED_CARDS]);
    public Dictionary<int, AW_DataClasses.UserCardList.CardList> userCards = new Dictionary<int, AW_DataClasses.UserCardList.CardList>();
    public AW_DataClasses.UserDeck userDeck;

    public PartySellModel(CardsGridModel grid)
    {
        this.grid = grid;
    }

    /// <summary>The first empty sale slot, or -1 when all are taken.</summary>
    public int GetFirstEmptySlotNum()
    {
        return selectedCards.FindIndex(c => c == null);
    }

    /// <summary>Loads the player's cards into the grid model, then the decks.</summary>
    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;
        err = 0;
        yield return grid.ApiRequest();
        if (grid.err != 0)
        {
            err = grid.err;
            load_flg = true;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }
        userCards = grid.pool.ToDictionary(c => c.UserCardId, c => c.CardList);

        APIManager.Instance.init(false);
        var postData = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
        int id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_DECK, postData);
        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        err = APIManager.Instance.isErr(id);
        if (err == 0)
        {
            userDeck = new AW_DataClasses.UserDeck(APIManager.Instance.getData(id));
        }

        load_flg = true;
        if (callback != null)
        {
            callback();
        }
    }
}
