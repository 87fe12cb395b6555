/*
 * Fills the sell-quantity popup with a question built from the item's name, its description and
 * the price for the current number. It later shows totals pushed in by the controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectItemView : MonoBehaviour, IView<PopupSelectItemModel>
{
    private PopupSelectItemModel data_;
    public Text item_name;
    public Text item_description;
    public Text item_value;

    public String REPLACE_ITEM_NAME_TEXT = "【アイテム名ああああ】";

    private string def_item_name_;
    private bool first_ = true;


    public virtual void Display(PopupSelectItemModel data)
    {
        data_ = data;
        if (first_)
        {
            // The authored text is captured once, and the label is then overwritten by the
            // formatted question.
            def_item_name_ = item_name.text;
            first_ = false;
        }
        string special_name = string.Format("{0}をいくつ売却しますか？", data.Items.name);
        item_name.text = special_name;
        item_description.text = data.Items.description_text;
        // Unit price times the current number, e.g. 30 × 2 = 60.
        int price = data.Items.price * data.Num;
        item_value.text = price.ToString();
    }

    public void UpdateSellItemPrice( int num)
    {
        item_value.text = num.ToString();
    }

}
