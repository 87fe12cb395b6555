/*
 * Shows the player's enhanced armor as a grid in two modes: the base grid, where a tap opens the
 * armor details scene, and an equip mode built by EquipDisplay from the server's equip list.
 * Equip-mode cards are cloned once into eas, keyed by user equip id, and reused on later calls
 * until Clear destroys them. Tapping an equip-mode card raises SelectEA with that id, and a long
 * tap opens details. The level or overlap label comes from the equip list in equip mode and from
 * each card's model otherwise, chosen by the useEas flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AW_DataClasses;

public class AddArmorGridView : GridViewBase<UserEnhancedArmorModel>
{
	public AddArmorGridCard CardTemplate;
	public SelectEAEvent SelectEA = new SelectEAEvent();
	public ParamChanger paramChanger;

	/// <summary>
	/// Last list passed to EquipDisplay; OnChangeParamText looks up equip-mode labels here.
	/// </summary>
	List<UserEnhancedArmament.EquipList> temp_user_ea;
	private bool useEas = false;

	/// <summary>
	/// Equip-mode cards keyed by user_equip_id; empty means the next EquipDisplay call builds them.
	/// </summary>
	private Dictionary<int, AddArmorGridCard> eas = new Dictionary<int, AddArmorGridCard>();

	public class SelectEAEvent : UnityEvent<int> { }

	protected override GridCardBase<UserEnhancedArmorModel> cardTemplate
	{
		get { return CardTemplate; }
	}

	protected override void onCardInstantiate(GridCardBase<UserEnhancedArmorModel> card, UserEnhancedArmorModel cardModel)
	{
		Debug.Log ("UserEnhancedArmorModel.Id = " + cardModel.Id + "\ncardModel.EnhancedArmorId" + cardModel.EnhancedArmorId);
		card.OnTap.AddListener (Tap);
	}

	private void Tap(UserEnhancedArmorModel model)
	{
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorDetails, model, true, string.Empty);

	}
	public override void InitParamText()
	{
		paramChanger.Init(OnChangeParamText);
	}

	/// <summary>
	/// Once EquipDisplay has run, labels come from the matching temp_user_ea entry for each card
	/// key rather than from the base grid's cards.
	/// </summary>
	public void OnChangeParamText(ParamChanger.ParamType paramType)
	{
		if (useEas)
		{
			foreach (var ea in eas)
			{
				UserEnhancedArmament.EquipList tempUae = temp_user_ea.Find(tempUae2 => tempUae2.user_equip_id == ea.Key);
				var card = ea.Value;
				SetParamText(tempUae, card, paramType);
			}
			return;
		}

		var cards = GetCards();
		foreach (var card in cards.Values)
		{
			SetParamText(card, paramType);
		}
	}

	/// <summary>
	/// Any param type other than Level or Overlap gives an empty string, which also hides the
	/// label.
	/// </summary>
	public void SetParamText(UserEnhancedArmament.EquipList uae, GridCardBase<UserEnhancedArmorModel> card, ParamChanger.ParamType paramType)
	{
		string paramString = string.Empty;
		switch (paramType)
		{
			case ParamChanger.ParamType.Level:
				paramString = uae.level.ToString();
				break;
			case ParamChanger.ParamType.Overlap:
				paramString = uae.overlap_count.ToString();
				break;
			default:
				break;
		}
		card.SetParamString(paramString, (paramString != string.Empty));
	}
	public void SetParamText(GridCardBase<UserEnhancedArmorModel> card, ParamChanger.ParamType paramType)
	{
		UserEnhancedArmorModel model = card.GetModel();
		if (model == null) return;

		string paramString = string.Empty;
		switch (paramType)
		{
			case ParamChanger.ParamType.Level:
				paramString = model.Level.ToString();
				break;
			case ParamChanger.ParamType.Overlap:
				paramString = model.OverlapCount.ToString();
				break;
			default:
				break;
		}
		card.SetParamString(paramString, (paramString != string.Empty));
	}
	/// <summary>
	/// The first call after a Clear clones one card per entry; later calls only refresh them, so
	/// every user_equip_id must already be a key in eas. equip_ea maps slot number to user equip
	/// id, and slotNo is the slot being edited.
	/// </summary>
	public void EquipDisplay(List<UserEnhancedArmament.EquipList> user_ea, Dictionary<int, int> equip_ea, int slotNo)
	{
		if (user_ea == null) return;
		bool isSetup = eas.Count == 0;

		foreach (var uae in user_ea)
		{
			AddArmorGridCard ea;
			int ea_user_id = uae.user_equip_id;
			UserEnhancedArmorModel enhancedArmor = new UserEnhancedArmorModel(uae);
			if (isSetup)
			{
				ea = Utils.Clone(CardTemplate, cardOrigin, false,false);
				ea.OnTap.AddListener((m) =>
				{
					SelectEA.Invoke(ea_user_id);
				});
				ea.OnLongTap.AddListener((m) =>
				{
					UISceneManager.Instance.SetCheckpoint();
					UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorDetails, enhancedArmor, true, string.Empty);
				});
				eas.Add(ea_user_id, ea);
			}
			else
			{
				ea = eas[ea_user_id];
			}

			int id = uae.equip_masters_id;
			ea.Display(id);

			bool equiped = false;
			bool equiping = false;
			int index = 0;
			// Example: equip_ea {1:50, 2:70}, slotNo 2: card 70 gets index 2 and SetTop; card 50
			// gets index 1 and SetGray. If an id sits in several slots, the last key scanned sets
			// index.
			if (equip_ea != null)
			{
				foreach (var slotKey in equip_ea.Keys)
				{
					if (ea_user_id == equip_ea[slotKey])
					{
						index = slotKey;

						if (slotNo == slotKey)
						{
							equiping = true;
						}
						else
						{
							equiped = true;
						}
					}
				}
			}

			// Index 0 means the item is in no slot, so all markers stay hidden.
			ea.SetEquip(index);
			// Being equipped in another slot is checked first and wins over being in the slot
			// being edited.
			if (equiped)
			{
				ea.SetGray();
			}
			else if (equiping)
			{
				ea.SetTop();
			}
			else
			{
			}
		}
		useEas = true;

		temp_user_ea = user_ea;
		InitParamText();
	}

	/// <summary>
	/// Emptying eas after destroying its cards makes the next EquipDisplay rebuild them from the
	/// template.
	/// </summary>
	public override void Clear()
	{
		base.Clear();
		foreach (AddArmorGridCard ea in eas.Values)
		{
			Destroy(ea.gameObject);
		}

		eas.Clear();
	}
}
