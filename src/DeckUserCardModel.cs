/*
 * One position in a deck: a slot number, a slot index, the id of the user card placed there, and
 * an enhanced armor id. IsMain is computed from the slot index and is true only at index 0; it is
 * not read from the isMain field.
 */
using UnityEngine;
using QuavoVio;
public class DeckUserCardModel : Model
{
    private int slot_number;
    private int slot_index;
    private UserCardModel card;
    private int user_card_id;
    private bool isMain;
    private UserEnhancedArmorModel enhancedArmor;
    private int enhancedArmorId;

    public DeckUserCardModel(DeckUserCardModel origin) : base(origin)
    {
        if (origin == null) return;
        SlotNumber = origin.SlotNumber;
        SlotIndex = origin.SlotIndex;
        card = new UserCardModel(origin.card);
        user_card_id = origin.user_card_id;
        isMain = origin.IsMain;
        enhancedArmor = new UserEnhancedArmorModel(origin.enhancedArmor);
        enhancedArmorId = origin.enhancedArmorId;
    }

    public DeckUserCardModel()
        : base()
    {
    }

    /// <summary>
    /// Entries made here keep UserCardId 0 until DeckModel.AddCard writes an id into them.
    /// </summary>
    public DeckUserCardModel(int slotNumber, int slotIndex)
    {
        SlotIndex = slotIndex; SlotNumber = slotNumber;
    }

    public int SlotNumber
    {
        get { return slot_number; }
        set { slot_number = value; }
    }

    public int SlotIndex
    {
        get { return slot_index; }
        set { slot_index = value; }
    }

    public int UserCardId
    {
        get { return user_card_id; }
        set { user_card_id = value; }
    }

    public bool IsMain
    {
        get { return slot_index == 0; }
    }

    public int EnhancedArmorId
    {
        get { return enhancedArmorId; }
        set { enhancedArmorId = value; }
    }
}
