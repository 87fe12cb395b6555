/*
 * Drives the card grid used to pick PushLimits material cards. The sort and dispatch flow matches
 * the base picker, but it keeps its own saved sort settings. Display takes the highlighted card
 * out of the exclusion list so that card stays in play on the grid. SetCharacterDetailsModel
 * carries a lock change into the shared user card data, the targets, model.exclude and
 * model.Model.MaterialCards. A tap records the card and goes back one scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Audio;

public class PushLimitsSelectMaterialController : Controller<PushLimitsSelectModel>
{

    public PushLimitsCardsGrid grid;
    CardsGridModel gridModel;
	PushLimitsSelectModel model;

    public bool isUpper;
    public Utils.CARD_SORT_TYPE sortType;

	public ParamChanger paramChanger;

    void Start()
    {
		grid.OnCardTap.AddListener(OnCardSelect);
    }

	public override void Dispatch(PushLimitsSelectModel data)
	{
        isUpper = true;
        if(UserLoginManager.Instance.PushlimitsMaterialSortUpper == 0)
        {
            isUpper = false;
        }
        // The material picker's sort settings are stored separately from the base picker's.
        sortType = (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.PushlimitsMaterialSortType;
        data.cardPool = Utils.GetSortedUserCard(data.cardPool, sortType, isUpper);
        model = data;
        Display(data);
        if (paramChanger != null)
        {
            paramChanger.Init(SetParamText);
        }
	}

    public void Dispatch(PushLimitsSelectModel data, CharacterSortModel dataSort)
    {
        data.cardPool = dataSort.Pool;
        isUpper = dataSort.is_upper;
        sortType = dataSort.sort_type;
        SetSortSaveData(dataSort.is_upper, dataSort.sort_type);

        model = data;
        Display(data);
    }

	public void Display(PushLimitsSelectModel data)
	{
		UserCardModel[] usercards = new UserCardModel[1];
        if (model.selectOperation == PushLimitsSelectModel.SelectOperation.Base)
        {
			usercards[0] = model.targetBase;
		}
		else
		{
            foreach (UserCardModel usercard in data.targetMaterials)
            {
                if(usercard != null)
                {
                    usercards[0] = usercard;
                    break;
                }
            }
		}


		// Copies exclude without the highlighted card, comparing by reference. For example,
		// exclude {A, B} with B highlighted gives {A}.
		List<UserCardModel> list = new List<UserCardModel>();
		for(int i = 0; i < model.exclude.Length; i++)
		{
			if(usercards[0] != model.exclude[i])
			{
				list.Add(model.exclude[i]);
			}
		}
		gridModel = new CardsGridModel(
            data.cardPool,
			list.ToArray(),
			usercards,
			false);
        grid.Display(gridModel);
		// The grid selection is applied only for MaterialSubstitute operations.
		if(usercards[0] != null && model.selectOperation == PushLimitsSelectModel.SelectOperation.MaterialSubstitute)
		{
			grid.SelectGridModel(usercards[0]);
		}

		if(paramChanger != null)
		{
			paramChanger.SetParam();
		}
	}

    public void SetParamText(ParamChanger.ParamType paramType)
    {
        SetParamText(model.cardPool, paramType);
    }

    public void SetParamText(UserCardModel[] pool, ParamChanger.ParamType paramType)
    {
        grid.SetParamText(pool, paramType);
    }

	public void SetSortSaveData(bool upper, Utils.CARD_SORT_TYPE sortType)
	{
        UserLoginManager.Instance.PushlimitsMaterialSortType = (int)sortType;
        if(upper) UserLoginManager.Instance.PushlimitsMaterialSortUpper = 1;
        else UserLoginManager.Instance.PushlimitsMaterialSortUpper = 0;
	}

	public void SetSortParam(PushLimitsSelectModel data, Utils.CARD_SORT_TYPE sortType)
	{
        for(int i = 0; i < data.cardPool.Length; ++i)
        {
            var usercard = data.cardPool[i];
            var gcard = grid.GetGridModel(usercard);
            if(gcard != null) {
				int val = Utils.GetSortValue(usercard, sortType);
                gcard.SetSortParam(val, sortType);
            }
        }
	}

    public void SetCharacterDetailsModel(CharacterDetailsModel data)
    {
        // FirstOrDefault returns a default pair when no key matches, and comparing to default(...)
        // detects that case and exits early.
        var set = model.Model.userCards.FirstOrDefault(x => data.user_card_id == x.Key);
        if(set.Equals(default(KeyValuePair<int, AW_DataClasses.UserCardList.CardList>)))
            return;
        var user_cards = set.Value;
        user_cards.lock_flg = data.isLock;
        // The entry is written back under the card's own user_cards_id after its lock flag is set.
        model.Model.userCards[user_cards.user_cards_id] = user_cards;
        
        for (int i=0; i < model.targetMaterials.Length; i++)
        {
            UserCardModel usercard = model.targetMaterials[i];
            if(usercard == null)
            {
                continue;
            }
            if(usercard.UserCardId == data.user_card_id)
            {
                if(data.isLock)
                {
                    model.targetMaterials[i] = null;
                }
                break;
            }
        }

        // Keeps the exclusion list in step with the lock change: locking adds the card, and
        // unlocking removes it unless a deck still uses it.
        var card = model.cardPool.FirstOrDefault(x => data.user_card_id == x.UserCardId);
		if(card != null)
		{
			if(data.isLock)
			{
                if(!model.exclude.Contains(card))
				{
                    // Grows the array by one, for example 3 entries become 4 with the card last.
                    // Contains uses the card's Equals.
                    var list = new UserCardModel[model.exclude.Length + 1];
					for(int i = 0; i < model.exclude.Length; i++)
					{
						list[i] = model.exclude[i];
					}
					list[model.exclude.Length] = card;
					model.exclude = list;
				}
			}
			else
			{
                // A card that any deck uses stays excluded even after it is unlocked.
                var dealist = model.Model.userDeck.getDeckUseCardsAll();
                if(!dealist.Contains(card.UserCardId))
                {
                    for(int i = 0; i < model.exclude.Length; i++)
                    {
                        // The first entry with a matching UserCardId is nulled, then every null is
                        // filtered out, which shrinks the array. Each entry is dereferenced here,
                        // so exclude must not already hold nulls.
                        if(card.UserCardId == model.exclude[i].UserCardId)
                        {
                            model.exclude[i] = null;
                            break;
                        }
                    }
                    var elem = new List<UserCardModel>(model.exclude);
					elem.RemoveAll(t => t == null);
					model.exclude = elem.ToArray();
                }
			}
		}

        // A newly locked card is also cleared from MaterialCards; unlocking does not put it back.
        for (int i=0; i < model.Model.MaterialCards.Length; i++)
        {
            UserCardModel usercard = model.Model.MaterialCards[i];
			if(usercard == null)
            {
                continue;
            }
            if(usercard.UserCardId == data.user_card_id)
            {
                if(data.isLock)
                {
                    model.Model.MaterialCards[i] = null;
                }
                break;
            }
        }
    }

    void OnCardSelect(UserCardModel userCard)
    {
        model.SelectCard(userCard);
        // Returns with the targets as SelectCard left them, without clearing any slot.
        UISceneManager.Instance.BackLocal(1, new PushLimitsModel(model.targetBase, model.targetMaterials, false), true);
    }
}
