/*
 * Describes a card's static data (names, stat ranges, limits, rarity, skill and ability), built
 * either from a CardMaster row or by copying another CardModel. The master constructor reads the
 * row field by field, derives the level cap from how many duplicates have been merged, and
 * resolves the skill through the MasterManager.Instanse.SkillMaster table, while the ability is
 * left as an id-only placeholder. Rarity details are looked up lazily from
 * MasterManager.Instanse.Constant and kept after the first read.
 */
using System;
using AW_MasterManager;
using Battle.TBC;

[Serializable]
public class CardModel : ItemModel
{
	protected int cardGroupId;
	/// <summary>
	/// 名称
	/// </summary>
	protected string name01;
	/// <summary>
	/// 名称読み仮名
	/// </summary>
	protected string phoneticName01;
	/// <summary>
	/// 名称　戦う者たち名
	/// </summary>
	protected string name02;
	/// <summary>
	/// 名称　戦う者たち名、読み仮名
	/// </summary>
	protected string phoneticName02;
	protected int maxCardLevel;

	protected int maxCardMasterLevel;
	/// <summary>
	/// 最大なつき度
	/// </summary>
	protected int maxFriendshipPoints;
	/// <summary>
	/// HP初期値
	/// </summary>
	protected int initialHp;
	/// <summary>
	/// 攻撃力初期値
	/// </summary>
	protected int initialAttack;
	/// <summary>
	/// 守備力初期値
	/// </summary>
	protected int initialDefense;
	/// <summary>
	/// 素早さ初期値
	/// </summary>
	protected int initialAgility;
	/// <summary>
	/// HPMAX
	/// </summary>
	protected int maxHp;
	/// <summary>
	/// 攻撃力MAX
	/// </summary>
	protected int maxAttack;
	/// <summary>
	/// 守備力MAX
	/// </summary>
	protected int maxDefense;
	/// <summary>
	/// 素早さMAX
	/// </summary>
	protected int maxAgility;
	/// <summary>
	/// プレイヤーの通常攻撃で加算されるウェイトの量
	/// </summary>
	protected int damageReductionRate;
	/// <summary>
	/// 最大入手可能枚数
	/// </summary>
	protected int maxOverlapCount;
	/// <summary>
	/// 売却時のゴールド取得量
	/// </summary>
	protected int baseDisposalValue;
	/// <summary>
	/// 被合成時の得るカード経験値
	/// </summary>
	protected int baseCombineGrantCardExp;
	/// <summary>
	/// 被合成時の得るマスタ経験値　カードスキル
	/// </summary>
	protected int baseCombineGrantCardSkillExp;
	/// <summary>
	/// 進化マスターグループID
	/// </summary>
	protected int evolutionMastersGroupId;
	/// <summary>
	/// レア度
	/// </summary>
	protected int rarityTypeId;
	/// <summary>
	/// Cache for RarityConstant, null until the first read and then holding the looked-up value.
	/// The copy constructor does not copy it, so a copy fetches it again on its own first read.
	/// </summary>
	protected RarityConstant? rarityConstant;
	/// <summary>
	/// アバター種別
	/// </summary>
	protected int avatarTypeId;
	/// <summary>
	/// 声優種別
	/// </summary>
	protected int characterTypeId;
	/// <summary>
	/// 属性種別
	/// </summary>
	protected int attributeTypeId;
	/// <summary>
	/// カードスキルID
	/// </summary>
	protected int cardSkillId;
	/// <summary>
	/// Either a full copy of the SkillMaster row or, when the row is missing, a placeholder
	/// carrying only the id; see the master constructor.
	/// </summary>
	protected CardSkill cardSkill;
	/// <summary>
	/// カードアビリティID
	/// </summary>
	protected int cardAbilityId;
	/// <summary>
	/// The master constructor sets this to a placeholder holding only cardAbilityId, with all other
	/// ability fields at their defaults.
	/// </summary>
	protected CardAbility cardAbility;

	/// <summary>
	/// Copies every field declared here except the rarity cache. Skill and ability are rebuilt with
	/// their own copy constructors, so the copy owns separate objects and editing them leaves the
	/// origin untouched; if the origin's skill or ability is null, the copy gets a default-valued
	/// instance instead of null.
	/// </summary>
	public CardModel(CardModel origin) : base (origin)
	{
		if (origin == null) return;
		cardGroupId = origin.cardGroupId;
		name01 = origin.name01;
		phoneticName01 = origin.phoneticName01;
		name02 = origin.name02;
		phoneticName02 = origin.phoneticName02;
		maxCardLevel = origin.maxCardLevel;
		maxCardMasterLevel = origin.maxCardMasterLevel;
		maxFriendshipPoints = origin.maxFriendshipPoints;
		initialHp = origin.initialHp;
		initialAttack = origin.initialAttack;
		initialDefense = origin.initialDefense;
		initialAgility = origin.initialAgility;
		maxHp = origin.maxHp;
		maxAttack = origin.maxAttack;
		maxDefense = origin.maxDefense;
		maxAgility = origin.maxAgility;
		damageReductionRate = origin.damageReductionRate;
		maxOverlapCount = origin.maxOverlapCount;
		baseDisposalValue = origin.baseDisposalValue;
		baseCombineGrantCardExp = origin.baseCombineGrantCardExp;
		baseCombineGrantCardSkillExp = origin.baseCombineGrantCardSkillExp;
		evolutionMastersGroupId = origin.evolutionMastersGroupId;
		rarityTypeId = origin.rarityTypeId;
		avatarTypeId = origin.avatarTypeId;
		characterTypeId = origin.characterTypeId;
		attributeTypeId = origin.attributeTypeId;
		cardSkillId = origin.cardSkillId;
		cardSkill = new CardSkill(origin.cardSkill);
		cardAbilityId = origin.cardAbilityId;
		cardAbility = new CardAbility(origin.cardAbility);
	}

	public CardModel () {}

	/// <summary>
	/// master is read without a null check, so it must be non-null; overlapCount is the number of
	/// duplicates already merged and defaults to 0. Id is set through the inherited property.
	/// </summary>
	public CardModel (CardMaster master, int master_id, int overlapCount = 0) {
		this.Id = master_id;
		this.cardGroupId = master.card_group;
		this.name01 = master.name01;
		this.phoneticName01 = master.name_phonetic01;
		this.name02 = master.name02;
		this.phoneticName02 = master.name_phonetic02;
		this.maxFriendshipPoints = master.max_friendship;
		this.initialHp = master.initial_hp;
		this.initialAttack = master.initial_attack;
		this.initialDefense = master.initial_defense;
		this.initialAgility = master.initial_agility;
		this.maxHp = master.max_hp;
		this.maxAttack = master.max_attack;
		this.maxDefense = master.max_defense;
		this.maxAgility = master.max_agility;
		// Filled from the master's normal_attack_add_wait column.
		this.damageReductionRate = master.normal_attack_add_wait;
		this.maxOverlapCount = master.max_overlap_count;
		this.baseDisposalValue = master.sell_val;
		this.baseCombineGrantCardExp = master.combine_exp;
		this.baseCombineGrantCardSkillExp = master.combine_skill_exp;
		this.evolutionMastersGroupId = master.evolution_id;
		// maxCardMasterLevel keeps the master's max_level unchanged as the highest reachable cap,
		// while maxCardLevel below is the cap for the current overlap count.
		this.maxCardMasterLevel = master.max_level;
		// Each missing duplicate lowers the cap by 5: with max_level 50 and max_overlap_count 4,
		// overlapCount 0 gives 50 - (4 - 0) * 5 = 30, overlapCount 2 gives 40, and overlapCount 4
		// gives the full 50. The result is not clamped, so an overlapCount above max_overlap_count
		// gives a cap above max_level.
		this.maxCardLevel = master.max_level - (master.max_overlap_count - overlapCount) * 5;
		this.rarityTypeId = master.rarity;
		this.avatarTypeId = master.avater;
		this.characterTypeId = master.character;
		this.attributeTypeId = master.attribute;
		this.cardSkillId = master.skill_id;
		// ContainsKey guards the indexer, so a skill_id absent from the table yields an id-only
		// placeholder instead of a failed lookup.
		if (MasterManager.Instanse.SkillMaster.ContainsKey(master.skill_id))
		{
			this.cardSkill = new CardSkill(MasterManager.Instanse.SkillMaster[master.skill_id]);
		}
		else
		{
			this.cardSkill = new CardSkill{Id = master.skill_id};
		}
		this.cardAbilityId = master.ability_id;
		// No ability table is consulted; only Id is filled, and name, trigger and effect values
		// stay at their defaults.
		this.cardAbility = new CardAbility{Id = master.ability_id};
	}

	public int CardGroupId
	{
		get
		{
			return this.cardGroupId;
		}
		set
		{
			this.cardGroupId = value;
		}
	}
	public string Name01
	{
		get
		{
			return name01;
		}
		set
		{
			name01 = value;
		}
	}

	public string PhoneticName01
	{
		get
		{
			return this.phoneticName01;
		}
		set
		{
			this.phoneticName01 = value;
		}
	}

	public string Name02
	{
		get
		{
			return this.name02;
		}
		set
		{
			this.name02 = value;
		}
	}

	public string PhoneticName02
	{
		get
		{
			return this.phoneticName02;
		}
		set
		{
			this.phoneticName02 = value;
		}
	}

	public int MaxCardLevel
	{
		get
		{
			return this.maxCardLevel;
		}
		set
		{
			this.maxCardLevel = value;
		}
	}

	public int MaxCardMasterLevel
	{
		get
		{
			return this.maxCardMasterLevel;
		}
		set
		{
			this.maxCardMasterLevel = value;
		}
	}

	public int MaxFriendshipPoints
	{
		get
		{
			return this.maxFriendshipPoints;
		}
		set
		{
			this.maxFriendshipPoints = value;
		}
	}

	public int InitialHp
	{
		get
		{
			return this.initialHp;
		}
		set
		{
			this.initialHp = value;
		}
	}

	public int InitialAttack
	{
		get
		{
			return this.initialAttack;
		}
		set
		{
			this.initialAttack = value;
		}
	}
	public int InitialDefense
	{
		get
		{
			return this.initialDefense;
		}
		set
		{
			this.initialDefense = value;
		}
	}
	public int InitialAgility
	{
		get
		{
			return this.initialAgility;
		}
		set
		{
			this.initialAgility = value;
		}
	}
	public int MaxHp
	{
		get
		{
			return this.maxHp;
		}
		set
		{
			this.maxHp = value;
		}
	}
	public int MaxAttack
	{
		get
		{
			return this.maxAttack;
		}
		set
		{
			this.maxAttack = value;
		}
	}
	public int MaxDefense
	{
		get
		{
			return this.maxDefense;
		}
		set
		{
			this.maxDefense = value;
		}
	}
	public int MaxAgility
	{
		get
		{
			return this.maxAgility;
		}
		set
		{
			this.maxAgility = value;
		}
	}
	public int DamageReductionRate
	{
		get
		{
			return this.damageReductionRate;
		}
		set
		{
			this.damageReductionRate = value;
		}
	}
	public int MaxOverlapCount
	{
		get
		{
			return this.maxOverlapCount;
		}
		set
		{
			this.maxOverlapCount = value;
		}
	}
	public int BaseDisposalValue
	{
		get
		{
			return this.baseDisposalValue;
		}
		set
		{
			this.baseDisposalValue = value;
		}
	}
	public int BaseCombineGrantCardExp
	{
		get
		{
			return this.baseCombineGrantCardExp;
		}
		set
		{
			this.baseCombineGrantCardExp = value;
		}
	}
	public int BaseCombineGrantCardSkillExp
	{
		get
		{
			return this.baseCombineGrantCardSkillExp;
		}
		set
		{
			this.baseCombineGrantCardSkillExp = value;
		}
	}
	public int EvolutionMastersGroupId
	{
		get
		{
			return this.evolutionMastersGroupId;
		}
		set
		{
			this.evolutionMastersGroupId = value;
		}
	}
	/// <summary>
	/// Looks up the RarityConstant for rarityTypeId on the first read and stores it in
	/// rarityConstant; later reads return the stored value, so changing RarityTypeId afterwards
	/// does not change what this returns. There is no setter.
	/// </summary>
	public RarityConstant RarityConstant
	{
		get
		{
			if (!this.rarityConstant.HasValue)
			{
				this.rarityConstant = MasterManager.Instanse.Constant.Rarity[rarityTypeId];
			}
			return this.rarityConstant.Value;
		}
	}

	/// <summary>
	/// Returns the object held by this model, not a copy, so changes made through it alter this
	/// model's skill; CardSkillId is stored separately and is not updated when this is set.
	/// </summary>
	public CardSkill Skill
	{
		get
		{
			return this.cardSkill;
		}
		set
		{
			this.cardSkill = value;
		}
	}
	public int CardSkillId
	{
		get
		{
			return this.cardSkillId;
		}
		set
		{
			this.cardSkillId = value;
		}
	}
	public int AttributeTypeId
	{
		get
		{
			return this.attributeTypeId;
		}
		set
		{
			this.attributeTypeId = value;
		}
	}
	public int CharacterTypeId
	{
		get
		{
			return this.characterTypeId;
		}
		set
		{
			this.characterTypeId = value;
		}
	}
	public int RarityTypeId
	{
		get
		{
			return this.rarityTypeId;
		}
		set
		{
			this.rarityTypeId = value;
		}
	}
	public int AvatarTypeId
	{
		get
		{
			return this.avatarTypeId;
		}
		set
		{
			this.avatarTypeId = value;
		}
	}
	/// <summary>
	/// Independent of CardAbility.Id; setting one does not update the other.
	/// </summary>
	public int CardAbilityId
	{
		get
		{
			return this.cardAbilityId;
		}
		set
		{
			this.cardAbilityId = value;
		}
	}
	public CardAbility CardAbility
	{
		get
		{
			return this.cardAbility;
		}
		set
		{
			this.cardAbility = value;
		}
	}
	public BattleCharacter ToCharacter()
	{
		BattleCharacter battle = new BattleCharacter();
		return battle;
	}

	public void ToCharacter(ref BattleCharacter c)
	{
	}

}
