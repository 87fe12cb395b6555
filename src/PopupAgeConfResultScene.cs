/*
 * Forwards the loaded model, cast to ShopBuyItemModel, to the result controller; any other model
 * type throws.
 */
using UnityEngine;

public class PopupAgeConfResultScene : UIScene{

	//********************************
	//controller
	public PopupAgeConfResultController controller;
	//********************************

	public override void Load(IModel data){
		this.controller.Dispatch((ShopBuyItemModel)data);
	}
}
