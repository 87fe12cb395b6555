/*
 * Starts ShopBuyItemListModel.ApiRequest on the scene manager, then on Load passes the stored
 * model, not the data argument, to the controller.
 */
using AW_CommonDataManager;
using UnityEngine;
using UnityEngine.UI;

public class ShopBuyItemScene : UIScene {
    public ShopBuyItemController controller;

    public ShopBuyItemScene() {
    }

    public override void Load(IModel data) {
        controller.Dispatch((ShopBuyItemListModel)model);
    }

    public override void RequestScene(IModel data) {
        model = new ShopBuyItemListModel();
        UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
    }
}
