/*
 * Holds the sell-quantity popup's data: the item's base data, the currently chosen number and the
 * sell-list entry, all given to the three-argument constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using static AW_DataClasses.UserItemList;

public class PopupSelectItemModel : Model
{
    AW_DataClasses.UserItemList.ItemBase _item;

    public PopupSelectItemModel() { }

    public PopupSelectItemModel(ItemBase data, int num, ItemSellListItem item)
    {
        _item = data;
        Num = num;
        Item = item;
    }


    public int Num { get; protected set; }
    public ItemSellListItem Item { get; protected set; }
    public ItemBase Items { get { return this._item; } }
}
