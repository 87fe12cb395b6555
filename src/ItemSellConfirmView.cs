/*
 * Fills the sell-confirm screen. It rebuilds the item rows from a template, shows the total price,
 * and picks the bottom message by whether the sale would push the user's money past 999999999.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSellConfirmView : MonoBehaviour
{
    public Text item_list_tx;
    public Text total_price;
    public ItemSellConfirmListItem item_template;
    public Transform item_list;
    public Text bottomText;

    public void Display(ItemSellConfirmModel data)
    {
        // Old rows are removed first, so repeated Display calls do not stack duplicate rows.
        Utils.CleanChildren(item_list);

        item_list_tx.text = string.Empty;

        foreach (ItemSellSelectItemModel model in data.models_)
        {
            System.Action<ItemSellSelectItemModel> addItem = (ItemSellSelectItemModel target) =>
            {
                ItemSellConfirmListItem tem = Utils.Clone<ItemSellConfirmListItem>(item_template, item_list, false, false);
                tem.Display(target.Items.name, target.Num);
            };
            addItem.Invoke(model);
        }
        (total_price
        ).text = (
            data.TotalPrice
         ).ToString();

        var FORCE_FRAG = false;

        var TOBE_PRICE = data.TotalPrice;
        var CURRENT_MONEY = UserStatusManager.Instance.UserStatusModel.Money;

        // For example, 1000 current money plus a total of 999999500 exceeds the cap, so the
        // message warning that coins above the limit cannot be received is chosen.
        if (TOBE_PRICE + CURRENT_MONEY > 999999999)
        {
            FORCE_FRAG = true;
        }

        string text = string.Empty;

        if(FORCE_FRAG){

            text = "所持上限を超えたリンクコインは\n受け取ることができません。\n売却してもよろしいですか？";

        } else {

            text = "本当にアイテムを売却して\nよろしいですか？";

        }

        bottomText.text = text;
    }
}
