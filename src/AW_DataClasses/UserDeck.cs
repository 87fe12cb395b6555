/*
 * Holds a user's card decks, built from server-style data or copied from another instance, and
 * lets callers read and edit them. Each deck is keyed by deck number and holds up to three slots,
 * and each slot maps an index (0 is the main card, 1 to 4 the subs) to a user card ID plus one
 * enhanced armament ID. Edits go straight into the shared nested dictionaries, so readers see
 * changes at once. setCard and the single-slot recommendation setter raise the change flag that
 * OnChange reports.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AW_MasterManager;

namespace AW_DataClasses
{
    /// <summary>
    /// ユーザーデッキ情報
    /// </summary>
    public class UserDeck
    {
        /// <summary>
        /// Slot numbers 1 to 3, matching the keys the constructor and the whole-deck recommendation
        /// use for slotInfo.
        /// </summary>
        public enum SlotNo
        {
            slot1 = 1,
            slot2,
            slot3,
        }
        
        /// <summary>
        /// Index numbers inside a slot: 0 is the main card and 1 to 4 are subs, matching the
        /// constructor's index loop.
        /// </summary>
        public enum IndexNo
        {
            Main = 0,
            Sub1,
            Sub2,
            Sub3,
            Sub4,
        }

        /// <summary>
        /// One filled position; slot_num and slot_index repeat the keys under which the entry is
        /// stored.
        /// </summary>
        public struct deckIndex
        {
            //スロット番号 1～3
            public int slot_num;
            //インデックス 0-4
            public int slot_index;
            //ユーザーカードID
            public int user_cards_id;
        }

        /// <summary>
        /// Because this is a struct holding a dictionary, copies of it still share indexInfo, so
        /// adding to or clearing a copy's indexInfo changes the stored slot.
        /// </summary>
        public struct deckSlot
        {
            //スロット番号 1～3
            public int slot_num;
            //保留
            public int user_ea_id;
            //インデックス情報
            public Dictionary<int,deckIndex> indexInfo;
        }

        /// <summary>
        /// A value type: reading decks[n] gives a copy, but the copy's slotInfo is the same
        /// dictionary object, which is why the setters can edit slots in place and only setDeckName
        /// has to replace the whole entry.
        /// </summary>
        public struct deck
        {
            //デッキ番号 1～5
            public int deck_no;
            //デッキ名
            public string name;
            //スロット情報
            public Dictionary<int,deckSlot> slotInfo;
        }

        /// <summary>
        /// Set to true by setCard and the single-slot setRecommendCard; copied by the copy
        /// constructor.
        /// </summary>
        private bool _onChange;

        //デッキは1~5
        private Dictionary<int,deck> decks;

        /// <summary>
        /// Builds decks 1 to 5 from three lists of dictionaries: "user_decks" gives names,
        /// "user_deck_cards" gives card placements and the optional "user_deck_enhanced_armaments"
        /// gives armament IDs. If either required key is missing or null, it returns early with an
        /// empty deck table.
        /// </summary>
        public UserDeck(Dictionary<string,object>data)
        {
            List<object> user_deck = null;
            List<object> user_deck_card = null;
            List<object> user_deck_ea = null;

            _onChange = false;
            // Created before the early returns, so every getter can use an empty table instead of
            // null.
            decks = new Dictionary<int, deck>();

            //ユーザーデッキ
            if (data.ContainsKey("user_deck_cards"))
            {
                if (data["user_deck_cards"] == null)
                {
                    return;
                }
                user_deck_card = (List<object>)data["user_deck_cards"];
            }
            else
            {
                return;
            }

            //ユーザーデッキの名前
            if (data.ContainsKey("user_decks"))
            {
                if (data["user_decks"] == null)
                {
                    return;
                }
                user_deck = (List<object>)data["user_decks"];
            }
            else
            {
                return;
            }

            //保留
            if (data.ContainsKey("user_deck_enhanced_armaments"))
            {
                // The armament list is optional; when it is absent, every slot keeps armament ID
                // 0.
                if (data["user_deck_enhanced_armaments"] != null)
                {
                    user_deck_ea = (List<object>)data["user_deck_enhanced_armaments"];
                }
            }

            decks = new Dictionary<int, deck>();

            //デッキデータを作成
            for (int deck_no = 1; deck_no <= 5; deck_no++)
            {
                bool name = false;
                bool slot = false;
                bool index = false;

                deck userDeck;
                userDeck.deck_no = deck_no;
                userDeck.name = string.Empty;
                //存在するなら名前を設定する
                foreach (object d in user_deck)
                {
                    // The first name entry whose deck_no matches wins; later duplicates are
                    // ignored.
                    Dictionary<string,object> tmp = (Dictionary<string,object>)d;
                    if (Convert.ToInt32(tmp["deck_no"]) == deck_no)
                    {
                        userDeck.deck_no = deck_no;
                        userDeck.name = tmp["name"].ToString();
                        name = true;
                        break;
                    }
                }

                //デッキ名がないならここで終了
                if (name == false)
                {
                    // A deck number with no name entry is left out of the table completely, even
                    // if card rows exist for it.
                    continue;
                }

                userDeck.slotInfo = new Dictionary<int, deckSlot>();

                //スロット数
                for (int slotNo = 1; slotNo <= 3; slotNo++)
                {
                    deckSlot _deckSlot;
                    // Starts each slot with no cards and armament 0; both flags are reset per
                    // slot, so one slot's data cannot keep the next one alive.
                    _deckSlot.indexInfo = new Dictionary<int, deckIndex>();
                    _deckSlot.user_ea_id = 0;

                    index = false;
                    slot = false;

                    //インデックスごとに作る
                    for (int indexNo = 0; indexNo <= 4; indexNo++)
                    {
                        deckIndex _deckIndex;
                        // A linear search of all card rows for every deck, slot and index (5 × 3 ×
                        // 5 = 75 passes); the first matching row fills the position and later
                        // duplicates are skipped.
                        foreach (object u in user_deck_card)
                        {
                            //ユーザーデッキのカード情報
                            Dictionary<string, object> _card = (Dictionary<string, object>)u;

                            //ユーザーカードIDがなければ抜ける
                            if (Convert.ToInt32(_card["user_cards_id"]) < 1)
                            {
                                // Rows whose user card ID is 0 or negative mark empty positions
                                // and are never stored.
                                continue;
                            }

                            int deckNo = Convert.ToInt32(_card["deck_no"]);
                            int slotnumber = Convert.ToInt32(_card["slot_number"]);
                            int slotindex = Convert.ToInt32(_card["slot_index"]);

                            if (deck_no == deckNo && slotNo == slotnumber && indexNo == slotindex)
                            {
                                _deckIndex.slot_num = slotnumber;
                                _deckIndex.slot_index = slotindex;
                                _deckIndex.user_cards_id = Convert.ToInt32(_card["user_cards_id"]);
                                index = true;
                                _deckSlot.indexInfo.Add(slotindex, _deckIndex);
                                break;
                            }
                        }
                    }

                    // Unlike the card search, this loop does not break, so if several rows match
                    // the same deck and slot, the last one's armament ID is kept.
                    if (user_deck_ea != null)
                    {
                        foreach (object u in user_deck_ea)
                        {
                            //兵装情報
                            Dictionary<string, object> ea = (Dictionary<string, object>)u;

                            //ユーザー兵装IDがなければ飛ばす
                            if (Convert.ToInt32(ea["user_enhanced_armaments_id"]) < 1)
                            {
                                continue;
                            }

                            int deckNo = Convert.ToInt32(ea["deck_no"]);
                            int slotnumber = Convert.ToInt32(ea["slot_number"]);
                            if (deck_no == deckNo && slotNo == slotnumber)
                            {
                                _deckSlot.user_ea_id = Convert.ToInt32(ea["user_enhanced_armaments_id"]);
                                slot = true;
                            }
                        }
                    }
                    
                    // A slot is stored only if it has at least one card or an armament, so
                    // slotInfo can have gaps; a named deck with nothing in it keeps an empty
                    // slotInfo.
                    if (slot || index)
                    {
                        _deckSlot.slot_num = slotNo;
                        userDeck.slotInfo.Add(slotNo, _deckSlot);
                    }
                }

                decks.Add(deck_no, userDeck);
            }
        }

		/// <summary>
		/// Copy constructor that rebuilds every dictionary level, so edits to the new instance do
		/// not reach the source. A null source leaves decks null; getDeckUseCardsAll checks for
		/// that, and the other getters do not.
		/// </summary>
		public UserDeck(UserDeck data)
		{
			if (data == null) 
            {
				return;
			}

            decks = new Dictionary<int, deck>();
            foreach (int deckNo in data.Decks.Keys)
            {
                deck userDeck;
                userDeck.deck_no = data.Decks[deckNo].deck_no;
                userDeck.name = data.Decks[deckNo].name;
                userDeck.slotInfo = new Dictionary<int, deckSlot>();

                foreach (int slotNo in data.Decks[deckNo].slotInfo.Keys)
                {
                    deckSlot userdeckSlot;
                    userdeckSlot.slot_num = data.Decks[deckNo].slotInfo[slotNo].slot_num;
                    userdeckSlot.user_ea_id = data.Decks[deckNo].slotInfo[slotNo].user_ea_id;
                    userdeckSlot.indexInfo = new Dictionary<int, deckIndex>();
                    foreach (int indexNo in data.Decks[deckNo].slotInfo[slotNo].indexInfo.Keys)
                    {
                        deckIndex deckindex;
                        deckindex.slot_index = data.Decks[deckNo].slotInfo[slotNo].indexInfo[indexNo].slot_index;
                        deckindex.slot_num = data.Decks[deckNo].slotInfo[slotNo].indexInfo[indexNo].slot_num;
                        deckindex.user_cards_id = data.Decks[deckNo].slotInfo[slotNo].indexInfo[indexNo].user_cards_id;

                        userdeckSlot.indexInfo.Add(indexNo, deckindex);
                    }

                    userDeck.slotInfo.Add(slotNo, userdeckSlot);
                }

                decks.Add(deckNo, userDeck);
            }
            // The change flag is copied too, so a copy of an edited deck still reports OnChange.
            _onChange = data.OnChange;
		}

        /// <summary>
        /// Returns the live internal table, not a copy, so a caller that edits it changes this
        /// object.
        /// </summary>
        public Dictionary<int, deck> Decks
        {
            get
            {
                return decks;
            }
        }

        public bool OnChange
        {
            get
            {
                return _onChange;
            }
        }

        /// <summary>
        /// デッキ情報取得
        /// slot<indexNo<UserカードID>>
        /// </summary>
		public Dictionary<int,Dictionary<int,int>> getDeckCard(int deckNo)
        {
            // Returns slot → (index → user card ID); null for an unknown deck. Slots with no
            // entries still appear with an empty inner map.
            if (!this.decks.ContainsKey(deckNo))
            {
                return null;
            }
            if (this.decks[deckNo].slotInfo == null)
            {
                return null;
            }

			// The result is made of new dictionaries, so callers can change it without touching
			// the deck.
			Dictionary<int, Dictionary<int, int>> data = new Dictionary<int, Dictionary<int, int>>();
            deck _deck = this.decks[deckNo];
            foreach (int slotNo in _deck.slotInfo.Keys)
            {
                if (_deck.slotInfo[slotNo].indexInfo == null)
                {
                    continue;
                }

                Dictionary<int, int> tmp = new Dictionary<int, int>();
                foreach (int indexNo in _deck.slotInfo[slotNo].indexInfo.Keys)
                {
                    deckIndex info = _deck.slotInfo[slotNo].indexInfo[indexNo];
                    tmp.Add(indexNo, info.user_cards_id);
                }
                data.Add(slotNo, tmp);
            }

            return data;
        }

        /// <summary>
        /// デッキのスロット情報を取得
        /// indexNo<UserカードID>
        /// </summary>
        public Dictionary<int, int> getDeckSlotCard(int deckNo,int slotNo)
        {
            // Returns index → user card ID for one slot, or null if the deck or slot does not
            // exist; the result is a new dictionary.
            if (!this.decks.ContainsKey(deckNo))
            {
                return null;
            }
            if (!this.decks[deckNo].slotInfo.ContainsKey(slotNo))
            {
                return null;
            }
            if (this.decks[deckNo].slotInfo[slotNo].indexInfo == null)
            {
                return null;
            }

            Dictionary<int, int> data = new Dictionary<int, int>();

            foreach (int indexNo in this.decks[deckNo].slotInfo[slotNo].indexInfo.Keys)
            {
                deckIndex info = this.decks[deckNo].slotInfo[slotNo].indexInfo[indexNo];
                data.Add(indexNo, info.user_cards_id);
            }
            return data;
        }

        /// <summary>
        /// Returns -1 when the deck, slot or index is absent; otherwise returns the stored ID,
        /// which is at least 1 for entries built by the constructor.
        /// </summary>
        public int getDeckSlotIndexCard(int deckNo, int slotNo,int indexNo = 0) // index 0: the slot's main card
        {
            if (!this.decks.ContainsKey(deckNo))
            {
                return -1;
            }
            if (!this.decks[deckNo].slotInfo.ContainsKey(slotNo))
            {
                return -1;
            }
            if (!this.decks[deckNo].slotInfo[slotNo].indexInfo.ContainsKey(indexNo))
            {
                return -1;
            }
            return this.decks[deckNo].slotInfo[slotNo].indexInfo[indexNo].user_cards_id;
        }

        /// <summary>
        /// デッキ取得
        /// </summary>
        public Dictionary<int, int> getMainCard(int deckNo)
        {
            // Returns slot → main card ID. Slots with no index-0 entry are left out, so a deck
            // whose slots hold only subs gives an empty map rather than null.
            if (!this.decks.ContainsKey(deckNo))
            {
                return null;
            }
            if (this.decks[deckNo].slotInfo == null)
            {
                return null;
            }

            Dictionary<int, int> data = new Dictionary<int, int>();
            foreach (int slotNo in this.decks[deckNo].slotInfo.Keys)
            {
                if (!this.decks[deckNo].slotInfo[slotNo].indexInfo.ContainsKey(0))
                {
                    continue;
                }

                data.Add(slotNo, this.decks[deckNo].slotInfo[slotNo].indexInfo[0].user_cards_id);
            }
            return data;
        }

        /// <summary>
        /// 名称取得
        /// </summary>
        public string getDeckName(int deckNo)
        {
            // An unknown deck gives an empty string, the same value a deck created by setCard or
            // setRecommendCard without a name has.
            if (!this.decks.ContainsKey(deckNo))
            {
                return string.Empty;
            }
            return this.decks[deckNo].name;
        }


        /// <summary>
        /// 兵装情報取得
        /// </summary>
        public Dictionary<int, int> getEnhancedArmament(int deckNo)
        {
            // Returns slot → armament ID for every stored slot; slots without an armament map to
            // 0, and slots that are not stored do not appear.
            if (!this.decks.ContainsKey(deckNo))
            {
                return null;
            }
            if (this.decks[deckNo].slotInfo == null)
            {
                return null;
            }
            Dictionary<int, int> data = new Dictionary<int, int>();

            foreach (int slotNo in this.decks[deckNo].slotInfo.Keys)
            {
                data.Add(slotNo, this.decks[deckNo].slotInfo[slotNo].user_ea_id);
            }
            return data;
        }

        /// <summary>
        /// 兵装情報取得
        /// </summary>
        public int getEnhancedArmament(int deckNo, int slotNo)
        {
            // Returns -1 when the deck or slot is missing, and 0 when the slot exists but has no
            // armament.
            if (!this.decks.ContainsKey(deckNo))
            {
                return -1;
            }
            if (!this.decks[deckNo].slotInfo.ContainsKey(slotNo))
            {
                return -1;
            }
            return this.decks[deckNo].slotInfo[slotNo].user_ea_id;
        }

        /// <summary>
        /// 使用しているユーザーカードIDリストを取得
        /// </summary>
        public List<int> getDeckUseCards(int deckNo)
        {

            // Flattens one deck's card IDs in dictionary order; an ID placed twice appears twice.
            if (!this.decks.ContainsKey(deckNo))
            {
                return null;
            }
            if (this.decks[deckNo].slotInfo == null)
            {
                return null;
            }

            List<int> data = new List<int>();
            deck _deck = this.decks[deckNo];
            foreach (int slotNo in _deck.slotInfo.Keys)
            {
                if (_deck.slotInfo[slotNo].indexInfo == null)
                {
                    continue;
                }

                foreach (int indexNo in _deck.slotInfo[slotNo].indexInfo.Keys)
                {
                    deckIndex info = _deck.slotInfo[slotNo].indexInfo[indexNo];
                    data.Add(info.user_cards_id);
                }
            }
            return data;
        }
        
        /// <summary>
        /// デッキが使用しているユーザーカードID全部取得する
        /// </summary>
        /// <returns></returns>
        public List<int> getDeckUseCardsAll()
        {

            // Null only when the instance came from the copy constructor with a null source;
            // otherwise it gives card IDs across all decks, with repeats kept when a card sits in
            // several decks.
            if (this.decks == null)
            {
                return null;
            }
            

            List<int> data = new List<int>();
            foreach (int deckNo in this.decks.Keys)
            {
                if (this.decks[deckNo].slotInfo == null)
                {
                    continue;
                }

                deck _deck = this.decks[deckNo];
                foreach (int slotNo in _deck.slotInfo.Keys)
                {
                    if (_deck.slotInfo[slotNo].indexInfo == null)
                    {
                        continue;
                    }

                    foreach (int indexNo in _deck.slotInfo[slotNo].indexInfo.Keys)
                    {
                        deckIndex info = _deck.slotInfo[slotNo].indexInfo[indexNo];
                        data.Add(info.user_cards_id);
                    }
                }
            }
            return data;
            
        }

        /// <summary>
        /// 名称を設定
        /// </summary>
        public void setDeckName(string name, int deckNo)
        {
            // An unknown deck is ignored, so this cannot create a deck; it also leaves the change
            // flag as it is.
            if (!this.decks.ContainsKey(deckNo))
            {
                return;
            }
            // The indexer returns a copy of the struct, so the name cannot be assigned in place; a
            // new struct that shares the old slotInfo replaces the entry.
            deck _deck;
            _deck.deck_no = deckNo;
            _deck.name = name;
            _deck.slotInfo = this.decks[deckNo].slotInfo;

            //上書き
            this.decks.Remove(deckNo);
            this.decks.Add(deckNo, _deck);
        }

        /// <summary>
        /// カード情報を切り替える
        /// true:足りなかった
        /// false:入れ替え
        /// </summary>
        public bool setCard(int deckNo,int slotNo,int indexNo,int user_card_id)
		{
			// Returns true only when the card fills a position that was empty in an existing slot;
			// every other path returns false.
			bool apNG = false;

			deckIndex newIndex;
            newIndex.slot_index = indexNo;
            newIndex.slot_num = slotNo;
            newIndex.user_cards_id = user_card_id;
            // A missing deck or slot is created on the spot with an empty name and armament 0.
            if (decks.ContainsKey(deckNo))
			{
				if (decks[deckNo].slotInfo.ContainsKey(slotNo))
				{
					// When the index is occupied, this works as a toggle: placing the same ID
					// again takes it out, and a different ID replaces it.
					if (decks[deckNo].slotInfo[slotNo].indexInfo.ContainsKey(indexNo))
					{
						apNG = false;
						//カードを切り替える
						//もしあるUserカードIDと等しいならそのインデックスを削除
						if (decks[deckNo].slotInfo[slotNo].indexInfo[indexNo].user_cards_id == user_card_id)
						{
							decks[deckNo].slotInfo[slotNo].indexInfo.Remove(indexNo);

							//メインを見つけて選挙したらインデックスにあるの全部削除
							if (indexNo == 0)
							{
								// For example, setCard(1, 2, 0, 57) when slot 2's index 0 already
								// holds 57 empties all five positions of slot 2 and returns false;
								// removing a sub only drops that one index.
								decks[deckNo].slotInfo[slotNo].indexInfo.Clear();
							}
						}
						//いないなら変更
						else
						{
							// The old entry is removed first because Dictionary.Add throws on a
							// key that already exists.
							decks[deckNo].slotInfo[slotNo].indexInfo.Remove(indexNo);
							decks[deckNo].slotInfo[slotNo].indexInfo.Add(indexNo, newIndex);
						}
					}
					else
					{
						apNG = true;

                        decks[deckNo].slotInfo[slotNo].indexInfo.Add(indexNo, newIndex);
                    }
				}
				//ない
				else
				{
					deckSlot newSlot;
                    newSlot.slot_num = slotNo;
                    newSlot.user_ea_id = 0;
                    newSlot.indexInfo = new Dictionary<int, deckIndex>();
					newSlot.indexInfo.Add(indexNo,newIndex);
                    decks[deckNo].slotInfo.Add(slotNo, newSlot);
				}
			}
			else
			{
				deck newDeck;
                newDeck.deck_no = deckNo;
                newDeck.name = string.Empty;
                newDeck.slotInfo = new Dictionary<int, deckSlot>();

                deckSlot newSlot;
                newSlot.slot_num = slotNo;
                newSlot.user_ea_id = 0;
                newSlot.indexInfo = new Dictionary<int, deckIndex>();
				newSlot.indexInfo.Add(indexNo,newIndex);

                newDeck.slotInfo.Add(slotNo,newSlot);

                decks.Add(deckNo, newDeck);
			}

            //デッキ情報が更新された
            _onChange = true;
            // Every path, including removals, has set the change flag before this point.
            return apNG;
		}

        /// <summary>
        /// お勧めを設定する
        /// </summary>
        public void setRecommendCard(int deckNo, int slotNo,List<UserCardList.CardList> cards)
        {
            //既にスロット情報があるか
            if (this.decks.ContainsKey(deckNo))
            {
                // An existing slot keeps its armament ID; only its card positions are replaced.
                if (this.decks[deckNo].slotInfo.ContainsKey(slotNo))
                {
                    // Cleared even when cards is null, so a null list empties the slot.
                    this.decks[deckNo].slotInfo[slotNo].indexInfo.Clear();

                    if (cards != null)
                    {
                        for (int i = 0; i < cards.Count; i++)
                        {
                            deckIndex dIndex;
                            dIndex.slot_index = i;
                            dIndex.slot_num = slotNo;
                            dIndex.user_cards_id = cards[i].user_cards_id;
                            this.decks[deckNo].slotInfo[slotNo].indexInfo.Add(i, dIndex);

                            // The check comes after Add, so at most five cards (indices 0 to 4)
                            // are stored and any further cards are ignored; for example, seven
                            // cards fill 0 to 4 and drop the last two.
                            if (i >= 4)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A new slot starts with armament 0 and takes the same first-five-cards rule.
                    deckSlot newSlot;
                    newSlot.slot_num = slotNo;
                    newSlot.user_ea_id = 0;
                    newSlot.indexInfo = new Dictionary<int, deckIndex>();
                    if (cards != null)
                    {
                        for (int i = 0; i < cards.Count; i++)
                        {
                            deckIndex dIndex;
                            dIndex.slot_index = i;
                            dIndex.slot_num = slotNo;
                            dIndex.user_cards_id = cards[i].user_cards_id;
                            newSlot.indexInfo.Add(i, dIndex);
                            if (i >= 4)
                            {
                                break;
                            }
                        }
                    }
                    this.decks[deckNo].slotInfo.Add(slotNo, newSlot);
                }
            }
            else
            {
                // A missing deck is created with an empty name, and only this one slot is stored.
                deck newDeck;
                newDeck.deck_no = deckNo;
                newDeck.name = string.Empty;
                newDeck.slotInfo = new Dictionary<int, deckSlot>();
                deckSlot newSlot;
                newSlot.slot_num = slotNo;
                newSlot.user_ea_id = 0;
                newSlot.indexInfo = new Dictionary<int, deckIndex>();

                if (cards != null)
                {
                    for (int i = 0; i < cards.Count; i++)
                    {
                        deckIndex dIndex;
                        dIndex.slot_index = i;
                        dIndex.slot_num = slotNo;
                        dIndex.user_cards_id = cards[i].user_cards_id;
                        newSlot.indexInfo.Add(i, dIndex);

                        if (i >= 4)
                        {
                            break;
                        }
                    }
                }

                newDeck.slotInfo.Add(slotNo, newSlot);
                this.decks.Add(deckNo, newDeck);
            }
            //デッキ情報が更新された
            _onChange = true;
        }

        /// <summary>
        /// お勧めを設定する
        /// </summary>
        public void setRecommendCard(int deckNo,  List<UserCardList.CardList> cards)
        {
            // The armament IDs are read before the deck is torn down, so the rebuilt slots keep
            // them.
            Dictionary<int,int> ea = this.getEnhancedArmament(deckNo);

            // Default name for a deck that does not exist yet; an existing deck keeps its own
            // name.
            string name = "デッキ" + deckNo ;

            //既にスロット情報があるか
            if (this.decks.ContainsKey(deckNo))
            {
                name = this.decks[deckNo].name;

                if (this.decks[deckNo].slotInfo != null)
                {
                    //スロット削除
                    foreach (int slotNum in this.decks[deckNo].slotInfo.Keys)
                    {
						this.decks[deckNo].slotInfo[slotNum].indexInfo.Clear();
                    }
					this.decks[deckNo].slotInfo.Clear();
				}
				// The old entry is removed so the rebuilt deck can be added under the same key.
				this.decks.Remove (deckNo);
            }



            // cardCount is the next unused position in cards; the list is read in order, packing
            // the slots from the front.
            int cardCount = 0;

            //詰めるように持たないといかん
            deck newDeck;
            newDeck.deck_no = deckNo;
            newDeck.name = name;
            newDeck.slotInfo = new Dictionary<int, deckSlot>();

            // All three slots are always created, even if they end up empty.
            for (int slotNum = 1; slotNum <= 3; slotNum++)
            {
                deckSlot newSlot;
                newSlot.slot_num = slotNum;

                newSlot.user_ea_id = 0;
                //兵装
                if (ea != null)
                {
                    if (ea.ContainsKey(slotNum))
                    {
                        newSlot.user_ea_id = ea[slotNum];
                    }
                }

                newSlot.indexInfo = new Dictionary<int, deckIndex>();

                //まずメインを配置
                if (cardCount < cards.Count)
                {
                    // The first pass gives each slot a main card: cards 0, 1 and 2 go to index 0
                    // of slots 1, 2 and 3.
                    UserCardList.CardList card = cards[cardCount];

                    //メイン
                    deckIndex Index_1;
                    Index_1.slot_index = 0;
                    Index_1.slot_num = slotNum;
                    Index_1.user_cards_id = card.user_cards_id;
                    newSlot.indexInfo.Add(0, Index_1);

                    cardCount++;
                }

                newDeck.slotInfo.Add(slotNum, newSlot);
            }

            //配置1回目
            for (int indexNum = 1; indexNum <= 4; indexNum++)
            {
                // Remaining cards are dealt across the slots one index level at a time. With 5
                // cards, cards 3 and 4 land at index 1 of slots 1 and 2; with 15 cards every
                // position is filled, and any more are left unused.
                for (int slotNum = 1; slotNum <= 3; slotNum++)
                {
                    // newSlot is a struct copy, but its indexInfo is the same dictionary as the
                    // stored slot's, so the Add below reaches the deck.
                    deckSlot newSlot = newDeck.slotInfo[slotNum];

                    //もうカードがもうないなら抜ける
                    if (cardCount >= cards.Count)
                    {
                        // This only leaves the inner loop; each later outer pass breaks here
                        // straight away.
                        break;
                    }
                    UserCardList.CardList card = cards[cardCount];

                    //子
                    deckIndex Index;
                    Index.slot_index = indexNum;
                    Index.slot_num = slotNum;
                    Index.user_cards_id = card.user_cards_id;
                    newSlot.indexInfo.Add(indexNum, Index);
                    cardCount++;
                }
            }

            // This rebuild does not change the change flag.
            this.decks.Add(deckNo, newDeck);
        }

        /// <summary>
        /// 使用しているユーザーカードIDを無視する
        /// </summary>
		public List<int> getIgnore(int deckNo,int slotNo)
        {
            // Returns a new list even for an unknown deck or a null slotInfo, so callers never
            // receive null.
            List<int> data = new List<int>();
			if (!this.decks.ContainsKey(deckNo)) 
            {
				return data;
			}

            if (this.decks[deckNo].slotInfo == null)
            {
                return data;
            }

			// Collects the card IDs placed in every other slot of the deck, skipping slotNo, which
			// may not exist.
			foreach (int sn in this.decks[deckNo].slotInfo.Keys) {
				if (slotNo == sn) {
					continue;
				}
				if (this.decks [deckNo].slotInfo [sn].indexInfo == null) {
					continue;
				}
				// Both main and sub cards are included, and repeats are kept.
				foreach (deckIndex ii in this.decks[deckNo].slotInfo[sn].indexInfo.Values)
				{
					data.Add(ii.user_cards_id);
				}
			}
            return data;
        }
    }


}
