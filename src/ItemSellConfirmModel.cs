/// <summary>
/// Carries the items chosen for sale and their total price; models_ stays null when the given array
/// is empty.
/// </summary>
public class ItemSellConfirmModel : Model
{
    public ItemSellConfirmModel() { }

    public ItemSellConfirmModel(ItemSellSelectItemModel[] models, int price)
    {
        if (0 < models.Length) 
            models_ = models;
        TotalPrice = price;
    }

    public ItemSellSelectItemModel[] models_ { get; protected set; }
    public int TotalPrice { get; set; }
    public int PossessionNumber { get; protected set; }
}
