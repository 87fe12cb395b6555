/*
 * Casts the incoming model to an armament item and passes it to the details controller.
 */
using UnityEngine;

public class AddArmorMakeDetailsScene : UIScene {

	public AddArmorMakeDetailsController controller;

	public override void Load(IModel data){
		controller.Dispatch((EnhancedArmamentItemModel)data);
	}
}
