/*
 * Manages jams, turn-limited effects placed on battle characters. Each JamBaseData row links a jam
 * id to an effect id, X and Y values and a turn count, and jamDataList holds a BattleJamData
 * template per effect. AddJam rolls against the character's resistance, then AddJamData finds the
 * row and template, clones the template, fills it from the row and hands it to the actor. Apply
 * carries out an effect at one of three scenes, and SubJum undoes what the Trigger scene did.
 * SetEffectiveIconManager has to be called before any jam is added, because the clone's sprites
 * are resolved through that manager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
    public class BattleJamManager : MonoBehaviour
    {
        /// <summary>
        /// Values are compared as ints with JamBaseData.effectId, so they must match the row data.
        /// SubJum handles every value except None. Apply's Trigger branch also leaves out Palsy and
        /// SlipDamage, which act only in the StartTurn and EndTurn branches.
        /// </summary>
        public enum EffectJamID
        {
            None = 0,

            AtkDown = 1,
            DefDown = 2,
            VelDown = 3,
            AtkDefDown = 4,
            AtkVelDown = 5,
            AllDown = 6,

            SkillBlock = 7,
            Palsy = 8,

            AttackTypeResDown = 9,
            DefenceTypeResDown = 10,
            TechnicalTypeResDown = 11,
            SupportTypeResDown = 12,
            JammingTypeResDown = 13,
            BalanceTypeResDown = 14,

            SlipDamage = 15,

            AbilityBlock = 16,
            AbilityEffectBlock = 17,
            ArmorEffectBlock = 18,
            AbilityArmorEffectBlock = 19,
        }

        /// <summary>
        /// Selects which branch of Apply runs. For any effect not listed under that scene, the call
        /// changes nothing.
        /// </summary>
        public enum JamApplyScene
        {
            Trigger,
            StartTurn,
            EndTurn,
        }

        /// <summary>
        /// Set through SetEffectiveIconManager. AddJamData dereferences it for every sprite of a
        /// cloned jam, so if it is still null, adding a jam whose template has sprites throws
        /// NullReferenceException.
        /// </summary>
        private EffectiveIconManager effectiveIconManager;

        /// <summary>
        /// One data row for a jam. effectId selects the template whose EffectJamID equals it as an
        /// int. effectX and effectY become the clone's xValue and yValue, and turn becomes its
        /// effectTurn.
        /// </summary>
        [System.Serializable]
        public class JamBaseData
        {
            public int id;
            public int effectId;
            public int effectX;
            public int effectY;
            public int turn;
            /// <summary>
            /// Explicit parameterless constructor, needed because declaring the other constructor
            /// removes the implicit one.
            /// </summary>
            public JamBaseData(){}
            public JamBaseData(int id, int effectId, int effectX, int effectY, int turn)
            {
                this.id = id;
                this.effectId = effectId;
                this.effectX = effectX;
                this.effectY = effectY;
                this.turn = turn;
            }
        }

        /// <summary>
        /// Searched by id with List.Find, which returns the first match, so a duplicated id
        /// resolves to the earlier row.
        /// </summary>
        public List<JamBaseData> jamBaseDataList = new List<JamBaseData>();
        /// <summary>
        /// Templates, one per effect. As with the rows, the first entry with a matching effectId
        /// wins. AddJamData clones these rather than giving them to actors directly.
        /// </summary>
        public List<BattleJamData>	jamDataList = new List<BattleJamData>();

        public void SetEffectiveIconManager(EffectiveIconManager effectiveIconManager)
        {
            this.effectiveIconManager = effectiveIconManager;
        }

        public void AddJamBaseData(JamBaseData baseData)
        {
            jamBaseDataList.Add(baseData);
        }

        /// <summary>
        /// Resolves a jam id to its template through the same two lookups as AddJamData, logging
        /// and returning null if either one misses. The result is the template object from
        /// jamDataList itself, without the row's turn or X and Y values copied in.
        /// </summary>
        public BattleJamData GetBattleJamDataBase(int jamId)
        {
            var jamBase = jamBaseDataList.Find((BattleJamManager.JamBaseData data) => { return data.id == jamId; });
            if(jamBase == null)
            {
                Debug.LogError(string.Format("Jam base is null : jamId = {0}", jamId));
                return null;
            }
            var jam = jamDataList.Find((BattleJamData data) => { return (int)data.effectId == jamBase.effectId; });
            if(jam == null)
            {
                Debug.LogError(string.Format("Jam data is null : jamEffectId = {0}", jamBase.effectId));
                return null;
            }
            return jam;
        }

        public void AddJam(CharaActor actor, int jamId)
        {
            // Random.Range with int arguments excludes the upper bound, giving 0 to 99. With
            // ResJam 30, a roll of 0 to 29 resists, a 30% chance. ResJam of 100 or more always
            // resists, and 0 or less never does.
            var random = UnityEngine.Random.Range(0, 100);
            if(random < actor.Chara.ResJam)
            {
                Debug.Log("Resist Jam!!");
                return;
            }
            AddJamData(actor, jamId);
        }

        /// <summary>
        /// Adds a jam with no resistance roll. currentTurn lets a caller start the clone part way
        /// through its duration instead of at 0. This only registers the jam on the actor; no stat
        /// changes here, those come from Apply.
        /// </summary>
        public void AddJamData(CharaActor actor, int jamId, int currentTurn = 0)
        {
            var jamBase = jamBaseDataList.Find((BattleJamManager.JamBaseData data) => { return data.id == jamId; });
            if (jamBase == null)
            {
                Debug.LogError(string.Format("Jam base is null : jamId = {0}", jamId));
                return;
            }

            var jam = jamDataList.Find((BattleJamData data) => { return (int)data.effectId == jamBase.effectId; });
            if (jam == null)
            {
                Debug.LogError(string.Format("Jam data is null : jamEffectId = {0}", jamBase.effectId));
                return;
            }

            // If the character already holds a jam with the same effect, that jam is kept. Its
            // turn count is not refreshed and the new row's values are ignored, even when the jam
            // id differs.
            if(actor.HasBattleJam(jam.effectId))
            {
                return;
            }

            // Unity's Instantiate clones the template, so each actor gets its own turn counter and
            // values while the template stays as it was.
            var jamdata = Instantiate<BattleJamData>(jam);

            foreach(var sprite in jamdata.spriteList)
            {
                // Sprite resources are looked up by resourceId when the jam is added and stored on
                // the clone.
                sprite.resourceData = effectiveIconManager.GetResourceData(sprite.resourceId);
            }

            jamdata.effectTurn = jamBase.turn;
            jamdata.xValue = jamBase.effectX;
            jamdata.yValue = jamBase.effectY;
            // Set directly, which takes the place of Init's reset to 0.
            jamdata.currentTurn = currentTurn;
            jamdata.jamId = jamId;

            actor.SetBattleJam(jamdata);
        }

        /// <summary>
        /// Undoes the Trigger scene of Apply for one jam, using the same expressions with the sign
        /// flipped. Each amount is recomputed from the current base stat, so it cancels exactly
        /// only if that stat is unchanged since Apply ran.
        /// </summary>
        public void SubJum(CharaActor actor, BattleJamData jamData)
        {		
            switch (jamData.effectId)
            {
                case BattleJamManager.EffectJamID.AtkDown:
                {
                    // The cast binds to BaseAtk alone, so the product is an integer and the
                    // division by 100 truncates. BaseAtk 155 with xValue 20 gives 3100 / 100 = 31,
                    // added back here after Apply subtracted 31.
                    actor.Chara.triggerEnhancedAtk += (int)actor.Chara.BaseAtk * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.DefDown:
                {
                    actor.Chara.triggerEnhancedDef += (int)actor.Chara.BaseDef * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.VelDown:
                {
                    actor.Chara.triggerEnhancedVel += (int)actor.Chara.BaseVel * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.AtkDefDown:
                {
                    actor.Chara.triggerEnhancedAtk += (int)actor.Chara.BaseAtk * jamData.xValue / 100;
                    actor.Chara.triggerEnhancedDef += (int)actor.Chara.BaseDef * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.AtkVelDown:
                {
                    actor.Chara.triggerEnhancedAtk += (int)actor.Chara.BaseAtk * jamData.xValue / 100;
                    actor.Chara.triggerEnhancedVel += (int)actor.Chara.BaseVel * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.AllDown:
                {
                    actor.Chara.triggerEnhancedAtk += (int)actor.Chara.BaseAtk * jamData.xValue / 100;
                    actor.Chara.triggerEnhancedDef += (int)actor.Chara.BaseDef * jamData.xValue / 100;
                    actor.Chara.triggerEnhancedVel += (int)actor.Chara.BaseVel * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.AttackTypeResDown:
                {
                    // All six type-resistance effects scale from BaseDef, whichever attack type
                    // they name.
                    actor.Chara.triggerDResAttackDef += (int)actor.Chara.BaseDef * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.DefenceTypeResDown:
                {
                    actor.Chara.triggerDResDefenceDef += (int)actor.Chara.BaseDef * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.TechnicalTypeResDown:
                {
                    actor.Chara.triggerDResTechnicalDef += (int)actor.Chara.BaseDef * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.SupportTypeResDown:
                {
                    actor.Chara.triggerDResSupportDef += (int)actor.Chara.BaseDef * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.JammingTypeResDown:
                {
                    actor.Chara.triggerDResJammingDef += (int)actor.Chara.BaseDef * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.BalanceTypeResDown:
                {
                    actor.Chara.triggerDResBalanceDef += (int)actor.Chara.BaseDef * jamData.xValue / 100;
                    break;
                }
                case BattleJamManager.EffectJamID.SkillBlock:
                {
                    actor.Chara.SkillBlock = false;
                    break;
                }
                case BattleJamManager.EffectJamID.Palsy:
                {
                    // Clears the flag that the StartTurn roll in Apply may have set.
                    actor.Chara.Palsy = false;
                    break;
                }
                case BattleJamManager.EffectJamID.SlipDamage:
                {
                    // Sets ReceiveDam to 0 rather than subtracting the slip amounts, so any value
                    // held in ReceiveDam at this point is cleared along with them.
                    actor.Chara.ReceiveDam = 0;
                    break;
                }
                case BattleJamManager.EffectJamID.AbilityBlock:
                {
                    actor.Chara.AbilityBlock = false;
                    break;
                }
                case BattleJamManager.EffectJamID.AbilityEffectBlock:
                {
                    actor.Chara.AbilityEffectBlock = false;
                    // Shows the enhanced ability icon again, which the Trigger scene hid.
                    actor.SetActiveEnhancedIcon(true, newBattleUIManager.IconRecieveType.EnhancedAbility);
                    break;
                }
                case BattleJamManager.EffectJamID.ArmorEffectBlock:
                {
                    actor.Chara.ArmorEffectBlock = false;
                    actor.SetActiveEnhancedIcon(true, newBattleUIManager.IconRecieveType.EnhancedArmor);
                    break;
                }
                case BattleJamManager.EffectJamID.AbilityArmorEffectBlock:
                { 
                    // Clears both blocks and shows both icons, mirroring the combined Trigger
                    // case.
                    actor.Chara.AbilityEffectBlock = false;
                    actor.Chara.ArmorEffectBlock = false;
                    actor.SetActiveEnhancedIcon(true, newBattleUIManager.IconRecieveType.EnhancedAbility);
                    actor.SetActiveEnhancedIcon(true, newBattleUIManager.IconRecieveType.EnhancedArmor);
                    break;
                }
            }
        }

        /// <summary>
        /// Carries out one jam at one scene. Trigger applies the lasting part once, and SubJum is
        /// its reverse; StartTurn and EndTurn hold the per-turn parts. The scene checks are
        /// separate ifs, but since applyScene holds a single value, a call enters only one of them.
        /// </summary>
        public void Apply(JamApplyScene applyScene, CharaActor actor, BattleJamData jamData)
        {
            if(applyScene == JamApplyScene.Trigger)
            {
                switch (jamData.effectId)
                {
                    // A positive xValue lowers the stat by that percent of its base, truncated:
                    // BaseAtk 155 with xValue 20 subtracts 31. AtkDefDown, AtkVelDown and AllDown
                    // apply the same percentage to each stat they name.
                    case BattleJamManager.EffectJamID.AtkDown:
                        {
                            actor.Chara.triggerEnhancedAtk -= (int)actor.Chara.BaseAtk * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.DefDown:
                        {
                            actor.Chara.triggerEnhancedDef -= (int)actor.Chara.BaseDef * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.VelDown:
                        {
                            actor.Chara.triggerEnhancedVel -= (int)actor.Chara.BaseVel * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.AtkDefDown:
                        {
                            actor.Chara.triggerEnhancedAtk -= (int)actor.Chara.BaseAtk * jamData.xValue / 100;
                            actor.Chara.triggerEnhancedDef -= (int)actor.Chara.BaseDef * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.AtkVelDown:
                        {
                            actor.Chara.triggerEnhancedAtk -= (int)actor.Chara.BaseAtk * jamData.xValue / 100;
                            actor.Chara.triggerEnhancedVel -= (int)actor.Chara.BaseVel * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.AllDown:
                        {
                            actor.Chara.triggerEnhancedAtk -= (int)actor.Chara.BaseAtk * jamData.xValue / 100;
                            actor.Chara.triggerEnhancedDef -= (int)actor.Chara.BaseDef * jamData.xValue / 100;
                            actor.Chara.triggerEnhancedVel -= (int)actor.Chara.BaseVel * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.AttackTypeResDown:
                        {
                            actor.Chara.triggerDResAttackDef -= (int)actor.Chara.BaseDef * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.DefenceTypeResDown:
                        {
                            actor.Chara.triggerDResDefenceDef -= (int)actor.Chara.BaseDef * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.TechnicalTypeResDown:
                        {
                            actor.Chara.triggerDResTechnicalDef -= (int)actor.Chara.BaseDef * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.SupportTypeResDown:
                        {
                            actor.Chara.triggerDResSupportDef -= (int)actor.Chara.BaseDef * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.JammingTypeResDown:
                        {
                            actor.Chara.triggerDResJammingDef -= (int)actor.Chara.BaseDef * jamData.xValue / 100;
                            break;
                        }
                    case BattleJamManager.EffectJamID.BalanceTypeResDown:
                        {
                            actor.Chara.triggerDResBalanceDef -= (int)actor.Chara.BaseDef * jamData.xValue / 100;
                            break;
                        }
                    // Only flags are set in the block cases; they stay set until SubJum clears
                    // them.
                    case BattleJamManager.EffectJamID.SkillBlock:
                        {
                            actor.Chara.SkillBlock = true;
                            break;
                        }
                    case BattleJamManager.EffectJamID.AbilityBlock:
                        {
                            actor.Chara.AbilityBlock = true;
                            break;
                        }
                    case BattleJamManager.EffectJamID.AbilityEffectBlock:
                        {
                            actor.Chara.AbilityEffectBlock = true;
                            // Hides the ability enhancement icon while the block lasts.
                            actor.SetActiveEnhancedIcon(false, newBattleUIManager.IconRecieveType.EnhancedAbility);
                            break;
                        }
                    case BattleJamManager.EffectJamID.ArmorEffectBlock:
                        {
                            actor.Chara.ArmorEffectBlock = true;
                            actor.SetActiveEnhancedIcon(false, newBattleUIManager.IconRecieveType.EnhancedArmor);
                            break;
                        }
                    case BattleJamManager.EffectJamID.AbilityArmorEffectBlock:
                        {
                            actor.Chara.AbilityEffectBlock = true;
                            actor.Chara.ArmorEffectBlock = true;
                            actor.SetActiveEnhancedIcon(false, newBattleUIManager.IconRecieveType.EnhancedAbility);
                            actor.SetActiveEnhancedIcon(false, newBattleUIManager.IconRecieveType.EnhancedArmor);
                            break;
                        }
                }
            }

            if (applyScene == JamApplyScene.StartTurn)
            {
                switch (jamData.effectId)
                {
                    // Re-rolled every time this scene runs, so paralysis can lapse and return
                    // while the jam lasts. xValue is the percent chance: with 25, rolls of 0 to 24
                    // paralyze and 25 to 99 clear the flag.
                    case BattleJamManager.EffectJamID.Palsy:
                        {
                            if(UnityEngine.Random.Range(0, 100) < jamData.xValue)
                            {
                                actor.Chara.Palsy = true;
                            }
                            else
                            {
                                actor.Chara.Palsy = false;
                            }
                            break;
                        }
                }
            }


            if(applyScene == JamApplyScene.EndTurn)
            {
                switch (jamData.effectId)
                {
                    case BattleJamManager.EffectJamID.SlipDamage:
                        {
                            // Adds xValue percent of MaxHP, truncated, each time this scene runs,
                            // so the amount builds up in ReceiveDam across turns; SubJum sets it
                            // back to 0. MaxHP 850 with xValue 10 adds 85 per call.
                            actor.Chara.ReceiveDam += (int)actor.Chara.MaxHP * jamData.xValue / 100;
                            break;
                        }
                }
            }
        }

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
    
} 
