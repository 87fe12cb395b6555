// One row of the item sell screen: the item (its name, how many the player holds, its price), and how many of it the
// player has chosen to sell, which the quantity popup sets and the row shows; a tap opens that popup.
using UnityEngine;
using UnityEngine.UI;
using AW_DataClasses;

public class ItemSellListItem : MonoBehaviour
{
    public ItemSellController controller_;
    public Text sell_value_;
    public Text name_;
    public Text count_;
    public Text price_;

    public UserItemList.ItemBase Item { get; private set; }
    public int SellValue { get; private set; }

    public void Display(UserItemList.ItemBase item)
    {
        Item = item;
        name_.text = item.name;
        count_.text = "×" + item.count;
        price_.text = item.price + " LC";
        SetSellValue(0);
    }

    public void SetSellValue(int value)
    {
        SellValue = value;
        if (sell_value_ != null)
        {
            sell_value_.text = value.ToString();
        }
    }

    public void OnClick()
    {
        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupSelectItem, new PopupSelectItemModel(Item, SellValue, this));
    }
}
