/*
 * Hands the loaded model, cast to ShopBuyItemModel, to the age-entry controller.
 */
using UnityEngine;

public class PopupAgeConfScene : UIScene{

	public PopupAgeConfController controller;

	public override void Load(IModel data){
		this.controller.Dispatch((ShopBuyItemModel)data);
	}
}
