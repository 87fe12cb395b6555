/*
 * Overview model that adds three things to AddArmorModel: the deck slot index, the card being
 * referenced, and whether a tap selects an armament or shows its description.
 */
using KN_Account;

public class AddArmorOverviewModel : AddArmorModel
{
    public int SelectDeckIndex;
    public DeckUserCardModel referencedCard;
    public enum OperationTap
    {
        SelectArmor,
        ViewDescription
    }
    private OperationTap operation;

    public AddArmorOverviewModel(AddArmorOverviewModel origin) : base(origin)
    {
        if (origin == null) return;
        this.SelectDeckIndex = origin.SelectDeckIndex;
        // The referenced card is rebuilt through its copy constructor, while addarmors shares the
        // origin's array.
        this.referencedCard = new DeckUserCardModel(origin.referencedCard);
        this.operation = origin.operation;
        this.addarmors = origin.addarmors;

    }

    public AddArmorOverviewModel(OperationTap op, DeckUserCardModel refCard, int index) : base(null)
    {
        this.SelectDeckIndex = index;
        this.operation = op;
        this.referencedCard = refCard;
    }

    public OperationTap Operation
    {
        get { return this.operation; }
        set { this.operation = value; }
    }
}
