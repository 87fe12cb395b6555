/*
 * Runs the party formation screen for five decks, tracking the shown deck in nowDeck. Dispatch
 * stores the model and redraws the deck number, name, page dots and set-main button, then the
 * DeckView. Slot taps from DeckView lead to customize, detail or armor screens; __checkMain
 * requires a main card first. Renaming, auto-fill and choosing the main deck each start a model
 * coroutine with a callback. The callback ends the connecting indicator and checks update,
 * takeover and error codes, then redispatches on success. nowDeck survives repeated Dispatch calls
 * and returns to -1 only in OnDisable, together with clearing the model.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class PartyFormationMainController : Controller<PartyFormationMainModel>
{
    public DeckView deck;
    public Text deckNo;
    public Text deckMax;
    public Text principal;
    public Text DeckName;
    //Home->Next
    public Button SetDeckButton;
    //Manu->Egou
    public Button DeckChengeButton;

    /// <summary>
    /// The first five entries are per-deck page indicators whose child 0 marks the current deck;
    /// later entries are hidden.
    /// </summary>
    public List<GameObject> dotList;

    public GameObject changeDeckName;
    public InputField changeDeckNameInputField;
    public Button changeDeckNameCancelButton;
    public Button changeDeckNameChangeButton;

    // Busy-state variable to prevent spam
    private bool busy = false;
    /// <summary>
    /// Shared by every handler; most of them return early when it is null, but OnCardDetails and
    /// the recommend path do not check.
    /// </summary>
    public PartyFormationMainModel model;
    /// <summary>
    /// Holds the name that was current when the rename popup opened.
    /// </summary>
    private string defaultName = string.Empty;

    /// <summary>
    /// 1-based deck number in the range 1 to 5; -1 means the next Dispatch adopts
    /// model.select_deck_no.
    /// </summary>
    private int nowDeck = -1;

    /// <summary>
    /// Subscribes once per component instance, so each DeckView slot event reaches one handler
    /// here.
    /// </summary>
    void Awake()
    {
        this.deck.SelectCardTap.AddListener(this.OnCardCustomize);
        this.deck.SelectCardLongTap.AddListener(this.OnCardDetails);
        this.deck.SelectEaTap.AddListener(this.OnAddArmorSelection);
    }

    void OnEnable()
    {
        int i = 0;
        i++;
    }

    /// <summary>
    /// Resetting nowDeck together with the model makes the next opening start from the model's
    /// selected deck again.
    /// </summary>
    void OnDisable()
    {


        if (this.model != null)
        {
            this.model.Clear();
            this.model = null;

            nowDeck = -1;
        }
    }

    public override void Dispatch(PartyFormationMainModel model)
    {
        // Only the first Dispatch after enable takes the deck from the model; later calls keep the
        // deck the user switched to.
        if (nowDeck <= 0)
        {
            //deckCountをここでとると、戦闘から帰時、仮のデッキ数に更新されてしまう。
            nowDeck = model.select_deck_no;
        }

        this.model = model;

        // The button cannot be pressed when the shown deck is already the main deck.
        if (nowDeck == model.main_deck_no)
        {
            SetDeckButton.interactable = false;

        }
        else if (nowDeck != model.main_deck_no)
        {
            SetDeckButton.interactable = true;
        }

        //主力デッキ表示
        deckNo.text = nowDeck.ToString();
        // The maximum is written as a fixed 5, matching the wrap limits in SwitchDeck.
        deckMax.text = string.Format("/{0}", 5);

        //主力デッキのパーティ名変更
        var tmpDeckName = model.user_deck.getDeckName(this.nowDeck);
        // An empty name hides the rename button, shows a default "deck n" label and greys the
        // set-main button, turning off its raycast target so taps do not reach it.
        this.DeckName.gameObject.SetActive(true);
        if (tmpDeckName == string.Empty)
        {
            DeckChengeButton.transform.gameObject.SetActive(false);
            this.DeckName.text = "デッキ" + nowDeck;
            // ボタン色付け
            SetDeckButton.gameObject.GetComponent<Image>().color = Color.gray;
            SetDeckButton.gameObject.GetComponent<Image>().raycastTarget = false;

        }
        else
        {
            DeckChengeButton.transform.gameObject.SetActive(true);
            this.DeckName.text = tmpDeckName;
            // ボタン色付け
            SetDeckButton.gameObject.GetComponent<Image>().color = Color.white;
            SetDeckButton.gameObject.GetComponent<Image>().raycastTarget = true;
        }


        // Resets all five indicators and hides any extra entries; index nowDeck - 1 is then
        // marked, so nowDeck must be 1 to 5 here.
        for (int n = 0; n < this.dotList.Count; n++)
        {
            if (n < 5)
            {
                this.dotList[n].transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                this.dotList[n].SetActive(false);
            }
        }
        this.dotList[nowDeck - 1].transform.GetChild(0).gameObject.SetActive(true);

        deck.Display(model.user_deck, model.user_card_list, model.user_ea, this.nowDeck, false);

        // Each redraw closes the rename popup, which is why cancel and a successful rename end
        // with a Dispatch.
        changeDeckName.SetActive(false);

    }

    /// <summary>
    /// Storing nowDeck lets the scene that receives the model reopen on the same deck.
    /// </summary>
    public void OnClickBackButton()
    {
        model.select_deck_no = nowDeck;
        UISceneManager.Instance.Back(UIScene.Id.PartyFormationMain, model, true);
    }



    #region 新デッキ名入出力
    /// <summary>
    /// Blocked while busy or without deck data; the field starts with the current name.
    /// </summary>
    public void OpenSetNamePopup()
    {
        if (busy) return;
        if (this.model == null) return;
        if (this.model.user_deck == null) return;

        this.changeDeckName.SetActive(true);
        string tmpDeckName = this.model.user_deck.getDeckName(this.nowDeck);
        this.changeDeckNameInputField.text = tmpDeckName;
        this.defaultName = tmpDeckName;
    }
    /// <summary>
    /// The input first goes through Utility.SurrogateToSquare, then is rejected if blank, or if
    /// IsSurrogate still reports it. Only a name that passes both checks is sent.
    /// </summary>
    public void OnClickOkChangeDeckName()
    {
        string tmpDeckName = this.changeDeckNameInputField.text;

        tmpDeckName = AssetBundles.Utility.SurrogateToSquare(tmpDeckName);

        // Trim makes a name of only spaces count as empty.
        if (string.IsNullOrEmpty(tmpDeckName.Trim()) || tmpDeckName.Length == 0)
        {
            string deckErrormessage = "デッキ名を入力してください";
            string e = string.Empty;

            var okButtonDelegates = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
            okButtonDelegates.Add(PopupModel.ComponentLabel.OkBt, (controller, payload) =>
            {
                // Closing the error also closes the rename popup, so the user has to reopen it to
                // try again.
                UISceneManager.Instance.Back(true);
                this.changeDeckName.SetActive(false);
            });

            UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage,
            new PopupModel(
                PopupModel.TitleLabel.CommonError,
                deckErrormessage,
                e,
                okButtonDelegates),
                true);
        }
        else if (AssetBundles.Utility.IsSurrogate(tmpDeckName))
        {
            string e = string.Empty;

            var okButtonDelegates = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
            okButtonDelegates.Add(PopupModel.ComponentLabel.OkBt, (controller, payload) =>
            {
                UISceneManager.Instance.Back(true);
                this.changeDeckName.SetActive(false);
            });

            UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage,
            new PopupModel(
                PopupModel.TitleLabel.CommonError,
                "無効な文字を検出しました",
                e,
                okButtonDelegates),
                true);
        }
        else
        {
            // 新デッキ名をセット
            SetDeckName(tmpDeckName);
        }
    }
    /// <summary>
    /// Redispatching redraws the screen from the model, leaving the stored name unchanged.
    /// </summary>
    public void OnClickCancelChangeDeckName()
    {
        this.changeDeckName.SetActive(false);
        this.Dispatch(this.model);
    }

    /// <summary>
    /// Callback after the rename request. The order matters: an update or takeover prompt takes
    /// priority over the model's error code. Code 0 redraws, 99 shows maintenance, and any other
    /// code shows a retry message.
    /// </summary>
    private void OnSetName()
    {
        UISceneManager.Instance.EndConnect();
        //Maintenance判定
        if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
        {
            GameUtils.showUpdate();
            return;
        }
        else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
        {
            GameUtils.TakeOverUpdate();
            return;
        }
        else if (this.model.getErr() == 0)
        {
            this.Dispatch(this.model);
        }
        else if (this.model.getErr() == 99)
        {
            GameUtils.Maintenance();
            return;
        }
        else
        {
            string deckErrormessage = "デッキ名として使用できませんでした。\n\n再度入力してください。";
            string e = " ";

            var okButtonDelegates = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
            okButtonDelegates.Add(PopupModel.ComponentLabel.OkBt, (controller, payload) =>
            {
                // The error is reset before the rename popup reopens, so the next attempt starts
                // clean.
                this.model.err = 0;
                UISceneManager.Instance.Back(true);
                this.changeDeckName.SetActive(true);
            });

            UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage,
            new PopupModel(
                PopupModel.TitleLabel.CommonError,
                deckErrormessage,
                e,
                okButtonDelegates),
                true);
            return;
        }
    }

    #endregion
    /// <summary>
    /// Slot 1 can always be customized, since it is where the main character is set; other slots
    /// need a main card first.
    /// </summary>
    private void OnCardCustomize(int slotNo)
    {
        // Ignore input while in busy-mode
        if (busy) return;

        if (model == null) return;

        if (this.__checkMain(slotNo))
        {
            UISceneManager.Instance.LocalTransition(UIScene.Id.CharacterCustomize, new CharacterCustomizeModel(this.model.user_deck, this.model.user_card_list, this.nowDeck, slotNo), true);
            return;
        }
        string deckErrormessage = "MAIN1 キャラクターを設定して下さい";
        string e = "　";

        var okButtonDelegates = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
        okButtonDelegates.Add(PopupModel.ComponentLabel.CloseBt, (controller, payload) =>
        {
            UISceneManager.Instance.Back(true);
        });

        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage,
        new PopupModel(
            PopupModel.TitleLabel.NonSelected,
            deckErrormessage,
            e,
            okButtonDelegates),
            true);

        return;
    }

    /// <summary>
    /// Long press opens details only for a filled slot; an id below 1 means the slot is empty.
    /// </summary>
    private void OnCardDetails(int slotNo)
    {

        int slotCardId = this.model.user_deck.getDeckSlotIndexCard(this.nowDeck, slotNo);
        if (slotCardId < 1) return;
        UISceneManager.Instance.Transition(UIScene.Id.CharacterDetails, new CharacterDetailsModel(slotCardId), true);
    }

    /// <summary>
    /// Unlike card taps, equipment needs a main card in the tapped slot itself, including slot 1.
    /// </summary>
    public void OnAddArmorSelection(int slotNo)
    {
        if (model == null) return;

        if (this.__checkMain(slotNo,false))
        {
            UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorSelect, new AddArmorSelectModel(this.model.user_ea, this.model.user_deck, this.nowDeck, slotNo), true);
            return;
        }

        string deckErrormessage =   "MAIN キャラクターを設定して下さい";
        string e = "　";

        var okButtonDelegates = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
        okButtonDelegates.Add(PopupModel.ComponentLabel.CloseBt, (controller, payload) =>
        {
            UISceneManager.Instance.Back(true);
        });

        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage,
            new PopupModel(
                PopupModel.TitleLabel.NonSelected,
                deckErrormessage,
                e,
                okButtonDelegates),
                true);

        return;

    }

    #region 自動挿入系
    /// <summary>
    /// The recommend screen returns a type and attribute through its OK delegate, which then runs
    /// RecomendTask.
    /// </summary>
    public void OnRecommend()
    {
        UISceneManager.Instance.LocalTransition(UIScene.Id.PartyFormationRecommended
                                                , new PatyRcommendModel(
                                                    new Dictionary<PatyRcommendModel.ComponentLabel, Action<int, int>>()
                                                        {{PatyRcommendModel.ComponentLabel.OkBt, (RecommendType, Attribute) => RecomendTask(RecommendType, Attribute)}}),
                                                        true);
    }

    /// <summary>
    /// On success the deck is changed locally and redrawn at once, while the coroutine sends it to
    /// the server. Then the recommend screen is closed; RecomendSetComplete only reports errors
    /// afterwards.
    /// </summary>
    public void RecomendTask(int RecommendType, int Attribute)
    {
        List<AW_DataClasses.UserCardList.CardList> list = this.model.user_card_list.Recommend(Utils.getRecommendType(RecommendType), Attribute);
        if (list.Count > 0)
        {
            this.model.user_deck.setRecommendCard(this.nowDeck, list);
            UISceneManager.Instance.StartConnect(0.5f);
            this.StartCoroutine(this.model.SetRecommend(this.nowDeck, this.RecomendSetComplete));
            this.Dispatch(this.model);
            UISceneManager.Instance.Back(true);
        }
        else
        {
            string deckErrormessage = "選択できるカードがありませんでした";
            string e = "　";

            var okButtonDelegates = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
            okButtonDelegates.Add(PopupModel.ComponentLabel.CloseBt, (controller, payload) =>
            {
                UISceneManager.Instance.Back(true);
            });

            UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage,
                new PopupModel(
                    PopupModel.TitleLabel.NonSelected,
                    deckErrormessage,
                    e,
                    okButtonDelegates),
                    true);

            return;
        }
    }
    /// <summary>
    /// Success needs no redraw here, because RecomendTask already dispatched the new deck.
    /// </summary>
    public void RecomendSetComplete()
    {
        UISceneManager.Instance.EndConnect();
        if (this.model.getErr() == 99)
        {
            GameUtils.Maintenance();
            return;
        }

        if (this.model.getErr() != 0)
        {
            GameUtils.Error(this.model.getErr());
            return;
        }
    }

    #endregion
    /// <summary>
    /// Wraps around only at the edges: deck 5 plus 1 gives 6, which becomes 1, and deck 1 minus 1
    /// gives 0, which becomes 5.
    /// </summary>
    private void SwitchDeck(int delta)
    {
        if (busy) return;
        if (model == null) return;

        nowDeck = nowDeck + delta;
        if (nowDeck > 5)
        {
            nowDeck = 1;
        }
        else if (nowDeck < 1)
        {
            nowDeck = 5;
        }


        this.Dispatch(model);

        Debug.Log("Switched to deck " + nowDeck);
    }


    /// <summary>
    /// An empty name does nothing and sends no request.
    /// </summary>
    public void SetDeckName(string name)
    {
        if (name == string.Empty) return;
        UISceneManager.Instance.StartConnect(0.5f);
        this.StartCoroutine(this.model.SetName(name, this.nowDeck, this.OnSetName));
    }


    /// <summary>
    /// Requires a card in slot 1 of the main-card dictionary before the deck can become the main
    /// deck.
    /// </summary>
    public void SelectCurrentDeck()
    {
        // Ignore input in busy-mode
        if (busy) return;

        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

        // Check if there is a Main leader set
        var main_card = this.model.user_deck.getMainCard(this.nowDeck);
        if (main_card == null || !main_card.ContainsKey(1))
        {
            // There was no main leader set, show an error dialog and exit function
            UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage,
                                new PopupModel(PopupModel.TitleLabel.NonSelected,
                                               "MAIN1 キャラクターを設定して下さい",
                                               "　",
                                               new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
                                                   {PopupModel.ComponentLabel.CloseBt, (controller, payload) =>
                                                    {
                                                       UISceneManager.Instance.Back(true);
                                                    }
                                                  }}),
                                true);
            return;
        }


        // busy stays true until OnFinishSetPrincipal, blocking deck switching, customizing and
        // renaming during the request.
        this.busy = true;
        UISceneManager.Instance.StartConnect(0.5f);
        this.StartCoroutine(this.model.SetMain(this.nowDeck, this.OnFinishSetPrincipal));
    }

    /// <summary>
    /// Checks are made in the same order as in OnSetName, and busy and the connecting indicator are
    /// cleared in every branch.
    /// </summary>
    private void OnFinishSetPrincipal()
    {
        if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
        {
            GameUtils.showUpdate();
        }
        else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
        {
            GameUtils.TakeOverUpdate();
        }
        else if (this.model.getErr() == 0)
        {
            this.Dispatch(this.model);
        }
        else if (this.model.getErr() == 99)
        {
            GameUtils.Maintenance();
        }
        else
        {
            GameUtils.Error(this.model.getErr());
        }
        busy = false;
        UISceneManager.Instance.EndConnect();
    }

    public void NextDeck()
    {
        this.SwitchDeck(1);
    }

    public void PreviousDeck()
    {
        this.SwitchDeck(-1);
    }

    /// <summary>
    /// deckNum is 0-based. For example, deckNum 3 with nowDeck 2 gives delta 2, and nowDeck becomes
    /// 4; choosing the current deck returns at once.
    /// </summary>
    public void ChangeDeck(int deckNum)
    {
        // Convert to base1 index
        int deltaDeck = deckNum + 1 - this.nowDeck;
        if (deltaDeck == 0) return;

        this.SwitchDeck(deltaDeck);
    }

    /// <summary>
    /// メイン確認チク
    /// </summary>
    private bool __checkMain(int slotNo,bool isCard=true)
    {
        // For cards, slot 1 always passes and other slots need main slot 1. For equipment, the
        // slot's own key must be present, so slot 2 with isCard false checks key 2.
        if(slotNo == 1 && isCard)
        {
            return true;
        }

        Dictionary<int, int> main_card = this.model.user_deck.getMainCard(this.nowDeck);
        if(null == main_card) return false;
        int check = slotNo;
        if(isCard)
        {
            check = 1;
        }
        if(main_card.ContainsKey(check))
        {
            return true;
        }

        return false;
    }
}
