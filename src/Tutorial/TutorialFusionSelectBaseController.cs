/*
 * Drives the tutorial screen for choosing the fusion base card. Dispatch sorts the pool, either by
 * the sort settings saved in UserLoginManager or by a sort popup result whose choice it saves
 * back, then hands the pool and the model to the view. Tapping a card advances the tutorial step,
 * selects the card in the FusionModel and goes back one scene with that model.
 * SetCharacterDetailsModel copies a lock change from the details screen into the model's card
 * dictionary.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Tutorial
{
    public class TutorialFusionSelectBaseController : Controller<FusionModel>
    {
        public FusionModel model;
        public FusionSelectBaseView view;
        public FusionModel tmpModel;
        public bool isUpper;
        public Utils.CARD_SORT_TYPE sortType;

        void Start()
        {
            view.grid.OnCardTap.AddListener(OnCardSelect);
        }

        public override void Dispatch(FusionModel data)
        {
            isUpper = true;
            // Any saved value other than 0 counts as upper.
            if (UserLoginManager.Instance.FusionBaseSortUpper == 0)
                isUpper = false;
            sortType = (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.FusionBaseSortType;

            data.pool = Utils.GetSortedUserCard(data.pool,
                sortType, isUpper);

            model = data;
            view.pool = data.pool;
            view.Display(data);

            SetSortParam(model, sortType);
        }

        public void Dispatch(FusionModel data, CharacterSortModel dataSort)
        {
            // The popup's pool is used as it is, without sorting again, and the popup's choices
            // become the saved defaults for the next plain Dispatch.
            data.pool = dataSort.Pool;
            isUpper = dataSort.is_upper;
            sortType = dataSort.sort_type;
            SetSortSaveData(dataSort.is_upper, dataSort.sort_type);
            model = data;
            view.pool = data.pool;
            view.Display(data);

            SetSortParam(model, dataSort.sort_type);
        }

        public void SetSortSaveData(bool upper, Utils.CARD_SORT_TYPE sortType)
        {
            UserLoginManager.Instance.FusionBaseSortType = (int)sortType;
            if (upper == true)
            {
                UserLoginManager.Instance.FusionBaseSortUpper = 1;
            }
            else
            {
                UserLoginManager.Instance.FusionBaseSortUpper = 0;
            }
        }

        public void SetSortParam(FusionModel data, Utils.CARD_SORT_TYPE sortType)
        {
            view.SetSortParam(data, sortType);
        }

        void OnCardSelect(UserCardModel userCard)
        {
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_07);
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            model.SelectCard(userCard);
            TutorialUISceneManager.Instance.BackLocal(1, model, true);
        }

        public void SetCharacterDetailsModel(CharacterDetailsModel data)
        {
            // Edits a copy of the matching CardList and writes it back under the same key. The
            // break right after the write ends the enumeration before it can move on over the
            // changed dictionary.
            foreach (KeyValuePair<int, AW_DataClasses.UserCardList.CardList> ucList in model.userCards)
            {
                if (ucList.Key == data.user_card_id)
                {
                    AW_DataClasses.UserCardList.CardList card = ucList.Value;
                    if (data.isLock)
                    {
                        card.lock_flg = true;
                    }
                    else
                    {
                        card.lock_flg = false;
                    }
                    foreach (UserCardModel uCard in model.CardsSelected)
                    {
                        if (uCard == null)
                        {
                            continue;
                        }
                        if (uCard.UserCardId == data.user_card_id)
                        {
                            // Removes at most one matching selection. The break is needed because
                            // continuing a foreach after Remove throws.
                            model.CardsSelected.Remove(uCard);
                            break;
                        }
                    }
                    model.userCards[ucList.Key] = card;
                    break;
                }
            }
        }
    }
}
