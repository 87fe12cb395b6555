/*
 * Passes the scene's model, cast to ShopBuyItemModel, to the controller on the same GameObject.
 */
using UnityEngine;

public class ShopBuyConfScene : UIScene
{
    public override void Load(IModel data)
    {
        GetComponent<Controller<ShopBuyItemModel>>().Dispatch((ShopBuyItemModel)data);
    }

}
