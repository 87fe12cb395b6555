/*
 * Holds a card skill's data (effect, range, gauge cost, level growth and cooldown) as fields with
 * get/set properties. It is built either from a SkillMaster row, as CardModel does when the skill
 * id is found, or by copying another CardSkill, which is how CardModel's copy constructor
 * duplicates its skill.
 */
using System;
using AW_MasterManager;

[Serializable]
public class CardSkill : Model
{
	int id;
	string description;
	string name;
	int effectTypeId;
	int xValue;
	int yValue;
	int abnormalTypeId;
	int rangeTypeId;
	int gaugeValue;
	int maxLevel;
	int effectUpXValue;
	int effectUpYValue;
	int cooldown;

	/// <summary>
	/// Copies all thirteen fields; with a null origin the fields keep their defaults, which gives
	/// CardModel's copy a default skill when the source card has none.
	/// </summary>
	public CardSkill(CardSkill origin) : base (origin)
	{
		if (origin == null) return;
		id = origin.id;
		description = origin.description;
		name = origin.name;
		effectTypeId = origin.effectTypeId;
		xValue = origin.xValue;
		yValue = origin.yValue;
		abnormalTypeId = origin.abnormalTypeId;
		rangeTypeId = origin.rangeTypeId;
		gaugeValue = origin.gaugeValue;
		maxLevel = origin.maxLevel;
		effectUpXValue = origin.effectUpXValue;
		effectUpYValue = origin.effectUpYValue;
		cooldown = origin.cooldown;
	}
	public CardSkill () {}

	/// <summary>
	/// Maps SkillMaster columns onto fields, renaming as it goes: use_gage becomes gaugeValue, wait
	/// becomes cooldown, and effect_rise_x and effect_rise_y become effectUpXValue and
	/// effectUpYValue. skillMaster is read without a null check, so it must be non-null.
	/// </summary>
	public CardSkill(SkillMaster skillMaster)
	{

		this.id = skillMaster.skill_id;
		this.description = skillMaster.description_text;
		this.name = skillMaster.name;
		this.effectTypeId = skillMaster.effect_id;
		this.xValue = skillMaster.effect_x;
		this.yValue = skillMaster.effect_y;
		this.abnormalTypeId = skillMaster.abnormal_id;
		this.rangeTypeId = skillMaster.range;
		this.gaugeValue = skillMaster.use_gage;
		this.maxLevel = skillMaster.max_level;
		this.effectUpXValue = skillMaster.effect_rise_x;
		this.effectUpYValue = skillMaster.effect_rise_y;
		this.cooldown = skillMaster.wait;

	}

	public int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}

	public string Description
	{
		get
		{
			return this.description;
		}
		set
		{
			this.description = value;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public int XValue
	{
		get
		{
			return this.xValue;
		}
		set
		{
			this.xValue = value;
		}
	}

	public int YValue
	{
		get
		{
			return this.yValue;
		}
		set
		{
			this.yValue = value;
		}
	}

	public int GaugeValue
	{
		get
		{
			return this.gaugeValue;
		}
		set
		{
			this.gaugeValue = value;
		}
	}

	public int MaxLevel
	{
		get
		{
			return this.maxLevel;
		}
		set
		{
			this.maxLevel = value;
		}
	}

	public int EffectUpXValue
	{
		get
		{
			return this.effectUpXValue;
		}
		set
		{
			this.effectUpXValue = value;
		}
	}

	public int EffectUpYValue
	{
		get
		{
			return this.effectUpYValue;
		}
		set
		{
			this.effectUpYValue = value;
		}
	}

	public int Cooldown
	{
		get
		{
			return this.cooldown;
		}
		set
		{
			this.cooldown = value;
		}
	}

	public int AbnormalTypeId{
		get{
			return this.abnormalTypeId;
		}
		set{
			this.abnormalTypeId = value;
		}
	}

	public int RangeTypeId{
		get{
			return this.rangeTypeId;
		}
		set{
			this.rangeTypeId = value;
		}
	}

	public int EffectTypeId{
		get{
			return this.effectTypeId;
		}
		set{
			this.effectTypeId = value;
		}
	}
}
