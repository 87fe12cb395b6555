/*
 * Shows the item name from the model's StoneData and keeps the model in data_.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBuyConfView : MonoBehaviour, IView<ShopBuyItemModel>
{
    private ShopBuyItemModel data_;

    [SerializeField]
    private Text itemName;

    public void Display(ShopBuyItemModel data)
    {
        this.data_ = data;
        itemName.text = data.StoneData.Name;
    }
}
