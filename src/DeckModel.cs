/*
 * Models one deck as a flat list of slot entries keyed by slot number and slot index, where index
 * 0 is the main card and higher indexes are sub cards. AddCard only writes a user card id into the
 * matching entry. SetName, SetPrincipal and SendSlot each record the kind of pending change and
 * then raise onFinishSend, so listeners run after the deck's state is updated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AW_API_PostCreate;
using QuavoVio;
using AW_MasterManager;

public class DeckModel : Model
{
    private int deck_no;
    private List<DeckUserCardModel> cards = new List<DeckUserCardModel>();
    private bool principal;
    private SendType sendType;
    public UnityEngine.Events.UnityEvent onFinishSend = new UnityEngine.Events.UnityEvent(); // raised when a change is ready to send

    public DeckModel(DeckModel origin) : base(origin)
    {
        if (origin == null) return;
        deck_no = origin.deck_no;
        principal = origin.principal;
        Name = origin.Name;
        // The copy gets fresh slot entries but a new, empty onFinishSend from the field
        // initializer, so listeners and the pending send kind are not carried over.
        cards = origin.cards.Select(x => new DeckUserCardModel(x)).ToList();
    }

    public DeckModel(int deckNum, string name)
    {
        deck_no = deckNum;
        Name = name;

        Init();
    }

    public int DeckNo
    {
        get { return deck_no; }
        set { deck_no = value; }
    }

    public bool Principal
    {
        get { return principal; }
        set { principal = value; }
    }

    internal DeckUserCardModel[] DeckUserCards
    {
        get { return cards.ToArray(); }
    }

    private int slotNumberToSend { get; set; }
    public string Name { get; protected set; }

    /// <summary>
    /// Adds, for each slot number from 1 to MAX_MAINCARDS, one main entry and MAX_SUBCARDS sub
    /// entries; with 3 and 2 that gives 9 entries. It never clears the list, so a second call adds
    /// duplicates.
    /// </summary>
    public void Init()
    {
        for (int i = 1; i <= Constants.MAX_MAINCARDS; i++)
        {
            for (int slotIndex = 0; slotIndex < 1 + Constants.MAX_SUBCARDS; ++slotIndex)
            {

                cards.Add(
                    new DeckUserCardModel(i, slotIndex)
                );
            }
        }
    }

    public void SetName(string name)
    {
        Name = name;
        sendType = SendType.Name;
        onFinishSend.Invoke();
    }

    public void SetPrincipal()
    {
        principal = true;
        sendType = SendType.MainDeck;
        onFinishSend.Invoke();
    }

    public List<DeckUserCardModel> GetPrincipalCards()
    {
        var principalCards = new List<DeckUserCardModel>();
        foreach (var card in cards)
        {
            if (card.SlotIndex == 0) principalCards.Add(card);
        }
        return principalCards;
    }

    private List<DeckUserCardModel> GetSubCards(DeckUserCardModel principal)
    {
        var info = from m in cards
                   where m.SlotNumber == principal.SlotNumber && m.SlotIndex != 0
                   select m;
        return info.ToList();
    }

    public void SendSlot(int slotnum)
    {
        this.slotNumberToSend = slotnum;
        this.sendType = SendType.Cards;
        onFinishSend.Invoke();
    }

    public void AddCard(DeckUserCardModel deckUserCard)
    {
        // First throws InvalidOperationException when no entry has this slot number and index;
        // with duplicates, only the first match changes.
        var card = (from x in cards where x.SlotNumber == deckUserCard.SlotNumber && x.SlotIndex == deckUserCard.SlotIndex select x).First();
        card.UserCardId = deckUserCard.UserCardId;
    }

    private enum SendType
    {
        Cards,
        MainDeck,
        Name
    }
}
