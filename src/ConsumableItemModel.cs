/*
 * Item data with a current and a maximum quantity; neither setter checks that the quantity stays
 * within zero and the maximum. Copies take both values after the base item fields.
 */
using UnityEngine;

[System.Serializable]
public class ConsumableItemModel : ItemModel
{
    private int quantity;
    private int maxQuantity;

    public ConsumableItemModel()
    {
    }

    public ConsumableItemModel(ConsumableItemModel origin) : base(origin)
    {
        if (origin == null) return;

        quantity = origin.quantity;
        maxQuantity = origin.maxQuantity;
    }

    public int Quantity
    {
        get { return quantity; }
        set { quantity = value; }
    }

    public int MaxQuantity
    {
        get { return maxQuantity; }
        set { maxQuantity = value; }
    }
}
