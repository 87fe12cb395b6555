/*
 * Shows the user's cards as a grid for deck editing and marks each card by its place in the deck.
 * Display destroys the current cards and clones one card per user card, skipping group 800000000,
 * keyed by user card id. ReDisplay and SetParamText only touch cards that Display built. For each
 * card, __Setting works out whether it is a main or sub somewhere in the deck, whether it is the
 * selected entry and whether it must be grayed. It then applies the portrait, marker, state and
 * number badge. Taps are relayed as user card ids through the two events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class UserCardGridView : GridViewBase< MainCharSelectionModel >
{
    public class SelectCardEvent : UnityEvent< int > { } 
    public UserCardGridCard CardTemplate;
    public SelectCardEvent SelectCard = new SelectCardEvent();
    public SelectCardEvent SelectCardLong = new SelectCardEvent();
    /// <summary>
    /// Cards currently on screen, keyed by user card id. A duplicate id in the input list would
    /// make Add throw.
    /// </summary>
    private Dictionary<int, UserCardGridCard> cards = new Dictionary<int, UserCardGridCard>();

    protected override GridCardBase<MainCharSelectionModel> cardTemplate
    {
        get { return CardTemplate; }
    }

    public void Display(List<AW_DataClasses.UserCardList.CardList> user_cards
        , Dictionary<int, Dictionary<int, int> > deck_cards
        , List<int> ignoreList
        , int deckNo, int slotNo, int indexNo )
    {
        Clear();
        bool inti = (cards.Count == 0);

		//カードリストの作成
		foreach( AW_DataClasses.UserCardList.CardList user_card in user_cards ){
            int card_master_id = user_card.card_masters_id;
			//女神カードは表示しない
			if( 800000000 == AW_MasterManager.MasterManager.Instanse.CardMaster[card_master_id].card_group ){
			   
			} 
			else
			{
	        
				UserCardGridCard card = null;
                // The tap handlers capture this per-iteration copy of the user card id. Each card
                // therefore reports its own id and ignores the model argument.
                int masterId = user_card.user_cards_id;
	            if(inti)
				 {
 		            card = Utils.Clone<UserCardGridCard>(CardTemplate, cardOrigin, false, false);
                     card.OnTap.AddListener( delegate(MainCharSelectionModel m) {
                        SelectCard.Invoke(masterId);
                     });
                     card.OnLongTap.AddListener(delegate (MainCharSelectionModel m)
                     {
	                     SelectCardLong.Invoke(masterId);
                     });
                     cards.Add(masterId, card);
		         }
	            else
	            {
		           card = cards[masterId];
	            }

				// 設定処理
				__Setting( card, deck_cards, user_card, ignoreList, deckNo, slotNo, indexNo);
			}
		}
    }

    public void SetParamText( List<AW_DataClasses.UserCardList.CardList> user_cards, ParamChanger.ParamType  paramType )
    {

        foreach (var user_card in user_cards)
        {

            // Only cards built by Display are updated; ids without a grid card are skipped.
            if ( !cards.ContainsKey(user_card.user_cards_id) ) continue;
            
            var card = cards[user_card.user_cards_id];

            if (card != null)
            {
                string cardParam = string.Empty;
                // A parameter type without a case leaves the text empty, which hides the card's
                // label.
                switch (paramType)
                {
                    case ParamChanger.ParamType.Level: cardParam = user_card.level.ToString(); break;
                    //現在のHP
                    case ParamChanger.ParamType.Hp: cardParam = user_card.hp.ToString(); break;
                    case ParamChanger.ParamType.Atk: cardParam = user_card.atk.ToString(); break;
                    case ParamChanger.ParamType.Def: cardParam = user_card.def.ToString(); break;
                    case ParamChanger.ParamType.Vel: cardParam = user_card.spd.ToString(); break;
                    case ParamChanger.ParamType.FriendShip: cardParam = user_card.friendship.ToString(); break;
                    case ParamChanger.ParamType.Overlap: cardParam = user_card.overlap_count.ToString(); break;
                }
                card.SetParamText(cardParam);
            }
        }
    }

	public void ReDisplay( List<AW_DataClasses.UserCardList.CardList>user_cards
        , Dictionary<int, Dictionary<int, int> > deck_cards
        , List<int> ignoreList
        , int deckNo, int slotNo, int indexNo )
	{
        if( cards == null ) {
            return;
        }

        foreach(  AW_DataClasses.UserCardList.CardList user_card in user_cards )
        {
            // Refreshes state in place without recreating cards; user cards that Display did not
            // show are skipped.
            if ( cards.ContainsKey(user_card.user_cards_id) ) {
               __Setting( cards[user_card.user_cards_id], deck_cards, user_card, ignoreList, deckNo, slotNo, indexNo);
             }
        }
    }

	/// <summary>
	/// Reads deck_cards as slot number, then index, then user card id. Index 0 counts as the main
	/// and any other index as a sub.
	/// </summary>
	private void __Setting(
         UserCardGridCard cardView
        , Dictionary<int, Dictionary<int, int> > deck_cards
		, AW_DataClasses.UserCardList.CardList user_card
        , List<int> ignoreList
        , int deckNo, int slotNo, int indexNo )
    {
        // カードがデッキ編成中のスロットのメイン・サブに存在するかどうか
		bool top     = false;
        int  deckNum = -1;
        bool slotSet = false;  // デッキ編成中のスロット番号のどこかに入ってる
		UserCardGridCard.DispType dispType = UserCardGridCard.DispType.None;

        if ( deck_cards != null ) {
            // The inner break only leaves the current slot. A card found in several slots keeps
            // the marker of the last matching slot visited, while top, slotSet and deckNum change
            // only for slotNo.
            foreach(  int key_slot in deck_cards.Keys ) {
                foreach( int key_index in deck_cards[key_slot].Keys ) {
                    if (deck_cards[key_slot][key_index] == user_card.user_cards_id) {

                        if (key_index == 0) {
                            dispType = UserCardGridCard.DispType.Main;
                        } else {
                            dispType = UserCardGridCard.DispType.Sub;
                        }

                        if( key_slot  == slotNo ) {
                            slotSet = true;
                        }
                        // Top marks the card that sits exactly at the selected slot and index.
                        if( key_slot == slotNo  &&  key_index == indexNo ) {
                            top = true;
                        }
                        if( key_slot == slotNo ) {
                            deckNum = key_index;
                        }
                        break;
                    }
                }
            }
        }

		// 表示する
		bool gray = false;
		//禁止カードか？
        if ( (dispType != UserCardGridCard.DispType.None) && (top == false) )
        {
			gray = true;
        }
        // indexNoはメインの人が来る
        // メインでなく、Subタッチしてて、デッキにSubが有るのは全部グレーアウトする
        if( dispType == UserCardGridCard.DispType.Sub && indexNo < 0  && slotSet )
        {
            gray = false;
            top  = true;
        }
        //ここまでで、使われてないカード
        bool DisabledCard = ( dispType == UserCardGridCard.DispType.None )  && ( gray == false );

        // 使われていないメインの時は、使用不可グループも検索する
        if (DisabledCard)
        {

            // カードのcard_group検索
            gray = isNotUseGroup(user_card, ignoreList);
        }

        int cardMasterId = user_card.card_masters_id;

        // 表示
        cardView.Display(cardMasterId, dispType);
		// Gray takes priority over top. A card that is neither has its frame hidden and taps
		// enabled again.
		if ( gray ) {
			cardView.SetGray();
		}else if ( top ) {
			cardView.SetTop();
		}else {
			cardView.ResetGrayTop();
		}

        // メイン以外は数字　未使用のカードは少ない時もある
        if ( indexNo < 0 && deckNum > 0 ) {
		    cardView.SetNum( deckNum );
        } else {
		    cardView.UnsetNum ();
        }
    }

    /// <summary>
    /// Returns true for group 800000000 whatever the list holds. Otherwise it returns true only
    /// when the card's group appears in ignoreList, and a null list excludes no group.
    /// </summary>
    public bool isNotUseGroup(AW_DataClasses.UserCardList.CardList user_card, List<int> ignoreList) {
        bool not_use_group = false;
        int  card_id    = user_card.card_masters_id;
        int  card_group = AW_MasterManager.MasterManager.Instanse.CardMaster[card_id].card_group;
            
        // 女神カードは除外
        if( card_group == 800000000 ){
            return true;
        }

        // カードのグループで除外判定
        if( ignoreList != null ) {
                    
            foreach( int check_card_group in ignoreList) {
                if( card_group == check_card_group ) {
                    not_use_group = true;
                    break;
                }
            }
        }
        return not_use_group;
    }

    public override void Clear()
    {
        foreach( UserCardGridCard card in cards.Values )
        {
            // Destroys the card objects as well as forgetting them, so each Display starts from an
            // empty grid.
            UnityEngine.Object.Destroy(card.gameObject);
        }
        cards.Clear();
    }

    public void OnDisable()
    {
        Clear();
        // Asks Unity to unload assets that are no longer referenced once the cards are destroyed.
        Resources.UnloadUnusedAssets();
    }
}
