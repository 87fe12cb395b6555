/*
 * Holds one card ability for a battle character and applies it when its trigger condition is met.
 * Setting Ability copies the trigger, the effect and their X and Y values from the CardAbility,
 * casting master ids onto the enums below. A caller then polls CheckTrigger, which may call Apply.
 * Apply marks the ability applied, counts down turnsLeft and starts a one-second coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelnoZa
{
	public class BattleAbility : MonoBehaviour
	{
		/// <summary>
		/// Values must equal the effect-type master ids, since LoadAbilityData casts those ids
		/// straight to this enum; TriggerType below works the same way.
		/// </summary>
		public enum EffectType
		{
			ATK_UP = 1,
			DEF_UP = 2,
			VEL_UP = 3,
			ALL_UP = 4,
			HP_UP_ATK_UP = 5,
			HP_UP_DEF_UP = 6,
			HP_UP_VEL_UP = 7,
			STAMINA_AVOID = 8,
			STAMINA_DAMAGE = 9,
			SPECIAL_ATK_UP = 10,
			STAMINA_UP = 11,
			ATK_UP_DEF_DOWN = 12,
			INVINCIBLE = 13,
			NO_POISON = 14,
			REFLECT = 15,
			REFILL_DAMAGE = 16,
			ADDARMOR_STAMINA_DOWN = 17,
	        POISON_DAMAGE = 18,
	        STAMINA_ATK = 19,
    	}
	
		public enum TriggerType
		{
			START = 1,
			HP_LESS = 2,
			HP_MORE = 3,
			SP_LESS = 4,
			SP_MORE = 5,
			TURNS_FOR_Y = 6,
			TURNS_FOREVER = 7,
		}
	
		private CardAbility ability;
		public bool abilityEnabled = false;
		public bool abilityApplied = false;
		
		public EffectType effect;
		public TriggerType trigger;
		public float effectValueX;
		public float effectValueY;
		public float triggerValueX;
		public float triggerValueY;
		public Battle.TBC.BattleCharacter character;
		/// <summary>
		/// -1 means no turn limit and is never decremented; a positive count drops by one per Apply
		/// and stops at 0, where CheckTrigger calls Disable for TURNS_FOR_Y.
		/// </summary>
		public int turnsLeft = -1;
		
		public CardAbility Ability
	    {
			set
			{
				ability = value;
				LoadAbilityData();
			}
			get
			{
				return ability;
			}
		}
		
		public void CheckTrigger()
		{
			if (character == null)
			{
				return;
			}
		
	        if (trigger == TriggerType.START)
	        {
	            // START fires once: after the first Apply sets abilityApplied, later calls skip
	            // it.
	            if (!abilityEnabled && !abilityApplied)
	            {
	                Apply();
	            }
	        }
	
			// The HP and SP triggers compare against triggerValueX only and re-apply on every call
			// while the condition holds.
			if (trigger == TriggerType.HP_LESS)
			{
				if (character.HP < triggerValueX)
				{
					Apply();
				}
			}
	
			if (trigger == TriggerType.HP_MORE)
			{
				if (character.HP > triggerValueX)
				{
					Apply();
				}
			}
	
			if (trigger == TriggerType.SP_LESS)
			{
				if (character.SP < triggerValueX)
				{
					Apply();
				}
			}
	
			if (trigger == TriggerType.SP_MORE)
			{
				if (character.SP > triggerValueX)
				{
					Apply();
				}
			}
	
			if (trigger == TriggerType.TURNS_FOREVER)
			{
				Apply();
			}
	
			if (trigger == TriggerType.TURNS_FOR_Y)
			{
				if (turnsLeft == 0)
				{
					Disable();
				}
			}
		}
	
		public void LoadAbilityData()
		{
			if (ability != null)
			{
				trigger = (TriggerType)ability.CardAbilityTriggerTypeMastersId;
				effect = (EffectType)ability.CardAbilityEffectTypeMastersId;
				effectValueX = ability.EffectXValue;
				effectValueY = ability.EffectYValue;
				triggerValueX = ability.TriggerValueX;
				triggerValueY = ability.TriggerValueY;
			}
		}
	
	    public void Apply()
	    {
			abilityApplied = true;
	
			if (turnsLeft != -1)
			{
				if (turnsLeft > 0)
				{
					turnsLeft -= 1;
				}
			}
			StartCoroutine(BringCutin());
	    }
	
		IEnumerator BringCutin()
		{
	        yield return new WaitForSeconds(1.0f);
		}
	
	    public IEnumerator StartEffects()
	    {
	        yield return new WaitForSeconds(1.0f);
			character.goingBack = true;
		}
	
	    public void Enable()
	    {
	        Apply();
	    }
	
	    public void Disable()
	    {
	    }
	}
}
