/*
 * Shows a crafting result: sub-effect labels go into the Text slots by index, the armor onto the
 * card, then the base popup shows the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AddArmorMakePopupView : PopupView  {

	public Text[] arrayTexts;

	public CardView card;

	public void Display(AddArmorMakePopupModel data){
		model = data;
		for (int i = 0; i < data.arrayTexts.Length; i++) {
			this.arrayTexts [i].text = data.arrayTexts [i];
		}
		card.Display ((ItemModel)data.Armor.EnhancedArmor, true);

		// The title is set to None on the model before the base display, so the result popup shows
		// no title label.
		data.title = PopupModel.TitleLabel.None;
		base.Display (data);
	}


}
