/*
 * Caches card data that arrives as nested string-keyed dictionaries: the user's own card
 * instances, plus the master, skill and ability definitions they point to, each in a dictionary
 * keyed by int. Add is the only way in; it hands each section it finds to a private setter. The
 * card master and skill master are stored before the user card, so __setUserCard can look them up
 * to work out stats and skill effects. Each setter creates its dictionary on first use and skips
 * an id that is already stored, so the first record for an id wins.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using UnityEngine;
namespace AW_DataClasses
{
	public class UserCardDetail
	{
		/// <summary>
		/// One owned card. The hp/atk/def/spd, attribute, skill and ability ids and skill effect
		/// values are worked out once, when the card is inserted, from the masters stored at that
		/// moment; they are not updated if masters arrive later.
		/// </summary>
		public struct userCard
		{
			public int user_cards_id;
			public int card_masters_id;
			public int level;
			public int skill_level;

			public int attribute;

			public int hp;
			public int atk;
			public int def;
			public int spd;

			public int skill_id;
			public int skill_effect_x;
			public int skill_effect_y;

			public int ability_id;

			public int friendship_point;
			public int exp;
			public int skill_exp;
			public int overlap_count;
			public int lock_flag;
			public string created;
		}
		/// <summary>
		/// Keyed by user_cards_id; stays null until the first user card is added.
		/// </summary>
		private Dictionary<int, userCard> user_cards;
		/// <summary>
		/// Returns the stored dictionary itself, which is null if no user card has been added yet.
		/// </summary>
		public Dictionary<int, userCard> UserCards{get{return user_cards;}}

		/// <summary>
		/// Static card definition; the initial_* and max_* pairs with max_level are the range that
		/// CalculationStatus interpolates across.
		/// </summary>
		public struct masterCard
		{
			public int card_masters_id;
			public int avater;
			public int character;
			public int card_group;
			public string name01;
			public string name_phonetic01;
			public string name02;
			public string name_phonetic02;
			public int rarity;
			public int attribute;
			public int initial_hp;
			public int initial_attack;
			public int initial_defense;
			public int initial_agility;
			public int max_hp;
			public int max_attack;
			public int max_defense;
			public int max_agility;
			public int max_level;
			public int max_friendship;
			public int max_overlap_count;
			public int skill_id;
			public int ability_id;
			public int sell_val;
			public int combine_exp;
			public int combine_skill_exp;
			public int evolution_id;
			public int character_mission_id;
			public string description_text;
		}
		/// <summary>
		/// Keyed by the master record's "id"; null until the first card master is added.
		/// </summary>
		private Dictionary<int, masterCard> master_cards;
		public Dictionary<int, masterCard> MasterCards{get{return master_cards;}}

		/// <summary>
		/// Skill definition; effect_x/effect_y are the base values and effect_rise_x/effect_rise_y
		/// the per-level increases passed to CalculationSkillValue.
		/// </summary>
		public struct cardSkill{
			public int skill_id;
			public string name;
			public int effect_id;
			public int effect_x;
			public int effect_y;
			public int abnormal_id;
			public int range;
			public int use_gage;
			public int max_level;
			public int effect_rise_x;
			public int effect_rise_y;
			public int wait;
			public string description_text;
		}
		private Dictionary<int, cardSkill> card_skills;
		public Dictionary<int, cardSkill> CardSkills{get{return card_skills;}}
		
		/// <summary>
		/// Ability definition; stored for callers and not used in any stat calculation here.
		/// </summary>
		public struct cardAbility{
			public int ability_id;
			public string name;
			public int trigger_id;
			public int trigger_value;
			public int effect_id;
			public int effect_x;
			public int effect_y;
			public int effect_target;
			public int abnormal_id;
			public string description_text;
		}
		private Dictionary<int, cardAbility> card_abilitys;
		public Dictionary<int, cardAbility> CardAbilitys{get{return card_abilitys;}}

		/// <summary>
		/// A null argument is ignored. card_level and skill_level are read from the top level of
		/// data, not from the user_card record, and default to 0 when absent. The masters must be
		/// stored before user_card is handled, or the card gets zero stats.
		/// </summary>
		public void Add(Dictionary<string, object> data)
		{
			if(data == null)return;
			int card_level = 0;
			int skill_level = 0;
			if(data.ContainsKey("card_level"))
			{
				card_level = Convert.ToInt32(data["card_level"]);
			}
			if(data.ContainsKey("skill_level"))
			{
				skill_level = Convert.ToInt32(data["skill_level"]);
			}
			if(data.ContainsKey("card_master"))
			{
				// Hard cast, so a value that is not a dictionary throws InvalidCastException; the
				// skill and ability sections use as and quietly skip such a value instead.
				Dictionary<string, object> card_master = (Dictionary<string, object>)data["card_master"];
				__setCardMaster(card_master);
			}
			if(data.ContainsKey("card_skill_master"))
			{
				Dictionary<string, object> card_skill_master = data["card_skill_master"] as Dictionary<string, object>;
				if(card_skill_master != null)
				{
					__setCardSkill(card_skill_master);
				}
			}
			if(data.ContainsKey("user_card"))
			{
				Dictionary<string, object> user_card = (Dictionary<string, object>)data["user_card"];
				// Runs after the card master and skill master above, because __setUserCard reads
				// both dictionaries to fill in derived values.
				__setUserCard(user_card, card_level, skill_level);
			}
			if(data.ContainsKey("card_ability_master"))
			{
				Dictionary<string, object> card_ability_master = data["card_ability_master"] as Dictionary<string, object>;
				if(card_ability_master != null)
				{
					__setCardAbility(card_ability_master);
				}
			}
		}

		/// <summary>
		/// Interpolates in a straight line from initial at level 1 to max at max_level, multiplies
		/// only the gained part by 1 + friendship/200, then floors. Example: initial 100, max 300,
		/// level 5, max_level 9, friendship 20 gives 100 + 200 * (4/8) * 1.1 = 210. At level 1 the
		/// result is initial whatever the friendship.
		/// </summary>
		public int CalculationStatus(int initial, int max, int level, int max_level, int frienship)
		{
			// With max_level 1 the divisor max_level - 1 would be zero, so the initial value is
			// returned as is.
			if(max_level <= 1)return initial;
			return Mathf.FloorToInt(initial + ((float)max - (float)initial) * ((level - 1f) / (max_level - 1f)) * (1f + frienship / 200f));
		}

		/// <summary>
		/// Passes straight through to GameUtils; the per-level formula lives there.
		/// </summary>
		public int CalculationSkillValue(int initial, int up, int level)
		{
			return GameUtils.CalculationSkillValue(initial, up, level);
		}
		
		/// <summary>
		/// Every key read below must be present, or the dictionary indexer throws
		/// KeyNotFoundException.
		/// </summary>
		private void __setCardMaster(Dictionary<string, object> data)
		{
			// On the first call the dictionary is created and nothing can be a duplicate; on later
			// calls an id already stored returns early.
			if(master_cards == null)
			{
				master_cards = new Dictionary<int, masterCard>();
			}
			else if(master_cards.ContainsKey(Convert.ToInt32(data["id"])))return;

			// Every field is assigned below, so the struct can be used without new.
			masterCard new_card;
			new_card.card_masters_id = Convert.ToInt32(data["id"]);
			new_card.avater = Convert.ToInt32(data["avatar_type_masters_id"]);
			new_card.character = Convert.ToInt32(data["character_type_masters_id"]);
			new_card.card_group = Convert.ToInt32(data["card_group_id"]);
			new_card.name01 = data["name_01"].ToString();
			new_card.name_phonetic01 = data["name_phonetic_01"].ToString();
			new_card.name02 = data["name_02"].ToString();
			new_card.name_phonetic02 = data["name_phonetic_02"].ToString();
			new_card.rarity = Convert.ToInt32(data["rarity_type_masters_id"]);
			new_card.attribute = Convert.ToInt32(data["attribute_type_masters_id"]);
			new_card.initial_hp = Convert.ToInt32(data["initial_hp"]);
			new_card.initial_attack = Convert.ToInt32(data["initial_attack"]);
			new_card.initial_defense = Convert.ToInt32(data["initial_defense"]);
			new_card.initial_agility = Convert.ToInt32(data["initial_agility"]);
			new_card.max_hp = Convert.ToInt32(data["max_hp"]);
			new_card.max_attack = Convert.ToInt32(data["max_attack"]);
			new_card.max_defense = Convert.ToInt32(data["max_defense"]);
			new_card.max_agility = Convert.ToInt32(data["max_agility"]);
			// The source key max_card_level becomes max_level, the upper end of the
			// CalculationStatus range.
			new_card.max_level = Convert.ToInt32(data["max_card_level"]);
			new_card.max_friendship = Convert.ToInt32(data["max_friendship_point"]);
			new_card.max_overlap_count = Convert.ToInt32(data["max_overlap_count"]);
			new_card.skill_id = Convert.ToInt32(data["card_skill_masters_id"]);
			new_card.ability_id = Convert.ToInt32(data["card_ability_masters_id"]);
			new_card.sell_val = Convert.ToInt32(data["disposal_value"]);
			new_card.combine_exp = Convert.ToInt32(data["combine_grant_card_exp"]);
			new_card.combine_skill_exp = Convert.ToInt32(data["combine_grant_card_skill_exp"]);
			new_card.evolution_id = Convert.ToInt32(data["evolution_masters_group_id"]);
			new_card.character_mission_id = Convert.ToInt32(data["character_mission_group_masters_group_id"]);
			new_card.description_text = data["description_text"].ToString();
			master_cards.Add(new_card.card_masters_id, new_card);
		}

		/// <summary>
		/// Same create-or-skip-duplicate pattern as __setCardMaster; every key read below must be
		/// present.
		/// </summary>
		private void __setCardSkill(Dictionary<string, object> data)
		{
			if(card_skills == null)
			{
				card_skills = new Dictionary<int, cardSkill>();
			}
			else if(card_skills.ContainsKey(Convert.ToInt32(data["id"])))return;

			cardSkill new_skill;
			new_skill.skill_id = Convert.ToInt32(data["id"]);
			new_skill.name = data["name"].ToString();
			new_skill.effect_id = Convert.ToInt32(data["card_skill_effect_type_masters_id"]);
			new_skill.effect_x = Convert.ToInt32(data["effect_x_value"]);
			new_skill.effect_y = Convert.ToInt32(data["effect_y_value"]);
			new_skill.abnormal_id = Convert.ToInt32(data["state_abnormal_masters_id"]);
			new_skill.range = Convert.ToInt32(data["card_skill_range_type_masters_id"]);
			new_skill.use_gage = Convert.ToInt32(data["spend_gauge_value"]);
			new_skill.max_level = Convert.ToInt32(data["max_level"]);
			new_skill.effect_rise_x = Convert.ToInt32(data["effect_up_x_value"]);
			new_skill.effect_rise_y = Convert.ToInt32(data["effect_up_y_value"]);
			new_skill.wait = Convert.ToInt32(data["card_skill_wait_time"]);
			new_skill.description_text = data["description_text"].ToString();

			card_skills.Add(new_skill.skill_id, new_skill);
		}

		/// <summary>
		/// level and skill_level come from Add's top-level fields. Stats, attribute, skill and
		/// ability are derived from the master and skill dictionaries rather than read from the
		/// record.
		/// </summary>
		private void __setUserCard(Dictionary<string, object> data, int level, int skill_level)
		{
			if(user_cards == null)
			{
				user_cards = new Dictionary<int, userCard>();
			}
			else if(user_cards.ContainsKey(Convert.ToInt32(data["id"])))return;

			userCard new_user_card = new userCard();
			new_user_card.user_cards_id = Convert.ToInt32(data["id"]);
			new_user_card.card_masters_id = Convert.ToInt32(data["card_masters_id"]);
			new_user_card.level = level;
			new_user_card.skill_level = skill_level;

			new_user_card.friendship_point = Convert.ToInt32(data["friendship_point"]);

			// If the card's master has not been stored, all derived stats and ids fall back to
			// zero.
			if(master_cards != null && master_cards.ContainsKey(new_user_card.card_masters_id))
			{
				// Each of the four stats uses the master's initial/max pair for that stat, the
				// card's level, the master's max_level and the card's friendship points.
				new_user_card.hp = CalculationStatus(master_cards[new_user_card.card_masters_id].initial_hp, master_cards[new_user_card.card_masters_id].max_hp, new_user_card.level, master_cards[new_user_card.card_masters_id].max_level, new_user_card.friendship_point);
				new_user_card.atk = CalculationStatus(master_cards[new_user_card.card_masters_id].initial_attack, master_cards[new_user_card.card_masters_id].max_attack, new_user_card.level, master_cards[new_user_card.card_masters_id].max_level, new_user_card.friendship_point);
				new_user_card.def = CalculationStatus(master_cards[new_user_card.card_masters_id].initial_defense, master_cards[new_user_card.card_masters_id].max_defense, new_user_card.level, master_cards[new_user_card.card_masters_id].max_level, new_user_card.friendship_point);
				new_user_card.spd = CalculationStatus(master_cards[new_user_card.card_masters_id].initial_agility, master_cards[new_user_card.card_masters_id].max_agility, new_user_card.level, master_cards[new_user_card.card_masters_id].max_level, new_user_card.friendship_point);
				new_user_card.attribute = master_cards[new_user_card.card_masters_id].attribute;
				new_user_card.skill_id = master_cards[new_user_card.card_masters_id].skill_id;
				new_user_card.ability_id = master_cards[new_user_card.card_masters_id].ability_id;
			}
			else
			{
				new_user_card.hp = new_user_card.atk = new_user_card.def = new_user_card.spd = 0;
				new_user_card.skill_id = 0;
				new_user_card.ability_id = 0;
				new_user_card.attribute = 0;
			}

			// skill_id comes from the master, so when the master was missing it is 0 and effects
			// stay 0 unless a skill with id 0 is stored.
			if(card_skills != null && card_skills.ContainsKey(new_user_card.skill_id))
			{
				// Scales the skill's base x and y effects by the card's skill_level, using the
				// skill's rise values.
				new_user_card.skill_effect_x = CalculationSkillValue(card_skills[new_user_card.skill_id].effect_x, card_skills[new_user_card.skill_id].effect_rise_x, new_user_card.skill_level);
				new_user_card.skill_effect_y = CalculationSkillValue(card_skills[new_user_card.skill_id].effect_y, card_skills[new_user_card.skill_id].effect_rise_y, new_user_card.skill_level);
			}
			else
			{
				new_user_card.skill_effect_x = new_user_card.skill_effect_y = 0;
			}

			new_user_card.exp = Convert.ToInt32(data["exp"]);
			new_user_card.skill_exp = Convert.ToInt32(data["card_skill_exp"]);
			new_user_card.overlap_count = Convert.ToInt32(data["overlap_count"]);
			new_user_card.lock_flag = Convert.ToInt32(data["lock_flag"]);
			// created is always set to empty; the record's own fields beyond those above are not
			// read.
			new_user_card.created = string.Empty;
			user_cards.Add(new_user_card.user_cards_id, new_user_card);
		}

		/// <summary>
		/// Same create-or-skip-duplicate pattern as the other setters; every key read below must be
		/// present.
		/// </summary>
		private void __setCardAbility(Dictionary<string, object> data)
		{
			if(card_abilitys == null)
			{
				card_abilitys = new Dictionary<int, cardAbility>();
			}
			else if(card_abilitys.ContainsKey(Convert.ToInt32(data["id"])))return;

			cardAbility new_ability;
			new_ability.ability_id = Convert.ToInt32(data["id"]);
			new_ability.name = data["name"].ToString();
			new_ability.trigger_id = Convert.ToInt32(data["card_ability_trigger_type_masters_id"]);
			new_ability.trigger_value = Convert.ToInt32(data["trigger_value"]);
			new_ability.effect_id = Convert.ToInt32(data["card_ability_effect_type_masters_id"]);
			new_ability.effect_x = Convert.ToInt32(data["effect_x_value"]);
			new_ability.effect_y = Convert.ToInt32(data["effect_y_value"]);
			new_ability.effect_target = Convert.ToInt32(data["effect_target_type_masters_id"]);
			new_ability.abnormal_id = Convert.ToInt32(data["state_abnormal_masters_id"]);
			new_ability.description_text = data["description_text"].ToString();
			
			card_abilitys.Add(new_ability.ability_id, new_ability);
		}
	}
}
