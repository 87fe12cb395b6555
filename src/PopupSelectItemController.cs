/*
 * Drives a popup that asks how many of an item to sell. Dispatch stores the model and fills the
 * view and the dropdown, the value-change handler recomputes the total price, and OK writes the
 * chosen number back to the list entry before stepping back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectItemController : Controller<PopupSelectItemModel>
{
    public PopupSelectItemView view;
    public PopupSelectItemModel model_;
    public PopupSelectItemDropDownManager drop_mana;
    private ItemSellController controller_;

    public int Total_Price { get; protected set; }

    public override void Dispatch(PopupSelectItemModel data)
    {
        model_ = data;
        Display(data);
    }

    public void Display(PopupSelectItemModel data)
    {
        view.Display(data);
        // The upper bound comes from the list item's controller, given the owned count and the
        // number already chosen.
        int Max_Selected_Item_Num = model_.Item.controller_.CalcSelectSellItemMax(data.Items.count, data.Num);
        drop_mana.Display(0, Max_Selected_Item_Num, data.Num);
        return;
    }

    public void OnClickCancelButton()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        UISceneManager.Instance.Back(true);
        return;
    }

    public void OnClickOKButton()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        model_.Item.SetSellValue(System.Convert.ToInt32(drop_mana.drop.captionText.text));
        UISceneManager.Instance.Back(true);
        return;
    }

    public void OnValueChaged()
    {
        // The dropdown caption is parsed as the quantity; for a price of 30 and a caption of "4"
        // the total is 120.
        Total_Price = model_.Items.price * System.Convert.ToInt32(drop_mana.drop.captionText.text);
        view.UpdateSellItemPrice(Total_Price);
        return;
    }

}
