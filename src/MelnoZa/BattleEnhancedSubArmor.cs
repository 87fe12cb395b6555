/*
 * Applies and removes the stat and damage bonuses listed in a character's armor data, tracked once
 * per timelineId. StartSubArmor walks armorData.subArmorList and adds each entry's effect to the
 * character's trigger fields. StopSubArmor walks the same list and subtracts amounts computed by
 * the same formulas, so the two have to be called in pairs for the totals to return to where they
 * were. The isStart dictionary rejects a second Start, or a second Stop, in a row with a warning.
 * Entry ids are matched against TypeId values; ids outside 1–16 are logged as errors and skipped
 * while the rest of the list is still processed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
    public class BattleEnhancedSubArmor : MonoBehaviour
    {
        /// <summary>
        /// Serializable pairing of a TypeId with a text description, so that the subArmorBase list
        /// below can be edited in the Unity inspector.
        /// </summary>
        [System.Serializable]
        public class SubArmorBase
        {
            public TypeId typeId;	//ID
            public string description;	//Desc
        }

        public List<SubArmorBase> subArmorBase = new List<SubArmorBase>();

        /// <summary>
        /// These numbers are what subArmorId must hold, because the switches compare the int id
        /// against each value cast to int. Values 1–4 are percentage boosts of a base stat. Values
        /// 5–10 and 11–16 are flat amounts added to the Give and Regist damage fields, one per
        /// attack type.
        /// </summary>
        public enum TypeId
        {
            ATK = 1,
            DEF = 2,
            VEL = 3,
            HP = 4,

            GiveDAMAttack = 5,
            GiveDAMTechnical = 6,
            GiveDAMDefence = 7,
            GiveDAMJamming = 8,
            GiveDAMSupport = 9,
            GiveDAMBalance = 10,

            RegistDAMAttack = 11,
            RegistDAMTechnical = 12,
            RegistDAMDefence = 13,
            RegistDAMJamming = 14,
            RegistDAMSupport = 15,
            RegistDAMBalance = 16,
        }

        /// <summary>
        /// Started flag per timelineId, where a missing key counts as stopped. The flag flips
        /// before the armor data is checked. A character with no armor data or no sub armor list
        /// therefore still toggles, and still needs a matching Stop before the next Start succeeds.
        /// </summary>
        private Dictionary<int, bool> isStart = new Dictionary<int, bool>();

        /// <summary>
        /// Adds every sub armor entry of the actor's armor to its trigger fields. Entries of the
        /// same type stack, and each is computed from the base stat rather than compounding: two
        /// ATK entries of 10 on BaseAtk 100 add 10 and 10, for 20.
        /// </summary>
        public void StartSubArmor(CharaActor actor)
        {
            // Registers an unseen timelineId as stopped, so the indexer on the next line cannot
            // throw KeyNotFoundException.
            if(!isStart.ContainsKey(actor.Chara.timelineId)) isStart.Add(actor.Chara.timelineId, false);
            if(isStart[actor.Chara.timelineId])
            {
                // A second Start without a Stop in between ends here, so bonuses are not added
                // twice for the same timelineId.
                Debug.LogWarning("PlaySubArmor : Already been started !!!");
                return;
            }
            isStart[actor.Chara.timelineId] = true;
            
            // With no armor data or no sub armor list there is nothing to apply, but the started
            // flag stays set.
            if(actor.Chara.GetCharaAsset().CharaDataAsset.armorData == null) return;
            if(actor.Chara.GetCharaAsset().CharaDataAsset.armorData.subArmorList == null) return;

            var subArmors = actor.Chara.GetCharaAsset().CharaDataAsset.armorData.subArmorList;
            foreach(var subArmor in subArmors)
            {
                // subArmorId is a plain int, compared against each TypeId cast to int.
                switch (subArmor.subArmorId)
                {
                    case (int)TypeId.ATK:
                        // Percentage of BaseAtk, rounded half up by adding 0.5 before the cast
                        // truncates. BaseAtk 125 with value 10 gives 12.5 + 0.5 = 13.0, so 13.
                        // BaseAtk 123 gives 12.3 + 0.5 = 12.8, truncated to 12.
                        actor.Chara.triggerEnhancedAtk += (int)(0.5f + (float)actor.Chara.BaseAtk * (float)subArmor.subArmorValue / 100);
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.DEF:
                        // Same rounding as the ATK case, from BaseDef.
                        actor.Chara.triggerEnhancedDef += (int)(0.5f +(float)actor.Chara.BaseDef * (float)subArmor.subArmorValue / 100);
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.VEL:
                        // Same rounding again, from BaseVel.
                        actor.Chara.triggerEnhancedVel += (int)(0.5f + (float)actor.Chara.BaseVel * (float)subArmor.subArmorValue / 100);
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.HP:
                        {
                            // Maximum HP including every bonus already added, read before this
                            // entry's bonus so that the ratio below compares the old and new
                            // maxima.
                            int beforeMaxHp = (int)actor.Chara.BaseMaxHP + actor.Chara.triggerEnhancedMaxHp;
                            // The bonus is rounded like ATK and taken from BaseMaxHP alone, so it
                            // does not depend on bonuses already in triggerEnhancedMaxHp.
                            actor.Chara.triggerEnhancedMaxHp += (int)(0.5f + (float)actor.Chara.BaseMaxHP * (float)subArmor.subArmorValue / 100);
                            int afterMaxHp = (int)actor.Chara.BaseMaxHP + actor.Chara.triggerEnhancedMaxHp;
                            // Only a living character is rescaled, so one at 0 HP stays at 0.
                            // Example: BaseMaxHP 1000, no earlier bonus, value 20 gives a bonus of
                            // 200. The maximum goes from 1000 to 1200, and HP 500 becomes 500 *
                            // 1200 / 1000 = 600. Mathf.Max keeps a living character from being
                            // rounded down to 0.
                            if (actor.Chara.HP > 0)
                            {
                                // 強化した分HPが増えるのはわかりにくいので最大HPに差分を足した値でのHP割合に修正しておく
                                actor.Chara.HP = Mathf.Max(1, (int)((actor.Chara.HP * afterMaxHp / beforeMaxHp) + 0.5f));
                            }
                        }
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    // Give and Regist entries add subArmorValue as a flat number, with no base
                    // stat and no rounding involved.
                    case (int)TypeId.GiveDAMAttack:
                        actor.Chara.triggerGiveAttackDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMTechnical:
                        actor.Chara.triggerGiveTechnicalDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMDefence:
                        actor.Chara.triggerGiveDefenceDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMJamming:
                        actor.Chara.triggerGiveJammingDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMSupport:
                        actor.Chara.triggerGivetSupportDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMBalance:
                        actor.Chara.triggerGiveBalanceDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMAttack:
                        actor.Chara.triggerRegistAttackDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMTechnical:
                        actor.Chara.triggerRegistTechnicalDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMDefence:
                        actor.Chara.triggerRegistDefenceDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMJamming:
                        actor.Chara.triggerRegistJammingDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMSupport:
                        actor.Chara.triggerRegistSupportDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMBalance:
                        actor.Chara.triggerRegistBalanceDamage += subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    // An unknown id only logs an error. The loop continues, so the remaining
                    // entries are still applied.
                    default:
                        Debug.LogError("none sub armor id : id = " + subArmor.subArmorId);
                        break;
                }
            }
        }

        private void Log(bool isOn, CharaActor actor, TypeId typeId, int value)
        {
        }

        /// <summary>
        /// Undoes StartSubArmor by recomputing each amount with the same formula and subtracting
        /// it. The amounts are recomputed, not stored. The percentage cases therefore return
        /// exactly to their earlier totals only if the base stats and subArmorList are unchanged
        /// since Start.
        /// </summary>
        public void StopSubArmor(CharaActor actor)
        {
            // An unseen timelineId is registered as stopped, so a Stop with no earlier Start
            // reaches the warning below.
            if(!isStart.ContainsKey(actor.Chara.timelineId)) isStart.Add(actor.Chara.timelineId, false);
            if(!isStart[actor.Chara.timelineId])
            {
                // A Stop without a matching Start ends here, so nothing is subtracted that was not
                // added.
                Debug.LogWarning("StopSubArmor : Already been stopped !!!");
                return;
            }
            isStart[actor.Chara.timelineId] = false;

            if(actor.Chara.GetCharaAsset().CharaDataAsset.armorData == null) return;
            if(actor.Chara.GetCharaAsset().CharaDataAsset.armorData.subArmorList == null) return;

            var subArmors = actor.Chara.GetCharaAsset().CharaDataAsset.armorData.subArmorList;
            foreach(var subArmor in subArmors)
            {
                switch (subArmor.subArmorId)
                {
                    case (int)TypeId.ATK:
                        // Same expression as in Start, so with BaseAtk 125 and value 10 the 13
                        // added earlier is removed.
                        actor.Chara.triggerEnhancedAtk -= (int)(0.5f + (float)actor.Chara.BaseAtk * (float)subArmor.subArmorValue / 100);
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.DEF:
                        actor.Chara.triggerEnhancedDef -= (int)(0.5f + (float)actor.Chara.BaseDef * (float)subArmor.subArmorValue / 100);
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.VEL:
                        actor.Chara.triggerEnhancedVel -= (int)(0.5f + (float)actor.Chara.BaseVel * (float)subArmor.subArmorValue / 100);
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.HP:
                        {
                            // Reverse of the Start case. With BaseMaxHP 1000 and value 20, the
                            // maximum falls from 1200 to 1000 and HP 600 becomes 600 * 1000 / 1200
                            // = 500. A character at full HP, 1200, ends at 1000, still full.
                            int beforeMaxHp = (int)actor.Chara.BaseMaxHP + actor.Chara.triggerEnhancedMaxHp;
                            actor.Chara.triggerEnhancedMaxHp -= (int)(0.5f + (float)actor.Chara.BaseMaxHP * (float)subArmor.subArmorValue / 100);
                            int afterMaxHp = (int)actor.Chara.BaseMaxHP + actor.Chara.triggerEnhancedMaxHp;
                            if (actor.Chara.HP > 0)
                            {
                                // 強化した分HPが増えるのはわかりにくいので最大HPに差分を足した値でのHP割合に修正しておく
                                actor.Chara.HP = Mathf.Max(1, (int)((actor.Chara.HP * afterMaxHp / beforeMaxHp) + 0.5f));
                            }
                        }
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    // The flat cases subtract the raw subArmorValue that Start added, so they
                    // cancel regardless of any stat change in between.
                    case (int)TypeId.GiveDAMAttack:
                        actor.Chara.triggerGiveAttackDamage -= subArmor.subArmorValue;
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMTechnical:
                        actor.Chara.triggerGiveTechnicalDamage -= subArmor.subArmorValue;
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMDefence:
                        actor.Chara.triggerGiveDefenceDamage -= subArmor.subArmorValue;
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMJamming:
                        actor.Chara.triggerGiveJammingDamage -= subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMSupport:
                        actor.Chara.triggerGivetSupportDamage -= subArmor.subArmorValue;
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.GiveDAMBalance:
                        actor.Chara.triggerGiveBalanceDamage -= subArmor.subArmorValue;
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMAttack:
                        actor.Chara.triggerRegistAttackDamage -= subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMTechnical:
                        actor.Chara.triggerRegistTechnicalDamage -= subArmor.subArmorValue;
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMDefence:
                        actor.Chara.triggerRegistDefenceDamage -= subArmor.subArmorValue;
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMJamming:
                        actor.Chara.triggerRegistJammingDamage -= subArmor.subArmorValue;
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMSupport:
                        actor.Chara.triggerRegistSupportDamage -= subArmor.subArmorValue;
                        Log(true, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    case (int)TypeId.RegistDAMBalance:
                        actor.Chara.triggerRegistBalanceDamage -= subArmor.subArmorValue;
                        Log(false, actor, (TypeId)subArmor.subArmorId, subArmor.subArmorValue);
                        break;
                    // Unknown ids are reported again on each Stop and skipped.
                    default:
                        Debug.LogError("none sub armor id : id = " + subArmor.subArmorId);
                        break;
                }
            }
        }
    }
}
