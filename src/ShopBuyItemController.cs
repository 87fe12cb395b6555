/*
 * Shows the shop item list by cloning the PurchaseScene prefab under this transform the first time
 * it is needed and passing each dispatched list model to its CreateItemList. The clone is reused
 * while the component stays enabled and destroyed on disable, so the next Display builds a fresh
 * one.
 */
using UnityEngine;

public class ShopBuyItemController : Controller<ShopBuyItemListModel>, IView<ShopBuyItemListModel>
{
    private ShopBuyItemListModel model;
    public PurchaseScene game_object;
    private PurchaseScene ps;
    void OnDisable() 
    { 
        if (this.ps != null) {
            Destroy (this.ps.gameObject);
        }
        this.ps = null;
    }

    public override void Dispatch(ShopBuyItemListModel data)
    {
        model = data;
        Display(model);
    }

    public void Display(ShopBuyItemListModel data)
    {
        if (this.ps == null) {
            this.ps = Utils.Clone<PurchaseScene>(this.game_object, transform, false, false);
        }
        this.ps.CreateItemList (data);
    }
}
