/*
 * Holds the deck and card lists for the slot being edited, plus the deck and slot numbers, and
 * sends that slot to the server. SetDeck reads the main card, the four sub cards and the slot's
 * enhanced armament. It sends zeros for the sub cards and armament when there is no main card. It
 * polls APIManager each frame until the call finishes, stores the error code in err and then runs
 * the callback. Clear drops only the two list references, not the deck and slot numbers.
 */
using AW_API_PostCreate;
using AW_Common;
using AW_DataClasses;
using AW_MasterManager;
using QuavoVio;
using static QuavoVio.APIDefine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterCustomizeModel : Model
{
    public UserDeck user_decks;
    public UserCardList user_cards;
    public int deck_no;
    public int slot_no;

    public CharacterCustomizeModel(UserDeck userDecks, UserCardList userCardList, int deckNo, int slotNo)
    {
        user_decks = userDecks;
        user_cards = userCardList;
        deck_no = deckNo;
        slot_no = slotNo;
    }

    public override void Clear()
    {
        user_decks = null;
        user_cards = null;
    }

    public IEnumerator SetDeck(Action callback)
    {
        load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        Dictionary<int, int> deck_cards = user_decks.getDeckSlotCard(deck_no, slot_no);

        int main_card = 0;
        if (deck_cards.ContainsKey(0))
        {
            main_card = deck_cards[0];
        }

        // For example, {0:0, 1:12} gives main_card 0, so sub_cards becomes [0,0,0,0] and arm is 0.
        int[] sub_cards = new int[4];
        for (int i = 1; i <= 4; i++)
        {
            if (deck_cards.ContainsKey(i) && main_card > 0)
            {
                sub_cards[i - 1] = deck_cards[i];
            }
            else
            {
                sub_cards[i - 1] = 0;
            }
        }

        Dictionary<int, int> armars = user_decks.getEnhancedArmament(deck_no);

        int arm = -1;

        if (armars.ContainsKey(slot_no) && main_card > 0)
        {
            arm = armars[slot_no];
        }
        else
        {
            arm = 0;
        }

		APIManager.Instance.init(false);
        Dictionary<string, string> postData =
			PostCreate.PostDeckSet(
				user_id,
				uuid,
				deck_no,
				slot_no,
				main_card,
				sub_cards,
				arm
			);

        id = APIManager.Instance.CallStack(
            API_IDS.DECK_SET,
            postData
			);

        APIManager.Instance.CallRun(null, true, true);

        // Waits one frame per loop, so the callback always runs on a frame after the call was
        // made.
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
		}

        int api_err = APIManager.Instance.isErr(id);
		err = api_err;

        callback();
		yield break;
    }
}
