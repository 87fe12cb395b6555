/*
 * Casts the model to the result popup model and passes it to the controller on the same object.
 */
using UnityEngine;

public class AddArmorMakePopupScene : PopupScene {
	
	public override void Load(IModel data){
		GetComponent<AddArmorMakePopupController>().Dispatch((AddArmorMakePopupModel)data);
	}
}
