/*
 * Runs the screen where the player picks cards for one slot of one deck. Dispatch stores the
 * model, restores the saved sort settings and hooks up the param changer. Display then updates the
 * counter, sorts the user's cards and passes them to the grid together with the deck layout and
 * the card groups already used in the deck. A tap either places the card at a fixed index and
 * returns straight to the customize scene, or, when index_no is negative, places or unplaces it in
 * a sub slot and redraws in place. Every way back builds a CharacterCustomizeModel from the same
 * deck number, slot and card list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MainCharSelectionController : Controller<MainCharSelectionModel>, IView<MainCharSelectionModel> {
    MainCharSelectionModel model;

    public UserCardGridView grid;
    public SelectionCounterView SelectionCounter;

    public ParamChanger paramChanger;

    /// <summary>
    /// The sort setters also write these values to UserLoginManager, and Dispatch reads them back
    /// from there.
    /// </summary>
    AW_GameDefine.GameDefine.Card_Sort_Type sort_type;
    bool sort_isUpper = true;


    /// <summary>
    /// Listeners are added here, but model is set only by Dispatch, so taps depend on Dispatch
    /// having run first.
    /// </summary>
    void Start() {
        grid.SelectCard.AddListener(SelectCard);
        grid.SelectCardLong.AddListener(SelectCardLong);
    }

    /// <summary>
    /// Clears the model's data references and drops the model; CancelSubCardSelectionAll returns
    /// early when model is null.
    /// </summary>
    void OnDisable() {
        if(model != null){
            model.Clear();
        }
        model = null;
    }
	
    //カードをタップした時の挙動
    void SelectCard(int user_card_id) {
        Debug.Log("Tap Card:" + user_card_id);

        //指定インデックスへ配置する場合
        if (model.index_no >= 0) {
            // In fixed-index mode the card is written to index_no without checking what is already
            // there, and the screen leaves at once, so no redraw is needed.
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            model.user_deck.setCard(model.deck_no, model.slot_no, model.index_no, user_card_id);

            //カスタムメニューまで戻す
            UISceneManager.Instance.Back(1, new CharacterCustomizeModel(model.user_deck, model.user_cards, model.deck_no, model.slot_no), true, true, false);

        } else {
            //入れる場所を指定
            int selected_index = -1;
            //同じカードを選択していた場合はそこから外す動き
            Dictionary<int, int> deck_slot_cards = model.user_deck.getDeckSlotCard(model.deck_no, model.slot_no);
            //データが取れていないことはないと思うが、一応
            if (deck_slot_cards != null) {
                // Only slots 1 to 4 are searched; slot 0 holds the main card and is never
                // considered. With slots {0:10, 1:20, 3:30}, tapping card 40 finds the first gap
                // at slot 2 and places it there, while tapping card 30 stops at slot 3 and calls
                // setCard on the slot that already holds it.
                int rev_cnt = -1;
                for (int i = 1; i <= 4; i++) {
                    //同じカードが入っている場合はそことスロットが被るので外す
                    if (deck_slot_cards.ContainsKey(i)) {
                        if (deck_slot_cards[i] == user_card_id) {
                            selected_index = i;
                            break;
                        }
                    }

                    //同じカードが入っていない場合は空きスロットを探しておいて
                    else {
                        //最初の空きを取る
                        if (rev_cnt < 1) {
                            // rev_cnt starts at -1 and is at least 1 once set, so only the lowest
                            // empty slot is kept.
                            rev_cnt = i;
                        }
                    }
                }
                //追加の場合で外さない場合
                if (selected_index < 0 && rev_cnt > 0) {
                    selected_index = rev_cnt;
                }
            }
            //データがなかったら最初に与える
            else {
                // When there is no slot data, the card goes to slot 1. If all four slots are full
                // and none matches, selected_index stays -1, nothing is written and no sound
                // plays, but the redraw below still runs.
                selected_index = 1;

            }

            //可変の場合は装着・非装着のセット
            if (selected_index > 0 && selected_index <= 4) {
                //装着・引き抜き
                bool success = model.user_deck.setCard(model.deck_no, model.slot_no, selected_index, user_card_id);
                // The result of setCard only decides between the OK and cancel sounds.
                if (success) {
                    Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
                } else {
                    Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
                }
            }

            //デッキ情報の描画
            DrowSelectCounter(model);

            //一応ソートしなおして情報を更新しておく
            List<AW_DataClasses.UserCardList.CardList> cards = model.user_cards.Sort(sort_type, sort_isUpper);

            // The ignore list is rebuilt after the change, because it depends on which cards are
            // now in the deck.
            Dictionary<int, Dictionary<int, int>> decks2 = model.user_deck.getDeckCard(model.deck_no);
            List<int> ignore_list = __getIgnoreList(model);
            grid.ReDisplay(cards, decks2, ignore_list, model.deck_no, model.slot_no, model.index_no);
                           
        }
    }

    private void SelectCardLong(int user_card_id) {
        UISceneManager.Instance.Transition(UIScene.Id.CharacterDetails, new CharacterDetailsModel(user_card_id, false), true, string.Empty);
    }
    
    //データが送られてきた時に整形して指定したグリッドに投げる
    public override void Dispatch(MainCharSelectionModel data) {
        model = data;
        __SetSortType(UserLoginManager.Instance.DeckCardSortType);
        __SetSortUpper(UserLoginManager.Instance.DeckCardSortUpper);
        if (paramChanger != null) {
            // Gives the param changer SetParamText(ParamType) as its callback.
            paramChanger.Init(SetParamText);
        }

        Display(data);
    }


    public void Display(MainCharSelectionModel data) {
        //情報選択カウンタの更新
        DrowSelectCounter(data);

        //ソート
        List<AW_DataClasses.UserCardList.CardList> cards = data.user_cards.Sort(sort_type, sort_isUpper);

        //各信長を反映
        Dictionary<int, Dictionary<int, int>> decks = data.user_deck.getDeckCard(model.deck_no);

        List<int> ignore_list = __getIgnoreList(model);

        grid.Display(cards, decks, ignore_list, model.deck_no, model.slot_no, model.index_no);

        // Runs after grid.Display so the param text can be written to cells that already exist.
        if (paramChanger != null) {
            paramChanger.SetParam();
        }

    }

    public void SetParamText(ParamChanger.ParamType paramType) {
        // Passes all of the user's cards in dictionary order; the grid matches them to its own
        // cells.
        List<AW_DataClasses.UserCardList.CardList> user_Cards = this.model.user_cards.List.Values.ToList();
        SetParamText(user_Cards, paramType);
    }

    public void SetParamText(List<AW_DataClasses.UserCardList.CardList> user_card, ParamChanger.ParamType paramType) {
        grid.SetParamText(user_card, paramType);
    }
     
    public void DrowSelectCounter(MainCharSelectionModel data) {
        //選択できるタイミングは可変のみ
        if (model.index_no >= 0) {
            // Counting applies only in open-slot mode; in fixed-index mode the counter is hidden.
            SelectionCounter.gameObject.SetActive(false);

        } else {

            int cnt = 0;

            Dictionary<int,int> slot_cards = data.user_deck.getDeckSlotCard(data.deck_no,data.slot_no);
            //Slot0（基本カード）は必ずあるのでslot0以外があったら表示する
            if (slot_cards != null) {
                if (slot_cards.ContainsKey(0)) {
                    cnt = slot_cards.Count - 1;//0はカウントできないから
                } else {
                    cnt = slot_cards.Count;
                }
            }

            SelectionCounter.Display(cnt);
            SelectionCounter.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// In fixed-index mode the deck is changed only just before leaving, so user_deck is sent back.
    /// Otherwise tmp_user_deck, which was built from user_deck when the model was created, is sent
    /// in place of the deck that taps here have edited; AcceptCards sends the edited user_deck.
    /// </summary>
    public void OnBack() {

        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        if (model.index_no >= 0) {
            UISceneManager.Instance.Back(1, new CharacterCustomizeModel(model.user_deck, model.user_cards, model.deck_no, model.slot_no), true, true, false);
        } else {
            UISceneManager.Instance.Back(1, new CharacterCustomizeModel(model.tmp_user_deck, model.user_cards, model.deck_no, model.slot_no), true, true, false);
        }

    }

    public void AcceptCards() {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        UISceneManager.Instance.Back(1, new CharacterCustomizeModel(model.user_deck, model.user_cards, model.deck_no, model.slot_no), true, true, false);
    }
    
    /// <summary>
    /// Collects the card_group of every card in every slot of the current deck by looking it up in
    /// the card master, then removes duplicates, and the grid receives the result as ignore_list.
    /// Two cards of group 5 and one of group 7 give [5, 7]; a null deck gives an empty list.
    /// </summary>
    private List<int> __getIgnoreList(MainCharSelectionModel data) {
        List<int> ret = new List<int>();
        Dictionary<int, Dictionary<int, int>> decks = data.user_deck.getDeckCard(model.deck_no);
        if (decks != null) {
            //実際に今パーティに装着しているユーザーカードの基礎情報とそのグループを指摘している要素をリストに登録
            foreach (int key1 in decks.Keys) {
                foreach (int key2 in decks[key1].Keys) {
                    int card_master_id = data.user_cards.List[decks[key1][key2]].card_masters_id;
                    int card_group = AW_MasterManager.MasterManager.Instanse.CardMaster[card_master_id].card_group;
                    ret.Add(card_group);
                }
            }
            ret = ret.Distinct().ToList();
        }
        return ret;
    }

    /// <summary>
    /// Opens the sort popup with the current type number and the direction as 0 or 1, and its OK
    /// handler passes the chosen values to __UpdateSort.
    /// </summary>
    public void OnSort() {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
        UISceneManager.Instance.LocalTransition(UIScene.Id.CharacterSortPopup, new PopupModel((int)sort_type, System.Convert.ToInt32(sort_isUpper),
        new Dictionary<PopupModel.ComponentLabel, System.Action<PopupModel.Payload>>() { 
            { PopupModel.ComponentLabel.OkBt,(PopupModel.Payload payload) =>{
                __UpdateSort(payload.group1,payload.group2);
            } 
            }
        }), true, string.Empty);
    }

    /// <summary>
    /// The setters run before Display because Display sorts with the values they set.
    /// </summary>
    void __UpdateSort(int type, int upper) {
        //ソート情報更新してから全体更新
        __SetSortType(type);
        __SetSortUpper(upper);
        Display(model);
    }

    /// <summary>
    /// The numbers 1 to 8 select a sort type, and any other number, including 0, selects NONE. The
    /// raw number is still saved as given, so an unknown value is read back the next time Dispatch
    /// runs.
    /// </summary>
    void __SetSortType(int type) {
        switch (type) {
            case 1: this.sort_type = AW_GameDefine.GameDefine.Card_Sort_Type.OBTAIN; break;
            case 2: this.sort_type = AW_GameDefine.GameDefine.Card_Sort_Type.RARIY; break;
            case 3: this.sort_type = AW_GameDefine.GameDefine.Card_Sort_Type.LEVEL; break;
            case 4: this.sort_type = AW_GameDefine.GameDefine.Card_Sort_Type.HP; break;
            case 5: this.sort_type = AW_GameDefine.GameDefine.Card_Sort_Type.ATTACK; break;
            case 6: this.sort_type = AW_GameDefine.GameDefine.Card_Sort_Type.DEFENCE; break;
            case 7: this.sort_type = AW_GameDefine.GameDefine.Card_Sort_Type.AGILITY; break;
            case 8: this.sort_type = AW_GameDefine.GameDefine.Card_Sort_Type.FRIENDSHIP_POINT; break;
            default: this.sort_type = AW_GameDefine.GameDefine.Card_Sort_Type.NONE; break;
        }
        UserLoginManager.Instance.DeckCardSortType = type;
    }
    /// <summary>
    /// Only 0 sets descending order, and any other value, such as 2 or -1, sets true. The raw value
    /// is saved as given.
    /// </summary>
    void __SetSortUpper(int upper) {
        if (upper == 0) {
            this.sort_isUpper = false;
        } else {
            this.sort_isUpper = true;
        }
        UserLoginManager.Instance.DeckCardSortUpper = upper;
    }

    /// <summary>
    /// Works only in open-slot mode when deck data exists. For each filled slot other than 0 it
    /// calls setCard with the card already in that slot, which is the same call a tap on an already
    /// placed card makes, and then redraws the same way a tap does.
    /// </summary>
    public void CancelSubCardSelectionAll() {
        
        //model/view上でTaskカードだけ外す
        if (this.model == null) {
            return;
        }
        if (this.model.index_no >= 0) {
            return;
        }
        Dictionary<int, int> deck_slot_cards = this.model.user_deck.getDeckSlotCard(this.model.deck_no, this.model.slot_no);
        if (deck_slot_cards == null) {
            return;
        }
        foreach (KeyValuePair<int, int> sc in deck_slot_cards) {
            int slot = sc.Key;
            int user_card_id = sc.Value;
            //０はメインになるので退避
            if (slot == 0) {
                continue;
            }
            this.model.user_deck.setCard(this.model.deck_no, this.model.slot_no, slot, user_card_id);
        }

        //再描画すればよいかと
        DrowSelectCounter(this.model);
        //ソート
        List<AW_DataClasses.UserCardList.CardList> cards = this.model.user_cards.Sort(this.sort_type, this.sort_isUpper);
        //各信長を反映
        Dictionary<int, Dictionary<int, int>> decks = this.model.user_deck.getDeckCard(this.model.deck_no);
        List<int> ignore_list = __getIgnoreList(this.model);
        grid.ReDisplay(cards, decks, ignore_list, this.model.deck_no, this.model.slot_no, this.model.index_no);
    }
}
