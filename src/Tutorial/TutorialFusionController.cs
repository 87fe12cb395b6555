/*
 * Drives the tutorial's fusion screen. Dispatch rebuilds the model's card pool from the tutorial
 * data, recomputes the preview exp and coin cost through SimulateFusion, redraws both views, and
 * shows the hint tag for the current tutorial step. The isCards flag, flipped by ChangeFusionCard
 * and ChangeFusionItem, decides whether card or item materials feed the preview, the confirmation
 * text and the API request. ExecuteFusion asks for confirmation. On yes, it deducts the tutorial's
 * fusion cost from the tutorial user data and moves to the production scene through
 * ExecuteFusionCallback. Each navigation method sets a checkpoint on the scene manager before its
 * local transition.
 */
using System.Collections;
using System.Collections.Generic;
using AW_APIDefine;
using AW_APIMaster;
using AW_APIMasterList;
using AW_API_PostCreate;
using Audio;
using static GameUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    public class TutorialFusionController : Controller<FusionModel>
    {
        private FusionModel model;
        public TutorialFusionMainCardView mainCardView;
        public TutorialFusionView fusionView;
        private Camera mainCamera;
        public Button BtnSelectCard;
        public Button BtnSelectItem;

        public bool activated
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the last error code read in ExecuteFusionApiRequest; 0 means success, and it
        /// starts at -1 before any request.
        /// </summary>
        private int apiErr = -1;

        /// <summary>
        /// Keys into loadId, one per request kind, so the id of the stacked call can be found again
        /// after it finishes.
        /// </summary>
        private enum loadApi
        {
            cardCombine,
            cardCombineItem
        }

        /// <summary>
        /// Maps a loadApi value to the request id returned by CallStack. It is cleared at the start
        /// of each request, so the single Add per request never meets a duplicate key.
        /// </summary>
        private Dictionary<int, int> loadId = new Dictionary<int, int>();

        /// <summary>
        /// True when materials are cards, false when they are items. Start sets it to true and the
        /// two Change methods flip it.
        /// </summary>
        private bool isCards;

        // Use this for initialization
        void Start()
        {
            this.activated = false;
            mainCamera = Camera.main;
            isCards = true;
        }

        /// <summary>
        /// Hint objects for the tutorial steps; Dispatch switches them according to TutorialSteps.
        /// </summary>
        public GameObject tutorial_tag_fusion_1_05;
        public GameObject tutorial_tag_fusion_1_07;
        public GameObject tutorial_tag_fusion_1_09;
        public GameObject tutorial_tag_fusion_1_10;

        public void GoToPushLimits()
        {
        }

        public void GoToUpgrade()
        {
        }

        public void GoToSelectBase()
        {
            // Base selection takes a single card, so the flag is cleared on the shared model
            // before it is passed on.
            model.isAllowMultipleSelection = false;
            TutorialUISceneManager.Instance.SetCheckpoint();
            TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.FusionSelectBase, model, true);
        }

        public void GoToSelectMaterial()
        {
            // ChangeFusionCard disables the card button, so a disabled card button means card mode
            // and opens card material selection; otherwise the item path is taken.
            if (!BtnSelectCard.interactable)
            {
                GoToSelectMaterialCard();
            }
            else
            {
                GoToSelectMaterialItem();
            }
        }

        public void GoToSelectMaterialCard()
        {
            // Records the material-selection tutorial step before the transition.
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_08);
            TutorialUISceneManager.Instance.SetCheckpoint();
            // The selection screen gets its own model, built from the shared FusionModel.
            TutorialFusionSelectMaterialModel myModel = new TutorialFusionSelectMaterialModel(model);
            TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.FusionSelectMaterial, myModel, true);
        }

        /// <summary>
        /// Keeps the pool cards whose UserCardId appears in the deck's in-use list, in pool order.
        /// Each pool card is checked once, so duplicate ids in the list do not duplicate output.
        /// </summary>
        private UserCardModel[] GetDeckCards_()
        {
            List<UserCardModel> deck_card_list = new List<UserCardModel>();

            List<int> using_foler_card_ids = model.userDeck.getDeckUseCardsAll();
            foreach (var card in model.pool)
            {
                if (using_foler_card_ids.Contains(card.UserCardId))
                {
                    deck_card_list.Add(card);
                }
            }
            return deck_card_list.ToArray();
        }

        public void GoToSelectMaterialItem()
        {
        }

        public void Back()
        {
            SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_ADD_ARMOR_1_01);

            TutorialUISceneManager.instance.Back(true);
        }

        /// <summary>
        /// A null argument is replaced by a new FusionModel. The pool is always rebuilt from
        /// tutorial_data.user_card_list, so any pool already on the model, including one set by
        /// OnBack, is replaced.
        /// </summary>
        public override void Dispatch(FusionModel data)
        {
            if (data == null)
            {
                data = new FusionModel();
            }
            this.model = data;

            TutorialData tData = TutorialBootManager.Instance.tutorial_data;
            model.pool = new UserCardModel[tData.user_card_list.Length];
            model.Grayout = new List<UserCardModel>();
            for (int i = 0; i < model.pool.Length; i++)
            {
                model.pool[i] = new UserCardModel();
                model.pool[i].CardId = tData.user_card_list[i];
                model.pool[i].CardModel = new CardModel();
                model.pool[i].CardModel.Id = tData.user_card_list[i];
                // UserCardId is the list index, so ids run 0 to n-1 and match positions in pool.
                model.pool[i].UserCardId = i;


                // Every card except pool[0] goes into Grayout; for example, a list of three ids
                // puts pool[1] and pool[2] there.
                if (i != 0)
                {
                    model.Grayout.Add(model.pool[i]);
                }
            }
            // Runs before the views draw, so baseExp and spendValue are current when Display reads
            // them.
            SimulateFusion();
            fusionView.Display(data, isCards);
            mainCardView.Display(data, isCards);

            // Steps 6, 8, 10 and 11 each show one tag and hide the earlier ones, and step 10 also
            // enables the start button. Any other step value leaves the tags as they were.
            if (TutorialBootManager.Instance.TutorialSteps == 6)
            {
                tutorial_tag_fusion_1_05.SetActive(true);
            }
            else if (TutorialBootManager.Instance.TutorialSteps == 8)
            {
                tutorial_tag_fusion_1_05.SetActive(false);
                tutorial_tag_fusion_1_07.SetActive(true);
            }
            else if (TutorialBootManager.Instance.TutorialSteps ==  10) 
            {
                tutorial_tag_fusion_1_05.SetActive(false);
                tutorial_tag_fusion_1_07.SetActive(false);
                tutorial_tag_fusion_1_09.SetActive(true);
                fusionView.startFusion.GetComponent<Button>().interactable = true;
            }
            else if (TutorialBootManager.Instance.TutorialSteps == 11)
            {
                tutorial_tag_fusion_1_05.SetActive(false);
                tutorial_tag_fusion_1_07.SetActive(false);
                tutorial_tag_fusion_1_09.SetActive(false);
                tutorial_tag_fusion_1_10.SetActive(true);
            }

            // The confirmation panel is hidden on every dispatch, so each arrival at this scene
            // starts without it.
            spendConfirmPanel.gameObject.SetActive(false);
        }

        public SpendConfirmPanel spendConfirmPanel;
        
        /// <summary>
        /// Returns early, leaving baseExp and spendValue untouched, when there is no model or no
        /// base card. Otherwise both values are recomputed for the active mode, with 0 for an empty
        /// material list, and pushed to the view.
        /// </summary>
        public void SimulateFusion()
        {
            if (model == null)
            {
                return;
            }
            if (model.MainCardSelected == null)
            {
                return;
            }
            float exp = 0F;
            float skillExp = 0F;
            float money = 0F;
            if (isCards)
            {
                if (model.CardsSelected.Count != 0)
                {
                    // In card mode, exp and cost come from fixed tutorial values rather than from
                    // the selected cards (see GetExp and GetSpendMoney).
                    exp = TutorialUISceneFusion.GetExp(model.CardsSelected);
                    skillExp = TutorialUISceneFusion.GetSkillExp(model.CardsSelected);
                    money = TutorialUISceneFusion.GetSpendMoney (model.MainCardSelected, model.CardsSelected);
                }
            }
            else
            {
                if (model.CardsSelectedItem.Count != 0)
                {
                    exp = TutorialUISceneFusion.GetItemExp(model.CardsSelectedItem);
                    skillExp = TutorialUISceneFusion.GetItemSkillExp(model.CardsSelectedItem);
                    money = TutorialUISceneFusion.GetItemSpendMoney (model.MainCardSelected, model.CardsSelectedItem);
                }
            }
            model.baseExp = exp;
            model.spendValue = money;
            fusionView.UpdateGrantExp(model.baseExp);
            fusionView.UpdateSpendValue(model.spendValue);
        }

        public void ExecuteFusion()
        {
            // Disabled first so a second tap cannot open another confirmation; the No branch
            // enables it again.
            fusionView.startFusion.GetComponent<Button>().interactable = false;

            SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

            TutorialData tData = TutorialBootManager.Instance.tutorial_data;
            // The balance is parsed from the top bar's coin text, so Convert.ToInt32 throws unless
            // that text is a plain integer. after_money subtracts the fixed fusion_money (for
            // example, 5000 - 1200 = 3800) and can go below zero.
            int money_1 = System.Convert.ToInt32(UserStatusManager.Instance.TopBarView.coins.text);
            int after_money = money_1 - tData.fusion_money;
            string message = "カードとリンクコインを消費して強化を行いますか？\n\n※強化を行うと、\n素材としたカードを消費します。";
            if (!isCards)
            {
                message = "アイテムとリンクコインを消費して強化を行いますか？\n\n※強化を行うと、\n素材としたアイテムを消費します。";
            }
            spendConfirmPanel.Display(SpendConfirmPanel.Type.Fusion, message, money_1.ToString(), after_money.ToString(),
                // YesActionのFunction
                () => {
                    // Yes path: stores the new balance in the tutorial user data, sets a
                    // checkpoint and goes straight to production with success type 0, without any
                    // API request.
                    spendConfirmPanel.gameObject.SetActive (false);
                    TutorialBootManager.Instance.us_data.money = after_money;  
                    TutorialUISceneManager.Instance.SetCheckpoint();
                    ExecuteFusionCallback (0);
                },
                // NoActionのFunction
                () => {
                    spendConfirmPanel.gameObject.SetActive (false);
                    fusionView.startFusion.GetComponent<Button>().interactable = true;
                }
            );
            return;
        }

        /// <summary>
        /// Coroutine that requires a selected base card. It resets the API manager, stacks one
        /// combine request for the current mode, runs it and yields each frame until isFinish
        /// reports done. The callback runs with successType 0 only when isErr returns 0; on an
        /// error it stops without calling back, leaving the code in apiErr.
        /// </summary>
        private IEnumerator ExecuteFusionApiRequest(System.Action<int> callBack)
        {
            bool load_flg = false;
            int err = 0;


            int id = -1;
            int userId = UserLoginManager.Instance.UserId;
            string uuId = UserLoginManager.Instance.UUid;

            loadId.Clear();
            QuavoVio.APIManager.Instance.init();

            int baseUserCardId = model.MainCardSelected.UserCardId;

            if (isCards)
            {
                // Material ids are the selected cards' UserCardIds, in selection order.
                int[] materialIds = new int[model.CardsSelected.Count];
                for (int iCardSelected = 0; iCardSelected < model.CardsSelected.Count; iCardSelected++)
                {
                    materialIds[iCardSelected] = model.CardsSelected[iCardSelected].UserCardId;
                }
                Dictionary<string, string> postData = PostCreate.PostCardCombine(userId, uuId, baseUserCardId, materialIds);
                id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.CARD_COMBINE, postData);
                loadId.Add((int)loadApi.cardCombine, id);
            }
            else
            {
                // In item mode, the materials sent are item ids instead.
                int[] materialIds = new int[model.CardsSelectedItem.Count];
                for (int iCardSelected = 0; iCardSelected < model.CardsSelectedItem.Count; iCardSelected++)
                {
                    materialIds[iCardSelected] = model.CardsSelectedItem[iCardSelected].ItemId;
                }
                Dictionary<string, string> postData = PostCreate.PostCardCombineItem(userId, uuId, baseUserCardId, materialIds);
                id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.CARD_COMBINE_ITEM, postData);
                loadId.Add((int)loadApi.cardCombineItem, id);

            }
            QuavoVio.APIManager.Instance.CallRun();
            while (QuavoVio.APIManager.Instance.isFinish() == false)
            {
                yield return null;
            }

            int successType = 0;


            if (isCards)
            {
                apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.cardCombine]);
            }
            else
            {
                apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.cardCombineItem]);
            }
            if (apiErr == 0)
            {
                Dictionary<string, object> data;
                if (isCards)
                {
                    data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.cardCombine]);
                }
                else
                {
                    data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.cardCombineItem]);
                }
                successType = 0;

                // The response must hold card_info with these keys: a missing key throws
                // KeyNotFoundException, and a non-string name value makes the cast throw.
                Dictionary<string, object> cardInfoList = (Dictionary<string, object>)data["card_info"];
                int userCardId = System.Convert.ToInt32(cardInfoList["user_cards_id"]);
                int cardMasterId = System.Convert.ToInt32(cardInfoList["card_masters_id"]);
                string name01 = (string)cardInfoList["name_01"];
                string name02 = (string)cardInfoList["name_02"];
                int exp = System.Convert.ToInt32(cardInfoList["exp"]);
                int level = System.Convert.ToInt32(cardInfoList["level"]);
                int protectionFlag = System.Convert.ToInt32(cardInfoList["protection_flag"]);
            }
            else
            {
                load_flg = true;
                err = this.apiErr;
                yield break;
            }

            if (callBack != null)
            {
                callBack(successType);
            }

        }
        /// <summary>
        /// Builds the production model from the shared model, the base card, a clone of the main
        /// card view, the after-fusion level from tutorial data and the first party member's skill
        /// level, then transitions.
        /// </summary>
        private void ExecuteFusionCallback(int successType)
        {
            TutorialData tData = TutorialBootManager.Instance.tutorial_data;
            TutorialFusionProductionModel productionModel = new TutorialFusionProductionModel(
                model, 
                model.MainCardSelected, 
                Instantiate<TutorialFusionMainCardView>(mainCardView), 
                model.MainCardSelected.CardId, 
                tData.after_fusion_status.level,
                tData.party_data[0].skill_level,
                successType, 
                isCards);
            
            TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.FusionProduction, productionModel, true);
        }

        /// <summary>
        /// Switches to card mode: the card button is disabled to mark the active mode, the slots
        /// redraw if a model exists, and the preview is recomputed.
        /// </summary>
        public void ChangeFusionCard()
        {
            isCards = true;
            BtnSelectCard.interactable = false;
            BtnSelectItem.interactable = true;
            if (model != null)
            {
                fusionView.Display(model, isCards);
            }
            SimulateFusion();
        }

        /// <summary>
        /// Mirror of ChangeFusionCard for item materials.
        /// </summary>
        public void ChangeFusionItem()
        {
            isCards = false;
            BtnSelectCard.interactable = true;
            BtnSelectItem.interactable = false;
            if (model != null)
            {
                fusionView.Display(model, isCards);
            }
            SimulateFusion();
        }
    }

}
