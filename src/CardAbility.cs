/*
 * Holds one card ability record as plain fields exposed through get/set properties, with a copy
 * constructor that duplicates each field into a new instance. CardModel creates one per card,
 * either filled with only Id or copied from another card's ability.
 */
using System;

[Serializable]
public class CardAbility : Model
{
	int id;
	string name;
	int card_ability_trigger_type_masters_id;
	float trigger_value_x;
	float trigger_value_y;
	int card_ability_effect_type_masters_id;
	int effect_x_value;
	int effect_y_value;
	int effect_target_type_masters_id;
	int state_abnormal_masters_id;
	string description;

	/// <summary>
	/// Copies each of the eleven fields one by one; when origin is null the base constructor still
	/// receives null and the fields keep their defaults (0, 0f, null). A field added later must be
	/// copied here too or copies will lose it.
	/// </summary>
	public CardAbility(CardAbility origin) : base (origin)
	{
		if (origin == null) return;
		id = origin.id;
		name = origin.name;
		card_ability_trigger_type_masters_id = origin.card_ability_trigger_type_masters_id;
		trigger_value_x = origin.trigger_value_x;
		trigger_value_y = origin.trigger_value_y;
		card_ability_effect_type_masters_id = origin.card_ability_effect_type_masters_id;
		effect_x_value = origin.effect_x_value;
		effect_y_value = origin.effect_y_value;
		effect_target_type_masters_id = origin.effect_target_type_masters_id;
		state_abnormal_masters_id = origin.state_abnormal_masters_id;
		description = origin.description;
	}

	public CardAbility () {}

	public int Id
	{
		get { return this.id;}
		set { this.id = value;}
	}

	public string Name
	{
		get { return this.name;}
		set { this.name = value;}
	}

	public int CardAbilityTriggerTypeMastersId
	{
		get { return this.card_ability_trigger_type_masters_id;}
		set { this.card_ability_trigger_type_masters_id = value;}
	}

	/// <summary>
	/// Reads and writes the same trigger_value_x field as TriggerValueX, so setting either one
	/// changes both.
	/// </summary>
	public float TriggerValue
	{
		get { return this.trigger_value_x;}
		set { this.trigger_value_x = value;}
	}

	public int CardAbilityEffectTypeMastersId
	{
		get { return this.card_ability_effect_type_masters_id;}
		set { this.card_ability_effect_type_masters_id = value;}
	}

	public int EffectXValue
	{
		get { return this.effect_x_value;}
		set { this.effect_x_value = value;}
	}

	public int EffectTargetTypeMastersId
	{
		get { return this.effect_target_type_masters_id;}
		set { this.effect_target_type_masters_id = value;}
	}

	public int StateAbnormalMastersId
	{
		get { return this.state_abnormal_masters_id;}
		set { this.state_abnormal_masters_id = value;}
	}

	public string Description
	{
		get { return this.description;}
		set { this.description = value;}
	}

	public int EffectYValue
	{
		get { return this.effect_y_value;}
		set { this.effect_y_value = value;}
	}

	public float TriggerValueX
	{
		get { return this.trigger_value_x;}
		set { this.trigger_value_x = value;}
	}

	public float TriggerValueY
	{
		get { return this.trigger_value_y;}
		set { this.trigger_value_y = value;}
	}
}
