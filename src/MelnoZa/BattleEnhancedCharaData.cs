/*
 * Keeps per-character records of enhancements. Init stores the actor, its party, its enemies and
 * its armor, ability and sub-armor sources. OnEnhancedArmor and OnEnhancedAbility re-check whether
 * each source is active and start or stop it. Starting asks the source to create visuals on the
 * actors it affects, remembers those actors, and applies effects; stopping calls SubEnhanced on
 * each remembered actor and removes the effects. AddEnhanced and SubEnhanced are the receiving
 * side, keeping a stack of enhancements on this character keyed by type and source actor and
 * adding or removing their icons and visuals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NewUILayout.Battle;
using Battle;
using Battle.TBC;

namespace MelnoZa
{
    public class BattleEnhancedCharaData
    {
        //==データ供給(自分)==
        CharaActor selfActor;
        List<CharaActor> selfParty;
        List<CharaActor> selfEnemies;
        BattleEnhancedArmorData enhancedArmor;
        BattleEnhancedAbilityData enhancedAbility;
        BattleEnhancedSubArmor enhancedSubArmor;

        /// <summary>
        /// These lists hold the actors that received this character's armor or ability visuals, and
        /// each is emptied when its source stops.
        /// </summary>
        List<CharaActor> armorPlayActorList = new List<CharaActor>();
        List<CharaActor> abilityPlayActorList = new List<CharaActor>();

        /// <summary>
        /// One enhancement on this character: its type, the actor whose source granted it, and the
        /// icon resource to remove later.
        /// </summary>
        public class EnhancedStack
        {
            public EnhancedStack(BattleEnhancedEffectiveBase.EnhancedType enhancedType, CharaActor triggerActor, EffectiveIconManager.ResourceData resourceData)
            {
                this.enhancedType = enhancedType;
                this.triggerActor = triggerActor;
                this.resourceData = resourceData;
            }
            public BattleEnhancedEffectiveBase.EnhancedType enhancedType;
            public CharaActor triggerActor;
            public EffectiveIconManager.ResourceData resourceData;

        }
        List<EnhancedStack> enhancedStackList = new List<EnhancedStack>();

        public void Init(BattleEnhancedArmorData enhancedArmor, 
            BattleEnhancedAbilityData enhancedAbility,
            CharaActor selfActor,
            List<CharaActor> selfParty,
            List<CharaActor> selfEnemies,
            BattleEnhancedSubArmor enhancedSubArmor)
        {
            this.enhancedAbility = enhancedAbility;
            this.enhancedArmor = enhancedArmor;
            this.selfActor = selfActor;
            this.selfParty = selfParty;
            this.selfEnemies = selfEnemies;
            this.enhancedSubArmor = enhancedSubArmor;

            Recover();
        }

        public void Recover()
        {
        }

        public void OnEnhancedArmor()
        {
            if (enhancedArmor == null)
                return;

            // IsOn follows battleArmorEnabled. The enabled path has no check for an existing play
            // list, so each call with armor enabled runs the full start sequence.
            if(selfActor.Chara.battleArmorEnabled == true)
            {
                enhancedArmor.IsOn = true;
                this.PlayEnhancedArmor();
            }
            else
            {
                enhancedArmor.IsOn = false;
                this.StopEnhancedArmor();
            }
        }

        public void OnEnhancedAbility(int turnCount)
        {
            if (enhancedAbility == null)
                return;

            // The previous state is kept so the ability voice plays only on an off-to-on change,
            // for example when HP rises past a case 2 threshold.
            var isLastOn = enhancedAbility.IsOn;
            enhancedAbility.SetCondition(turnCount, selfActor);

            if (isLastOn != enhancedAbility.IsOn && enhancedAbility.IsOn == true)
            {
                selfActor.Chara.battleVoice.PlayVoiceOneshot(Battle.TBC.AudioCharacterHandler.CharSfx.ABILITY);
            }

            // While on, PlayEnhancedAbility runs on every check but returns early once actors are
            // recorded; stopping happens only on an on-to-off change.
            if (enhancedAbility.IsOn == true)
            {
                PlayEnhancedAbility();
            }
            else if (isLastOn != enhancedAbility.IsOn && enhancedAbility.IsOn == false)
            {
                StopEnhancedAbility();
            }
        }

        void PlayEnhancedAbility()
        {
            // If an earlier start recorded no actors, the list is still empty and the next call
            // starts again.
            if (abilityPlayActorList.Count > 0)
                return;

            //1・Visual 適用
            abilityPlayActorList = enhancedAbility.CreateVisualEnhanced(BattleEnhancedEffectiveBase.EnhancedType.Ability, selfActor, null, null, selfParty, selfEnemies);

            //3・強化先に効果付与
            enhancedAbility.DoEnhanced(BattleEnhancedEffectiveBase.CalcPlace.OnTrriger, selfActor, null, null, selfParty, selfEnemies);
        }

        public void StopEnhancedAbility()
        {
            // With no recorded actors, stopping does nothing, including not removing effects.
            if (abilityPlayActorList.Count <= 0 )
                return;

            foreach (var actor in abilityPlayActorList)
            {
                // Each affected actor removes the stack entry whose trigger actor is this
                // character.
                actor.GetEnhancedCharaData().SubEnhanced(BattleEnhancedEffectiveBase.EnhancedType.Ability, selfActor);
            }

            abilityPlayActorList.Clear();

            //3・強化先から効果破棄
            enhancedAbility.DontEnhanced(BattleEnhancedEffectiveBase.CalcPlace.OnTrriger, selfActor, null, null, selfParty, selfEnemies);
        }

        void PlayEnhancedArmor()
        {
            //1・Visual 適用
            armorPlayActorList = enhancedArmor.CreateVisualEnhanced(BattleEnhancedEffectiveBase.EnhancedType.Armor ,selfActor, null, null, selfParty, selfEnemies);

            //2・強化先に効果付与!
            enhancedArmor.DoEnhanced(BattleEnhancedEffectiveBase.CalcPlace.OnTrriger, selfActor, null, null, selfParty, selfEnemies);


            //3・アイコン操作!!!
            enhancedSubArmor.StartSubArmor(selfActor);
        }

        void StopEnhancedArmor()
        {
            if (armorPlayActorList.Count <= 0)
                return;

            foreach (var actor in armorPlayActorList)
            {
                actor.GetEnhancedCharaData().SubEnhanced(BattleEnhancedEffectiveBase.EnhancedType.Armor, selfActor);
            }

            armorPlayActorList.Clear();

            //2・強化先から効果破棄
            this.enhancedArmor.DontEnhanced(BattleEnhancedEffectiveBase.CalcPlace.OnTrriger, selfActor, null, null, selfParty, selfEnemies);

            //3・アイコン操作!!!
            enhancedSubArmor.StopSubArmor(selfActor);
        }

        public void AddEnhanced(BattleEnhancedEffectiveBase.EnhancedType enhancedType, CharaActor triggerActor, EffectiveIconManager.ResourceData resourceData)
        {
            EnhancedStack tempStack = new EnhancedStack(enhancedType, triggerActor, resourceData);

            // The Ability icon is the default for any type not listed below.
            var iconType = newBattleUIManager.IconRecieveType.EnhancedAbility;

            switch(enhancedType)
            {
                case BattleEnhancedEffectiveBase.EnhancedType.Ability:
                    iconType = newBattleUIManager.IconRecieveType.EnhancedAbility;
                    break;
                case BattleEnhancedEffectiveBase.EnhancedType.Armor:
                    iconType = newBattleUIManager.IconRecieveType.EnhancedArmor;
                    break;
                case BattleEnhancedEffectiveBase.EnhancedType.Jam:
                    iconType = newBattleUIManager.IconRecieveType.Jam;
                    break;
                case BattleEnhancedEffectiveBase.EnhancedType.Skill:
                    iconType = newBattleUIManager.IconRecieveType.Skill;
                    break;
            }

            // The icon resource and visual are added before the stack entry is stored, and
            // SubEnhanced later reverses all three using that entry.
            selfActor.Chara.GetCharaAsset().AddResource(iconType, resourceData);
            selfActor.AddVisualEnhanced(tempStack);
            enhancedStackList.Add(tempStack);
        }

        public void SubEnhanced(BattleEnhancedEffectiveBase.EnhancedType enhancedType, CharaActor triggerActor)
        {
            // Find takes the first match, so with duplicate type and trigger pairs each call
            // removes one entry. When nothing matches, sendKey is null and the next line throws.
            EnhancedStack sendKey = enhancedStackList.Find(data => data.enhancedType == enhancedType && data.triggerActor == triggerActor);
            selfActor.Chara.GetCharaAsset().SubResource(sendKey.resourceData);
            selfActor.SubVisualEnhanced(sendKey);
            enhancedStackList.Remove(sendKey);
        }

        //ゲッタ関係
        public BattleEnhancedArmorData GetEnhancedArmorData()
        {
            return this.enhancedArmor;
        }

        public BattleEnhancedAbilityData GetEnhancedAbilityData()
        {
            return this.enhancedAbility;
        }
    }
}
