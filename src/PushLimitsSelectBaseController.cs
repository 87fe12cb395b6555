/*
 * Drives the card grid used to pick a PushLimits base card. Dispatch sorts the incoming pool by
 * the sort type and direction saved in UserLoginManager, stores the model and redraws the grid
 * with the current pick highlighted. The two-argument Dispatch instead takes a pool that the sort
 * popup has already sorted and saves that popup's settings. SetCharacterDetailsModel applies a
 * lock change made on the details screen. A tap on a card records it on the model and goes back
 * one scene with a new PushLimitsModel.
 */
using UnityEngine;
using System.Collections.Generic;

using Audio;

public class PushLimitsSelectBaseController : Controller<PushLimitsSelectModel>
{

    public CardsGrid grid;
    PushLimitsSelectModel model;

    public bool isUpper;
    public Utils.CARD_SORT_TYPE sortType;

    public ParamChanger paramChanger;

    void Start()
    {
        // Removing the listener first keeps at most one OnCardSelect registration on the tap
        // event.
        grid.OnCardTap.RemoveListener(OnCardSelect);
        grid.OnCardTap.AddListener(OnCardSelect);
    }

    public override void Dispatch(PushLimitsSelectModel data)
    {

        // Any stored value other than 0 means upper, and 0 turns it off; SetSortSaveData writes 1
        // or 0.
        isUpper = true;
        if(UserLoginManager.Instance.PushlimitsBaseSortUpper == 0)
        {
            isUpper = false;
        }
        // The stored int is cast straight to the enum, so it must hold a valid CARD_SORT_TYPE
        // value.
        sortType = (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.PushlimitsBaseSortType;
        data.cardPool = Utils.GetSortedUserCard(data.cardPool, sortType, isUpper);
        model = data;
        Display(data);
        if (paramChanger != null)
        {
            // SetParamText is handed over as the callback for parameter type changes; only this
            // overload calls Init.
            paramChanger.Init(SetParamText);
        }
    }

    public void Dispatch(PushLimitsSelectModel data, CharacterSortModel dataSort)
    {
        // The pool arrives already sorted from the sort popup, so it is used as given.
        data.cardPool = dataSort.Pool;
        isUpper = dataSort.is_upper;
        sortType = dataSort.sort_type;
        SetSortSaveData(dataSort.is_upper, dataSort.sort_type);

        model = data;
        Display(data);
    }

	public void Display(PushLimitsSelectModel data)
	{
		// Only one card is highlighted: the base in Base mode, otherwise the first non-null
		// material, and none if every material is null.
		UserCardModel[] usercards = new UserCardModel[1];
        // selectOperation, targetBase and exclude are read from the stored model while the pool
        // and materials come from data, so model must be assigned before this call, as both
        // Dispatch overloads do.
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

		grid.Display(new CardsGridModel(
			data.cardPool,
			model.exclude,
			usercards,
			false));
        // The grid selection is applied only in Base mode.
        if(usercards[0] != null && model.selectOperation == PushLimitsSelectModel.SelectOperation.Base)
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
        UserLoginManager.Instance.PushlimitsBaseSortType = (int)sortType;
        if(upper) UserLoginManager.Instance.PushlimitsBaseSortUpper = 1;
        else UserLoginManager.Instance.PushlimitsBaseSortUpper = 0;
	}

	/// <summary>
	/// Writes each pool card's value for sortType into its grid entry; cards without a grid entry
	/// are skipped.
	/// </summary>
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
        // A linear scan finds the entry keyed by the details card id, and the break means at most
        // one entry changes.
        foreach (KeyValuePair<int, AW_DataClasses.UserCardList.CardList> set in model.Model.userCards)
        {
            if (set.Key != data.user_card_id)
            {
                continue;
            }
            var user_cards = set.Value;
            user_cards.lock_flg = data.isLock;

            for (int i=0; i < model.targetMaterials.Length; i++)
            {
                UserCardModel usercard = model.targetMaterials[i];
                if(usercard == null)
                {
                    continue;
                }
                if(usercard.UserCardId == data.user_card_id)
                {
                    // Locking removes the card from the targets; unlocking leaves the targets as
                    // they are.
                    if(data.isLock)
                    {
                        model.targetMaterials[i] = null;
                    }
                    break;
                }
            }
            // The changed entry is written back under the same key.
            model.Model.userCards[set.Key] = user_cards;
            break;
        }
    }

    void OnCardSelect(UserCardModel userCard)
    {
        model.SelectCard(userCard);
        if(model.selectOperation == PushLimitsSelectModel.SelectOperation.Base)
        {
			// Choosing a base clears the first material slot before the scene returns.
			model.targetMaterials[0] = null;
        }
        UISceneManager.Instance.BackLocal(1, new PushLimitsModel(model.targetBase, model.targetMaterials, false), true);
    }
}
