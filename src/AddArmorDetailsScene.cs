using System;
using System.Collections.Generic;
using UnityEngine;

// The armament detail screen (UIScene.Id.AddArmorDetails) that the armament grids open on a user's armament: its
// picture, name, description and sub effects in the detail view; its close button goes back to the screen below.
public class AddArmorDetailsScene : UIScene
{
	public AddArmorMakeDetailsView view;

	public override void Load(IModel data)
	{
		AddArmorMakePopupModel details = new AddArmorMakePopupModel(null, (UserEnhancedArmorModel)data);
		details.callbacks = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>
		{
			{ PopupModel.ComponentLabel.CloseBt, (c, p) => UISceneManager.Instance.Back(true) }
		};
		view.Display(details);
	}
}
