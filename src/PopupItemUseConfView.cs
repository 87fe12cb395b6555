/*
 * Shows an item's name, description and a value line for a use-confirmation popup, filling two
 * placeholders in the value text with the item's current count and that count minus one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupItemUseConfView : MonoBehaviour, IView<PopupItemUseConfModel>
{
    private PopupItemUseConfModel data_;
    public Text item_name;
    public Text item_description;
    public Text item_value;

    public String REPLACE_PRE_NUM_TEXT = "ｘｘｘｘｘ";
    public String REPLACE_AFTER_NUM_TEXT = "ｙｙｙｙｙ";

    private string def_item_value_;
    private bool first_ = true;


    public virtual void Display(PopupItemUseConfModel data)
    {
        data_ = data;
        // The label's authored text is captured on the first call only, so every later call
        // rebuilds from that template.
        if (first_)
        {
            def_item_value_ = item_value.text;
            first_ = false;
        }
        item_name.text = data.Item.name;
        item_description.text = data.Item.description_text;
        string pre = data.Item.count.ToString();
        item_value.text = def_item_value_;
        item_value.text = item_value.text.Replace(REPLACE_PRE_NUM_TEXT, pre);
        // With a count of 5, the first placeholder becomes 5 and the second 4.
        item_value.text = item_value.text.Replace(REPLACE_AFTER_NUM_TEXT, (data.Item.count-1).ToString());
    }
}
