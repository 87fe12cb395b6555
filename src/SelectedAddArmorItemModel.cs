/*
 * Pairs a material item with a chosen quantity; the copy constructor builds a new item model from
 * origin's item, and a null origin leaves Item null and Quantity 0.
 */
using AW_DataClasses;

public class SelectedAddArmorItemModel : Model
{
    public SelectedAddArmorItemModel(SelectedAddArmorItemModel origin): base(origin) {
        if (origin == null) {
            return;
        }
        Item = new EnhancedArmamentMaterialItemModel(origin.Item);
        Quantity = origin.Quantity;
    }
    public SelectedAddArmorItemModel(EnhancedArmamentMaterialItemModel item, int quantity) {
        Item = item;
        Quantity = quantity;
    }
    public EnhancedArmamentMaterialItemModel Item { get; protected set; }
    public int Quantity { get; protected set; }
}
