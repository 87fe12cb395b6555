/*
 * Holds the user's EAs, the deck and the target deck and slot for the armament picker, and sends
 * the equip change to the server. SetEA rebuilds the slot's full card line-up from the deck, posts
 * it with the chosen armament in a single DECK_SET request, waits for the API manager to finish,
 * stores the error code in err and then calls the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using AW_GameDefine;
using AW_MasterDataClasses;
using AW_DataClasses;
using AW_API_PostCreate;
using QuavoVio;
using static QuavoVio.APIDefine;

public class AddArmorSelectModel : Model{
    
    public UserEnhancedArmament user_ea;
    public UserDeck user_deck;
    public int deck_no;
    public int slot_no;

    public AddArmorSelectModel(UserEnhancedArmament EAdata, UserDeck userDeck, int deckNo, int slotNo) {
        this.deck_no = deckNo;
        this.slot_no = slotNo;

        this.user_ea = EAdata;
        this.user_deck = userDeck;
    }

    public override void Clear() {
        this.user_ea = null;
        this.user_deck = null;
    }

    public IEnumerator SetEA(int user_ea_id, Action callback) {

        load_flg = false;
        int id = -1;

        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        // 現在セットされているカード
        Dictionary<int, int> deck_cards = this.user_deck.getDeckSlotCard(this.deck_no, this.slot_no);
        // Key 0 of the slot's card map is the main card and must be present; keys 1 to 4 are the
        // sub cards, and each missing key is sent as 0.
        int main_card = deck_cards[0];
        int[] sub_cards = new int[4];
        for (int i = 1; i <= 4; i++) {
            if (deck_cards.ContainsKey(i)) {
                sub_cards[i - 1] = deck_cards[i];
            }else{
                sub_cards[i - 1] = 0;
            }
        }

        // 現在セットされている装備品
        Dictionary<int, int> armars = this.user_deck.getEnhancedArmament(this.deck_no);
        int arm = user_ea_id;
        // Choosing the EA already in this slot sends 0 instead of its id; for example, if slot 2
        // holds 15, choosing 15 sends 0 and choosing 20 sends 20.
        if (armars.ContainsKey(this.slot_no) && armars[this.slot_no] == arm) {
            arm = 0;
        }

        // AP API実行
        APIManager.Instance.init(false);

        // POSTデータ取得（デッキの詳細情報）
        Dictionary<string, string> postData = PostCreate.PostDeckSet(user_id, uuid, this.deck_no, this.slot_no, main_card, sub_cards, arm);
        id = APIManager.Instance.CallStack(API_IDS.DECK_SET, postData);
        // Run前に全処理をStackしておく
        APIManager.Instance.CallRun(null, true, true);

        // Api通信が終わるまで待機
        while (!APIManager.Instance.isFinish()) { yield return null; }

        // 内容の受け取り
        int api_err = APIManager.Instance.isErr(id);

        // err is set before the callback runs so the callback can read the result.
        this.err = api_err;

        callback();
    }
}
