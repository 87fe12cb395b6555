/*
 * Popup model for a crafting result, holding the recipe model, the crafted armor and a text array.
 * The armor constructor takes message and question from the armor's name and description and
 * builds one sub-effect label for each of SubEffectIds 0 through 4.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class AddArmorMakePopupModel : PopupModel {

	AddArmorMakeModel make;
	UserEnhancedArmorModel armor;

	public string[] arrayTexts;

	public AddArmorMakePopupModel():base(null) {
	}

	/// <summary>
	/// With a null origin only the base copy runs; otherwise the texts are copied into a new array,
	/// so edits to one array leave the other unchanged.
	/// </summary>
	public AddArmorMakePopupModel(AddArmorMakePopupModel origin) : base(origin){
		if(origin==null){ return;}
		this.arrayTexts = origin.arrayTexts.Select(x=>x).ToArray();
	}

	public AddArmorMakePopupModel(TitleLabel title, string message, string question, Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks, string[] arrayTexts) 
		: base(title, message, question, callbacks){
		this.arrayTexts = new string[arrayTexts.Length];
		for (int i = 0; i < arrayTexts.Length; i++) {
			this.arrayTexts [i] = arrayTexts [i];
		}
	}

	/// <summary>
	/// Requires SubEffectIds to hold at least five entries; each becomes its display label.
	/// </summary>
	public AddArmorMakePopupModel(AddArmorMakeModel make, UserEnhancedArmorModel armor):base(null){
		this.make = make;
		this.armor = armor;
		message = armor.EnhancedArmor.Name;
		question = armor.EnhancedArmor.Description;
		arrayTexts = new string[]{
			AW_GameDefine.GameDefine.getEASubTypeText(armor.SubEffectIds[0]),
			AW_GameDefine.GameDefine.getEASubTypeText(armor.SubEffectIds[1]),
			AW_GameDefine.GameDefine.getEASubTypeText(armor.SubEffectIds[2]),
			AW_GameDefine.GameDefine.getEASubTypeText(armor.SubEffectIds[3]),
			AW_GameDefine.GameDefine.getEASubTypeText(armor.SubEffectIds[4])
		};
		for (int i = 0; i < arrayTexts.Length; i++) {
			this.arrayTexts[i] = arrayTexts[i];
		}
	}


	public AddArmorMakeModel Make{
		get{return make;}
	}

	public UserEnhancedArmorModel Armor{
		get{return armor;}
	}
}
