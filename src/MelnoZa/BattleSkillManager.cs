/*
 * Finds a skill definition in skillDataList by a character's effect id and applies its effect to
 * the stats of the caster or its targets. PlaySkill chooses a path through IsApplyScene. Attack,
 * recover and cure ids copy the caster's X, Y and jam values into the shared list entry and apply
 * them at once. Stat-up ids are cloned and given their own values, targets, turn and sprite data,
 * registered on the caster with SetBattleSkill, and then applied. SubSkill later subtracts what
 * Apply added for those stat-up ids, using the targets stored on the clone.
 * SetEffectiveIconManager has to be called before any stat-up skill is played.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
    public class BattleSkillManager : MonoBehaviour
    {
        /// <summary>
        /// スキルのエフェクト効果（効果なし、攻撃、被攻撃、回復など）
        /// </summary>
        public enum EffectSkillID
        {
            /// <summary>
            /// None, and any value outside this list, falls to the default branches: IsApplyScene
            /// returns Onece, IsAttack returns false, and Apply and SubSkill change nothing.
            /// </summary>
            None = 0,
            /// <summary>効果：攻撃</summary>
            Attack = 1,
            /// <summary>効果：攻撃(確率で状態異常)</summary>
            AttackJam = 2,
            /// <summary>効果：攻撃(吸収効果)</summary>
            AttackRecover = 3,
            /// <summary>効果：回復</summary>
            Recover = 4,
            /// <summary>効果：回復（状態異常治療）</summary>
            RecoverCure = 5,
            /// <summary>効果：状態異常治療</summary>
            Cure = 6,
            /// <summary>効果：攻撃アップ</summary>
            AtkUp = 7,
            /// <summary>効果：防御アップ</summary>
            DefUp = 8,
            /// <summary>効果：スピードアップ</summary>
            VelUp = 9,
            /// <summary>効果：攻撃・防御アップ</summary>
            AllUp = 10,
        }

        /// <summary>
        /// スキルを適用するシーン（一度だけ実行するか、条件で発動するパッシブ）
        /// </summary>
        public enum SkillApplyScene
        {
            None = 0,
            /// <summary>
            /// Onece: PlaySkill writes the caster's values into the list entry itself and applies
            /// them. Nothing is stored on the caster, so there is nothing for SubSkill to undo.
            /// </summary>
            Onece = 1,
            /// <summary>
            /// Trigger: PlaySkill applies a per-use copy of the list entry and keeps it on the
            /// caster, so SubSkill can reverse it later.
            /// </summary>
            Trigger = 2,
        }

        /// <summary>
        /// Read only in the Trigger path of PlaySkill, to fill each sprite's resourceData, so it
        /// must already be set when a stat-up skill is played.
        /// </summary>
        private EffectiveIconManager effectiveIconManager;
        /// <summary>
        /// スキルデータ
        /// </summary>
        public List<BattleSkillData> skillDataList = new List<BattleSkillData>();

        /// <summary>
        /// Supplies the icon lookup that PlaySkill needs for Trigger skills; it must be called
        /// before those skills run.
        /// </summary>
        public void SetEffectiveIconManager(EffectiveIconManager effectiveIconManager)
        {
            this.effectiveIconManager = effectiveIconManager;
        }

        /// <summary>
        /// 引数の効果IDに関連付けられているデータを取得する
        /// </summary>
        public BattleSkillData GetBattleSkillDataBase(int effectiveId)
        {
            // Find returns the first entry whose effectId, cast to int, equals the argument, so if
            // ids repeat the earlier entry wins.
            BattleSkillData retData = skillDataList.Find((data) => 
            {
                return effectiveId == (int)data.effectId;
            });
            // When no entry matches, the method logs a warning and returns null, so callers must
            // check the result before using it.
            if (retData == null)
            {
                Debug.LogWarning(string.Format("skill effective id is null : SkillEffectiveId={0}", effectiveId));
                return null;
            }

            return retData;
        }

        /// <summary>
        /// スキルデータを送り、スキル効果を開始する
        /// </summary>
        public bool PlaySkill(CharaActor trigger, List<CharaActor> targets,  int currentTurn = 0)
        {
            // The lookup is keyed on the caster's Chara.SkillEffectiveId, not on anything passed
            // in by the caller.
            BattleSkillData skillData = skillDataList.Find((data) => 
            {
                return trigger.Chara.SkillEffectiveId == (int)data.effectId;
            });

            // An unknown id logs an error and returns true without applying anything, so the
            // caller still receives the attack result.
            if (skillData == null) 
            {
                Debug.LogError(string.Format("skill effective id is null : SkillEffectiveId={0}", trigger.Chara.SkillEffectiveId));
                return true;
            }
            SkillApplyScene applyScene = IsApplyScene(skillData);
            bool isAttack = false;

            // The Onece path overwrites fields on the shared list entry. The values stay there
            // until the next skill with the same id is played.
            if (applyScene == SkillApplyScene.Onece)
            {
                skillData.xValue =  trigger.Chara.SkillEffectiveValueX;
                skillData.yValue =  trigger.Chara.SkillEffectiveValueY;
                skillData.skillEffectiveJamId = trigger.Chara.SkillEffectiveJamId;
                isAttack = IsAttack(skillData);
                Apply(trigger, skillData, targets);

            }
            else
            {
                // Object.Instantiate makes a separate copy, so each caster's Trigger skill keeps
                // its own X, Y, turn and targets, and they are not overwritten by later casts of
                // the same id.
                BattleSkillData applyData = Object.Instantiate(skillData);
                {
                    applyData.xValue = trigger.Chara.SkillEffectiveValueX;
                    applyData.yValue = trigger.Chara.SkillEffectiveValueY;
                    // The turn count comes from Y. For example, SkillEffectiveValueY = 3 gives
                    // effectTurn = 3.
                    applyData.effectTurn = applyData.yValue;
                    applyData.skillEffectiveJamId = trigger.Chara.SkillEffectiveJamId;
                    applyData.skillEffectiveId = trigger.Chara.SkillEffectiveId;
                    // The target list is kept on the copy because SubSkill reads its targets from
                    // here, not from a parameter.
                    applyData.targes = targets;
                    applyData.currentTurn = currentTurn;

                    foreach(var sprite in applyData.spriteList)
                    {
                        // GetResourceData returns null for a resourceId it does not know, so an
                        // unmatched sprite is left with a null resourceData.
                        sprite.resourceData = effectiveIconManager.GetResourceData(sprite.resourceId);
                    }
                }

                // The copy is registered on the caster before Apply runs, so the caster holds the
                // exact object whose values SubSkill will later subtract.
                trigger.SetBattleSkill(applyData, targets);
                isAttack = IsAttack(applyData);
                Apply(trigger, applyData, targets);
            }


            // In both paths this log reads the list entry skillData, not applyData.
            Debug.Log(string.Format("skill param : effective id {0} : xValue={1} : yValue={2} : jam={3}",
                skillData.effectId,
                skillData.xValue,
                skillData.yValue,
                skillData.skillEffectiveJamId));

            return isAttack;
        }

        /// <summary>
        /// Maps each effect id to how it is applied. Ids 1 to 6 are Onece and ids 7 to 10 are
        /// Trigger.
        /// </summary>
        public SkillApplyScene IsApplyScene(BattleSkillData skillData)
        {
            switch(skillData.effectId)
            {
                case EffectSkillID.Attack: return SkillApplyScene.Onece;
                case EffectSkillID.AttackJam: return SkillApplyScene.Onece;
                case EffectSkillID.AttackRecover: return SkillApplyScene.Onece;
                case EffectSkillID.Recover: return SkillApplyScene.Onece;
                case EffectSkillID.RecoverCure: return SkillApplyScene.Onece;
                case EffectSkillID.Cure: return SkillApplyScene.Onece;
                case EffectSkillID.AtkUp: return SkillApplyScene.Trigger;
                case EffectSkillID.DefUp: return SkillApplyScene.Trigger;
                case EffectSkillID.VelUp: return SkillApplyScene.Trigger;
                case EffectSkillID.AllUp: return SkillApplyScene.Trigger;
            }
            // Reached by None and by any unlisted value, so these are handled on the one-time
            // path.
            return SkillApplyScene.Onece;
        }

        /// <summary>
        /// Reports whether the effect boosts the caster's attack. PlaySkill returns this value as
        /// its result.
        /// </summary>
        public bool IsAttack(BattleSkillData skillData)
        {
            switch(skillData.effectId)
            {
                case EffectSkillID.Attack: return true;
                case EffectSkillID.AttackJam: return true;
                case EffectSkillID.AttackRecover: return true;
            }
            return false;
        }

        /// <summary>
        /// Reverses Apply for the four stat-up ids by subtracting round(Base * xValue / 100) from
        /// each stored target. For example, BaseAtk 200 with xValue 25 removes 50. The reversal is
        /// exact only if the base stat and xValue have not changed since Apply added the amount.
        /// </summary>
        public void SubSkill(CharaActor actor, BattleSkillData skillData)
        {
            // Targets come from the copy that PlaySkill stored, so the same characters that got
            // the buff lose it.
            var targets = skillData.targes;
            switch (skillData.effectId)
            {
                case EffectSkillID.AtkUp:
                    foreach (var target in targets)
                    {
                        target.Chara.triggerEnhancedAtk -= (int)(Mathf.Round((target.Chara.BaseAtk * skillData.xValue) / 100f));
                    }
                    break;
                case EffectSkillID.DefUp:
                    foreach (var target in targets)
                    {
                        target.Chara.triggerEnhancedDef -= (int)(Mathf.Round((target.Chara.BaseDef * skillData.xValue) / 100f));
                    }
                    break;
                case EffectSkillID.VelUp:
                    foreach (var target in targets)
                    {
                        target.Chara.triggerEnhancedVel -= (int)(Mathf.Round((target.Chara.BaseVel * skillData.xValue) / 100f));
                    }
                    break;
                // AllUp undoes all three stats with the same percentage xValue.
                case EffectSkillID.AllUp:
                    foreach (var target in targets)
                    {
                        target.Chara.triggerEnhancedAtk -= (int)(Mathf.Round((target.Chara.BaseAtk * skillData.xValue) / 100f));
                        target.Chara.triggerEnhancedDef -= (int)(Mathf.Round((target.Chara.BaseDef * skillData.xValue) / 100f));
                        target.Chara.triggerEnhancedVel -= (int)(Mathf.Round((target.Chara.BaseVel * skillData.xValue) / 100f));
                    }
                    break;
            }

        }

        /// <summary>
        /// スキル効果を適用する
        /// </summary>
        void Apply(CharaActor actor, BattleSkillData skillData, List<CharaActor> targets)
        {
            // Adds the effect to the characters. Attack-type ids change only the caster's
            // modifierSkillAtk. Recover and cure ids act on every target. Stat-up ids add to the
            // targets' triggerEnhanced fields.
            switch(skillData.effectId)
            {
                case EffectSkillID.Attack:
                    // xValue is a per-mille multiplier on base attack, and the modifier holds only
                    // the part above base. Example: BaseAtk 200 and xValue 1500 give round(200 *
                    // 150 / 100) = 300, and 300 - 200 = +100.
                    actor.Chara.modifierSkillAtk += (int)(Mathf.Round((actor.Chara.BaseAtk * (skillData.xValue / 10f)) / 100f)) - (int)actor.Chara.BaseAtk;
                    break;
                case EffectSkillID.AttackJam:
                    actor.Chara.modifierSkillAtk += (int)(Mathf.Round((actor.Chara.BaseAtk * (skillData.xValue / 10f)) / 100f)) - (int)actor.Chara.BaseAtk;
                    foreach (var target in targets) 
                    {
                        // The integer Random.Range excludes its upper bound, so rand runs from 0
                        // to 99 and the test passes yValue times in 100. For example, yValue 30
                        // gives a 30% chance for each target.
                        var rand = UnityEngine.Random.Range(0, 100);
                        if (rand < skillData.yValue)
                        {
                            target.GetBattleJamManager().AddJam(target, skillData.skillEffectiveJamId);
                        }
                    }
                    break;
                case EffectSkillID.AttackRecover:
                    actor.Chara.modifierSkillAtk += (int)(Mathf.Round((actor.Chara.BaseAtk * (skillData.xValue / 10f)) / 100f)) - (int)actor.Chara.BaseAtk;
                    // Only the caster is healed, by yValue percent of MaxHP, taken off ReceiveDam.
                    // Example: MaxHP 500 and yValue 20 lower ReceiveDam by 100.
                    actor.Chara.ReceiveDam -= (int)(Mathf.Round((actor.Chara.MaxHP*skillData.yValue) / 100f));
                    break;
                case EffectSkillID.Recover:
                    foreach (var target in targets)
                    {
                        // Heals each target by xValue percent of its own MaxHP. Example: MaxHP 400
                        // and xValue 25 lower ReceiveDam by 100.
                        target.Chara.ReceiveDam  -= (int)(Mathf.Round((target.Chara.MaxHP * skillData.xValue) / 100f));
                    }
                    break;
                case EffectSkillID.RecoverCure:
                    foreach (var target in targets)
                    {
                        // EndJam runs before the heal for each target.
                        target.EndJam();
                        target.Chara.ReceiveDam  -= (int)(Mathf.Round((target.Chara.MaxHP * skillData.xValue) / 100f));
                    }
                    break;
                case EffectSkillID.Cure:
                    foreach (var target in targets)
                    {
                        target.EndJam();
                    }
                    break;
                case EffectSkillID.AtkUp:
                    foreach (var target in targets)
                    {
                        // Adds xValue percent of base attack. Example: BaseAtk 200 and xValue 25
                        // add 50. SubSkill takes off the same rounded amount.
                        target.Chara.triggerEnhancedAtk += (int)(Mathf.Round((target.Chara.BaseAtk * skillData.xValue) / 100f));
                    }
                    break;
                case EffectSkillID.DefUp:
                    foreach (var target in targets)
                    {
                        target.Chara.triggerEnhancedDef += (int)(Mathf.Round((target.Chara.BaseDef * skillData.xValue) / 100f));
                    }
                    break;
                case EffectSkillID.VelUp:
                    foreach (var target in targets)
                    {
                        target.Chara.triggerEnhancedVel += (int)(Mathf.Round((target.Chara.BaseVel * skillData.xValue) / 100f));
                    }
                    break;
                case EffectSkillID.AllUp:
                    foreach (var target in targets)
                    {
                        // AllUp raises attack, defense and speed by the same percentage xValue,
                        // each computed from its own base stat.
                        target.Chara.triggerEnhancedAtk += (int)(Mathf.Round((target.Chara.BaseAtk * skillData.xValue) / 100f));
                        target.Chara.triggerEnhancedDef += (int)(Mathf.Round((target.Chara.BaseDef * skillData.xValue) / 100f));
                        target.Chara.triggerEnhancedVel += (int)(Mathf.Round((target.Chara.BaseVel * skillData.xValue) / 100f));
                    }
                    break;
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
