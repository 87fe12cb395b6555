// One row of the item sell screen: the item, and how many of it the player has chosen to sell, which
// the quantity popup sets and the row shows.
using UnityEngine;
using UnityEngine.UI;

public class ItemSellListItem : MonoBehaviour
{
    public ItemSellController controller_;
    public Text sell_value_;

    public int SellValue { get; private set; }

    public void SetSellValue(int value)
    {
        SellValue = value;
        if (sell_value_ != null)
        {
            sell_value_.text = value.ToString();
        }
    }
}
