/*
 * Drives the tutorial's restricted material-selection screen, where every selection goes into slot
 * 0 and exactly one card is reported as selected. Dispatch sorts the pool, either by saved
 * settings or by a sort popup result, then Display rebuilds the grid through the model's
 * SetGridData, replays the existing selections and sets the confirm button. Taps and replays both
 * go through SelectCard_, which updates the count, experience and possession displays and switches
 * the hint tags. ConfirmButton advances the step, confirms the model and goes back with the
 * underlying FusionModel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Tutorial
{
    public class TutorialFusionSelectMaterialController : Controller<TutorialFusionSelectMaterialModel>, IView<TutorialFusionSelectMaterialModel>
    {

        public FusionSelectMaterialView view;
        public TutorialFusionSelectMaterialModel model;
        public Button confirmButton;
        public bool isUpper;
        public Utils.CARD_SORT_TYPE sortType;
        public GameObject tutorial_tag_fusion_1_08;
        public GameObject tutorial_tag_fusion_1_08_1;
        // Use this for initialization
        void Start()
        {
            // Removing the listener first prevents a duplicate subscription if it is already
            // registered.
            view.grid.OnCardTap.RemoveListener(TapListener);
            view.grid.OnCardTap.AddListener(TapListener);
        }

        void OnCardDetails(UserCardModel cardModel)
        {
            CardUtils.GoToCharacterDetails(cardModel);
        }

        public override void Dispatch(TutorialFusionSelectMaterialModel data)
        {
            isUpper = true;
            if (UserLoginManager.Instance.FusionMaterialSortUpper == 0)
            {
                isUpper = false;
            }
            sortType = (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.FusionMaterialSortType;
            // ソート
            data.pool = Utils.GetSortedUserCard(data.pool,
                (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.FusionMaterialSortType, isUpper);

            model = data;
            Display(model);

            SetSortParam(model, sortType);
            // The first hint tag appears only when the tutorial step counter equals 9.
            if (TutorialBootManager.Instance.TutorialSteps == 9)
            {
                tutorial_tag_fusion_1_08.SetActive(true);
            }
        }

        public void Dispatch(TutorialFusionSelectMaterialModel data, CharacterSortModel dataSort)
        {
            data.pool = dataSort.Pool;
            isUpper = dataSort.is_upper;
            sortType = dataSort.sort_type;
            SetSortSaveData(dataSort.is_upper, dataSort.sort_type);
            model = data;
            Display(data);
            SetSortParam(model, dataSort.sort_type);
        }

        /// <summary>
        /// SelectCard_ always writes slot 0, so the last non-null entry ends up selected. The
        /// button state depends on count; for example, [null] gives 0 and disables confirm.
        /// </summary>
        public void Display(TutorialFusionSelectMaterialModel data)
        {
            data.SetGridData();
            view.Display(data);
            var count = 0;
            for (var i = 0; i < data.CardsSelected.Count; ++i)
            {
                if (data.CardsSelected[i] != null) ++count;
                SelectCard_(data.CardsSelected[i],i + 1);
            }
            ConfirmButtonChange_(count);
        }

        public void SetSortParam(TutorialFusionSelectMaterialModel data, Utils.CARD_SORT_TYPE sortType)
        {
            view.SetSortParam(data, sortType);
        }

        public void SetSortSaveData(bool upper, Utils.CARD_SORT_TYPE sortType)
        {
            UserLoginManager.Instance.FusionMaterialSortType = (int)sortType;
            if (upper == true)
            {
                UserLoginManager.Instance.FusionMaterialSortUpper = 1;
            }
            else
            {
                UserLoginManager.Instance.FusionMaterialSortUpper = 0;
            }
        }

        public void TapListener(UserCardModel card)
        {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            var retVal = SelectCard_(card);
            // Stores the result on the tap event for its invoker to read; here it is always true.
            view.grid.OnCardTap.retVal = retVal;
        }

        /// <summary>
        /// A null card returns true without changing anything. The index argument is not read.
        /// </summary>
        private bool SelectCard_(UserCardModel card,int index = -1)
        {
            if (card == null) return true;

            GridCard gridCard = view.grid.GetGridModel(card);
            model.CardsSelected[0] = card;
            gridCard.SetNum(1);

            ConfirmButtonChange_(1);

            view.updateSelectNum(1);

            // Experience is computed over the whole selected list, after slot 0 has been set.
            float exp = TutorialUISceneFusion.GetExp(model.CardsSelected);
            view.updateExp((int)exp);
            // Shows the pool size together with a fixed selection count of 1.
            view.updatePossession(model.grid.pool.Length, 1);
            tutorial_tag_fusion_1_08.SetActive(false);
            tutorial_tag_fusion_1_08_1.SetActive(true);
            return true;
        }


        public void SetCharacterDetailsModel(CharacterDetailsModel data)
        {
            foreach (KeyValuePair<int, AW_DataClasses.UserCardList.CardList> ucList in model.Model.userCards)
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
                            if (data.isLock)
                            {
                                // A card locked on the details screen is appended to the grayed
                                // list before it is removed from the selection; for example, a
                                // gray list of 2 becomes 3 with this card last.
                                UserCardModel[] newPullCards = new UserCardModel[model.grid.gray.Length + 1];
                                for (var j = 0; j < model.grid.gray.Length; j++)
                                {
                                    newPullCards[j] = model.grid.gray[j];
                                }
                                newPullCards[model.grid.gray.Length] = uCard;
                                model.grid.gray = newPullCards;

                            }

                            model.CardsSelected.Remove(uCard);
                            break;
                        }
                    }
                    model.Model.userCards[ucList.Key] = card;
                    break;
                }
            }
        }

        /// <summary>
        /// Confirm is enabled only when at least one card is selected.
        /// </summary>
        private void ConfirmButtonChange_(int count)
        {
            if (count == 0)
            {
                confirmButton.interactable = false;
            }
            else
            {
                confirmButton.interactable = true;
            }
        }

        public void ConfirmButton()
        {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_09);
            // Goes back with model.Model, the wrapped FusionModel, rather than this material
            // model.
            model.Confirm();
            TutorialUISceneManager.Instance.BackLocal(1, model.Model, true);
        }
    }
}
