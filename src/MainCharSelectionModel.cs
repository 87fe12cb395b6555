/*
 * Holds the data passed to the card selection screen: the deck and card list used for requests, a
 * second deck built from the first at construction, and the deck, slot and index being edited. The
 * controller edits user_deck and, when leaving in open-slot mode, sends tmp_user_deck back
 * instead. A separate set of read-only properties is filled only by the copy constructor.
 */
using System.Collections.Generic;
using System.Linq;

public class MainCharSelectionModel : Model {
    //通信に使うやつら（ユーザーのデッキデータとカードの所持データ）
    public AW_DataClasses.UserDeck user_deck;
    public AW_DataClasses.UserDeck tmp_user_deck;
    public AW_DataClasses.UserCardList user_cards;

    //カスタマイズ指定情報
    public int deck_no;
    public int slot_no;
    //0以上の時は指定インデックスへ配置。負の時は空きスロットへ配置
    public int index_no;

    /// <summary>
    /// Copies only the interface properties, building new DeckUserCardModel and DeckModel objects
    /// from the origin's, and null arrays stay null. user_deck, user_cards and the three numbers
    /// are not copied, so they keep their defaults.
    /// </summary>
    public MainCharSelectionModel(MainCharSelectionModel origin) : base(origin) {
        if (origin == null) { return; }
        this.TargetDeckUserCards = origin.TargetDeckUserCards == null ? null : origin.TargetDeckUserCards.Select(x => new DeckUserCardModel(x)).ToArray();
        this.AlreadySelected = origin.AlreadySelected == null ? null : origin.AlreadySelected.Select(x => new DeckUserCardModel(x)).ToArray();
        this.TargetDeck = new DeckModel(origin.TargetDeck);
        this.SlotNumber = origin.SlotNumber;
        this.SlotIndex = origin.SlotIndex;
	}

    private Dictionary<int, int> loadId = new Dictionary<int, int>();
    private enum loadApi{
        user_cards
    }


    public MainCharSelectionModel(
        AW_DataClasses.UserDeck user_deck,
        AW_DataClasses.UserCardList user_cards,
        int deck_no,
        int slot_no,
        int index_no) {

        this.user_deck = user_deck;
        this.deck_no = deck_no;
        this.slot_no = slot_no;
        this.index_no = index_no;
        this.user_cards = user_cards;

        // Built from user_deck before any tap edits it; OnBack sends it back in open-slot mode.
        this.tmp_user_deck = new AW_DataClasses.UserDeck(user_deck);
    }



	#region インターフェース
    public DeckUserCardModel[] TargetDeckUserCards { get; private set; }
    public DeckUserCardModel[] AlreadySelected { get; private set; }
    public DeckModel TargetDeck { get; protected set; }
    public int SlotNumber { get; protected set; }
    public int SlotIndex { get; protected set; }
    #endregion

    
    /// <summary>
    /// Drops the three data references; the numbers and the properties are kept.
    /// </summary>
    public override void Clear() {
        user_deck = null;
        tmp_user_deck = null;
        user_cards = null;
    }
}
