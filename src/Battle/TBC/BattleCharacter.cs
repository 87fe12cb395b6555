/*
 * Holds one combatant's battle state on a Unity GameObject and computes its damage, knockback and
 * wait (WP) values. SetData must run first: it stores the character asset that every Base* stat,
 * MaxHP and the HP setter read, loads the skill data that decides whether SP can change, and folds
 * stage bonuses into the trigger fields. Combat code then calls CalculateDamage, CalculateWP or
 * CalculateNockBack, which write results into GiveDam, ReceiveDam, WP or ReceiveWp on this
 * character or the victim. DoReceiveDamage, DoReceiveWp and AddSp apply those values. Motion
 * methods fire Animator triggers and store callbacks that HitTarget, AttackComplete and the *End
 * methods run later, and CompareTo orders characters by WP ascending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MelnoZa;
using Tutorial.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Battle.TBC
{
    /// <summary>
    /// The three RequireComponent attributes make Unity add BattleAbility, BattleEnhancedArmor and
    /// AudioCharacterHandler with this component, which is what OnEnable's GetComponent lookups
    /// rely on; the generic CompareTo lets a List&lt;BattleCharacter&gt;.Sort order characters by
    /// WP.
    /// </summary>
    [RequireComponent(typeof(BattleAbility))]
    [RequireComponent(typeof(BattleEnhancedArmor))]
    [RequireComponent(typeof(AudioCharacterHandler))]
    public class BattleCharacter :
        MonoBehaviour,
        IComparable,
        IComparable<BattleCharacter> {
        [Header("- Setting Inspecter")]
        [Header("rig@TPOSEのアニメーター")]
        public Animator anim;

        /// <summary>
        /// Editor-only range of -10 to 100 for the value that PlayerEnemyDistanceOffset returns;
        /// the attribute limits only the inspector slider, so values set from code can fall outside
        /// it.
        /// </summary>
        [RangeAttribute(-10, 100)]
        [Header("プレイヤーと敵の位置関係補整値")]
        public float playerEnemyDistanceOffset;

        [Header("位置定義のScriptTransform")]
        public ScriptTransform scriptTransform;

        [Header("rig@TPOSEのAnimEventsReceiver")]
        public AnimEventsReceiver animEventReceiver;

        [Header("このモデルの通常攻撃定義")]
        public NormalAttackHandler normalAttack;

        [Header("このモデルの必殺技定義")]
        public SpecialAttackHandler specialAttack;

        [Header("このモデルのスキル発動時の追従カメラ")]
        public Transform skillCameraTarget;

        [Header("このモデルのボイス定義")]
        public AudioCharacterHandler battleVoice;

        /* === Property === */
        public bool SkillBlock { get; set; }

        public bool AbilityBlock
        {
            get {
                return abilityBlock;
            }
            set {
                this.abilityBlock = value;
            }
        }

        /// <summary>
        /// When true, CalculateDamage and CalculateWP treat the triggerAbilityEnhanced atk, skill
        /// atk, def and vel bonuses as 0, but MaxHP still adds triggerAbilityEnhancedMaxHp.
        /// </summary>
        public bool AbilityEffectBlock
        {
            get {
                return abilityEffectBlock;
            }
            set {
                this.abilityEffectBlock = value;
            }
        }

        /// <summary>
        /// When true, CalculateDamage and CalculateWP treat the triggerArmorEnhanced atk, skill
        /// atk, def and vel bonuses as 0, but MaxHP still adds triggerArmorEnhancedMaxHp.
        /// </summary>
        public bool ArmorEffectBlock
        {
            get {
                return armorEffectBlock;
            }
            set {
                this.armorEffectBlock = value;
            }
        }

        public int HateValue
        {
            get {
                return hateValue;
            }
            set {
                this.hateValue = value;
            }
        }

        /// <summary>
        /// Percentage of incoming knockback WP that CalculateNockBack removes when this character
        /// is the victim; 100 or more removes all of it.
        /// </summary>
        public int KnockBackBlockRate
        {
            get {
                return knockBackBlockRate;
            }
            set {
                this.knockBackBlockRate = value;
            }
        }

        public bool Palsy
        {
            get {
                return palsy;
            }
            set {
                this.palsy = value;
            }
        }

        public bool WaitingHit
        {
            get {
                return waitingHit;
            }
            set {
                this.waitingHit = value;
            }
        }

        public int InitialRaidHp
        {
            get {
                return this.initialRaidHp;
            }
        }

        /// <summary>
        /// Asset base HP plus the stage, ability and armor HP bonuses; it reads charaAsset, so it
        /// needs SetData or SetCharaAsset to have run, and lowering a bonus does not re-clamp hP
        /// until HP is next assigned.
        /// </summary>
        public float MaxHP
        {
            get { return this.charaAsset.CharaDataAsset.calcHp + triggerEnhancedMaxHp + triggerAbilityEnhancedMaxHp + triggerArmorEnhancedMaxHp; }
        }

        public float MaxSP
        {
            get { return this.charaAsset.CharaDataAsset.calcSp; }
        }

        [SerializeField] private float hP;

        public float HP
        {
            get { return this.hP; }
            // Clamps the new value to 0..MaxHP. Every assignment that ends at 0 sets dead and
            // fires deadEvent again, so callers such as DoReceiveDamage return early on HP <= 0 to
            // avoid a repeated death event.
            set {
                this.hP = value;
                this.hP = Mathf.Min(this.MaxHP, this.hP);
                this.hP = Mathf.Max(0, this.hP);
                if (hP <= 0) {
                    this.hP = 0;
                    this.dead = true;
                    if (this.deadEvent != null) {
                        this.deadEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Adds a BattleAbility at first access if none was found in OnEnable or assigned, so the
        /// getter never returns null while the GameObject exists.
        /// </summary>
        public BattleAbility Ability
        {
            get {
                if (this.ability == null) {
                    ability = gameObject.AddComponent<BattleAbility>();
                }
                return this.ability;
            }
            set {
                this.ability = value;
            }
        }

        [SerializeField] private float sP;

        public float SP
        {
            get { return this.sP; }
            // Writes only take effect once SetData has given the character skill data, which makes
            // skillIndex at least 1; before that, or without skill data, every SP change is
            // silently dropped. Accepted values are clamped to 0..100, not to MaxSP.
            set {
                if (this.skillIndex > 0) {
                    this.sP = value;
                    this.sP = Mathf.Min(100, this.sP);
                    this.sP = Mathf.Max(0, this.sP);
                }
            }
        }

        [SerializeField] private float wP;

        /// <summary>
        /// No clamp here: DoReceiveWp and CalculateWP's Start case write straight through, and
        /// CompareTo sorts on this value.
        /// </summary>
        public float WP
        {
            get { return this.wP; }
            set { this.wP = value; }
        }

        [SerializeField] private int giveDam;

        public int GiveDam
        {
            get { return this.giveDam; }
            set { this.giveDam = value; }
        }

        /// <summary>
        /// Set on the victim by the attacker's CalculateDamage, together with PreReceiveDam, to the
        /// same truncated damage value.
        /// </summary>
        [SerializeField] private int receiveDam;

        public int ReceiveDam
        {
            get { return this.receiveDam; }
            set { this.receiveDam = value; }
        }

        [SerializeField] private int preReceiveDam;

        public int PreReceiveDam
        {
            get { return this.preReceiveDam; }
            set { this.preReceiveDam = value; }
        }

        /// <summary>
        /// Filled by CalculateWP for every case except Start, and by the attacker's
        /// CalculateNockBack on the victim.
        /// </summary>
        [SerializeField] private int receiveWp;

        public int ReceiveWp
        {
            get { return this.receiveWp; }
            set { this.receiveWp = value; }
        }

        [SerializeField] private int preReceiveWp;

        public int PreReceiveWp
        {
            get { return this.preReceiveWp; }
            set { this.preReceiveWp = value; }
        }

        [SerializeField] private int attackCount;

        public int AttackCount
        {
            get { return this.attackCount; }
            set { this.attackCount = value; }
        }

        //状態異常耐性
        [SerializeField] private int resJam;

        public int ResJam
        {
            get { return this.resJam; }
            set { this.resJam = value; }
        }

        //バフ耐性
        [SerializeField] private int resBuff;

        public int ResBuff
        {
            get { return this.resBuff; }
            set { this.resBuff = value; }
        }

        //状態異常耐性
        [SerializeField] private int resDebuff;

        //バフ消費SP
        [SerializeField] private int armorCost;

        ///BASEPARAMETOR
        public float BaseMaxHP
        {
            get { return this.charaAsset.CharaDataAsset.calcHp;}
        }

        public float BaseSp
        {
            get { return this.charaAsset.CharaDataAsset.calcSp; }
        }

        public float BaseAtk
        {
            get { return this.charaAsset.CharaDataAsset.calcAtk; }
        }

        public float BaseDef
        {
            get { return this.charaAsset.CharaDataAsset.calcDef;}
        }

        public float BaseVel
        {
            get { return this.charaAsset.CharaDataAsset.calcVel; }
        }

        public int AvaterID
        {
            get { return this.charaAsset.CharaDataAsset.avaterId; }
        }

        public int AttributeID
        {
            get { return this.charaAsset.CharaDataAsset.attributeId; }
        }

        /* === Inspector === */
        [Header("- Setting Game")]
        public string charName = "Unnamed";

        /* === Members === */
        public bool enemy;
        /// <summary>
        /// Set to true only by the HP setter when HP reaches 0; nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool dead;

        /// <summary>
        /// Flat defence added to this character when attacked by the matching attribute;
        /// CalculateDamage picks one of them from the attacker's AttributeID, with barrier
        /// attackers using the Jamming field.
        /// </summary>
        public int triggerDResAttackDef;
        public int triggerDResDefenceDef;
        public int triggerDResTechnicalDef;
        public int triggerDResSupportDef;
        public int triggerDResJammingDef;
        public int triggerDResBalanceDef;

        /// <summary>
        /// Stage bonuses built up by ApplyStageEffects; unlike the ability and armor sets they are
        /// always counted, whatever the block flags say.
        /// </summary>
        public int triggerEnhancedMaxHp;
        public int triggerEnhancedAtk;
        public int triggerEnhancedDef;
        public int triggerEnhancedVel;
        public int triggerEnhancedSkillAtk;

        /// <summary>
        /// Ability-granted bonuses; CalculateDamage and CalculateWP skip all but the MaxHp one
        /// while AbilityEffectBlock is set.
        /// </summary>
        public int triggerAbilityEnhancedMaxHp;
        public int triggerAbilityEnhancedAtk;
        public int triggerAbilityEnhancedDef;
        public int triggerAbilityEnhancedVel;
        public int triggerAbilityEnhancedSkillAtk;


        /// <summary>
        /// Armor-granted bonuses; CalculateDamage and CalculateWP skip all but the MaxHp one while
        /// ArmorEffectBlock is set.
        /// </summary>
        public int triggerArmorEnhancedMaxHp;
        public int triggerArmorEnhancedAtk;
        public int triggerArmorEnhancedDef;
        public int triggerArmorEnhancedVel;
        public int triggerArmorEnhancedSkillAtk;
        public int triggerArmorCost;

        /// <summary>
        /// Percent damage bonus this attacker gets against a victim of the matching attribute; 10
        /// means the rounded damage is raised by 10 percent.
        /// </summary>
        public int triggerGiveAttackDamage;
        public int triggerGiveDefenceDamage;
        public int triggerGiveTechnicalDamage;
        public int triggerGivetSupportDamage;
        public int triggerGiveJammingDamage;
        public int triggerGiveBalanceDamage;

        /// <summary>
        /// Percent damage reduction this victim gets against an attacker of the matching attribute,
        /// subtracted in the same step as the give bonus.
        /// </summary>
        public int triggerRegistAttackDamage;
        public int triggerRegistDefenceDamage;
        public int triggerRegistTechnicalDamage;
        public int triggerRegistSupportDamage;
        public int triggerRegistJammingDamage;
        public int triggerRegistBalanceDamage;

        /// <summary>
        /// Flat stat additions; RestEnhancedModifire zeroes every one except modifierMaxHp.
        /// </summary>
        public int modifierMaxHp;
        public int modifierAtk;
        public int modifierDef;
        public int modifierVel;
        public int modifierSkillAtk;

        [SerializeField]
        private int normalAttackId;

        /// <summary>
        /// Multipliers for attack, target defence, SP gain and own WP, all defaulting to 1, plus
        /// contiguousTargetAddWP, which is added as a fraction in CalculateNockBack and so defaults
        /// to 0. RestEnhancedModifire restores exactly these defaults.
        /// </summary>
        public float contiguousSelfAddATK = 1;
        public float contiguousTargetAddWP = 0;
        public float contiguousTargetSubDEF = 1;
        public float contiguousTargetAddSP = 1;
        public float contiguousSelfSubWP = 1;

        public float DefendTimeout = 3f;

        public int atkId;
        public int timelineId;

        public bool specialAttackEnabled;

        [RangeAttribute(0, 5)]
        [Header("被必殺技時のスケーリング率")]
        public float specialAttackReceiveScale = 1;

        /// <summary>
        /// Set by DoAttack and DoSpecialAttack; nothing in this class clears it, so outside code
        /// owns resetting it through WaitingHit.
        /// </summary>
        bool waitingHit = false;
        public bool guarding = false;
        public bool isSpecialAttackCharge;
        public int currentChargeCount = 0;
        public bool charging;

        /// <summary>
        /// Invoked by the HP setter each time HP is set to 0 or below.
        /// </summary>
        public Action deadEvent = null;

        /// <summary>
        /// Stored by DoAttack and DoSpecialAttack and not cleared after use: AttackComplete and
        /// HitTarget will run the last stored callbacks again if called again.
        /// </summary>
        Action hitCallback = null;
        Action preHitCallback = null;

        public bool moving;
        public bool goingBack;

        float movementVelocity = 10f;
        float startMovementVelocity = 10f;
        Vector3 moveTowards;
        public Action chainMove;
        public Vector3 startingPoint;
        public bool invulnerable;
        private BattleAbility ability;
        private BattleEnhancedArmor battleArmor;
        public int playerTurn;
        private Action motionEndCallback;
        private Action defenceMotionEndCallback;
        private CharaActor parentActor;
        private bool isBoss;
        private int defenceRate;
        private int chargeRate;
        private int specialAttackChargeCount;
        private int enhancedArmorCost;
        private int skillId;
        /// <summary>
        /// Stays 0 until SetData finds skill data, and the SP setter ignores writes while it is 0.
        /// </summary>
        private int skillIndex;
        private int skillRangeId;
        private int skillSPGauge;
        private int skillEffectiveId;
        private int skillEffectiveValueX;
        private int skillEffectiveValueY;
        private int skillEffectiveJamId;
        private int skillEffectiveAddWP;
        private int initialRaidHp;
        private bool isDefenceAnimation;
        public EnemyVisualEnhanced enemyVisualEnhanced = null;
        public CharaActorEnv charaActorEnv = null;

        //バトルキャラのデータ
        [SerializeField]
        private MelnoZa.CharaAsset charaAsset;

        private bool abilityBlock = false;
        private bool abilityEffectBlock = false;
        private bool armorEffectBlock = false;

        //ヘイト値
        [SerializeField]
        private int hateValue;

        //ノックバック無効化率
        [SerializeField]
        private int knockBackBlockRate;

        //麻痺状態
        private bool palsy;
        /// <summary>
        /// Flag flipped by ToggleEnhancedArmor; it is separate from the enabled state of the
        /// BattleEnhancedArmor component.
        /// </summary>
        public bool battleArmorEnabled;
        public bool enhancedArmorSPEnabled;


        /// <summary>
        /// Fills any references left empty in the inspector. The armor component loads its effect
        /// data and is then disabled, so it does nothing until other code enables it.
        /// </summary>
        void OnEnable() {
            if (!this.anim) {
                this.anim = GetComponentInChildren<Animator>();
            }
            if (!this.ability) {
                this.ability = GetComponent<BattleAbility>();
            }

            if (!this.battleArmor) {
                this.battleArmor = GetComponent<BattleEnhancedArmor>();
                this.battleArmor.LoadEffectData();
                this.battleArmor.enabled = false;
            }

            // Always replaced with the component on this GameObject, overriding any
            // AudioCharacterHandler assigned in the inspector.
            this.battleVoice = GetComponent<AudioCharacterHandler>();
        }

        void OnDisable() {
        }

        /// <summary>
        /// Starts the normal attack: turn count up, attack index 0 and the DoAtk trigger. HitTarget
        /// later runs preHit, and AttackComplete runs callback followed by the motion-end callback.
        /// </summary>
        public void DoAttack(Action preHit, Action callback) {
            CheckRemoveSP();

            playerTurn++;
            int animIdx = 0;
            anim.SetInteger("AtkIdx", animIdx);
            anim.SetTrigger("DoAtk");
            waitingHit = true;
            hitCallback = callback;
            preHitCallback = preHit;
            // Goes through the SP setter, so the gain is dropped for characters without skill data
            // and capped at 100.
            this.SP += GameUtils.STAMINA_ATTACK_REGEN;
        }

        /// <summary>
        /// Raises guarding immediately, so a CalculateDamage against this character during the two
        /// 0.2 second waits already applies the defence modifier. p1 and then p2 run about 0.4
        /// seconds after the start; either may be null.
        /// </summary>
        IEnumerator DoDefendContinue(Action p1, Action p2) {
            CheckRemoveSP();

            this.playerTurn++;
            guarding = true;
            yield return new WaitForSeconds(0.2f);
            anim.SetBool("Guard", true);
            anim.SetTrigger("DoDamage");
            yield return new WaitForSeconds(0.2f);
            if (p1 != null) {
                p1();
            }
            if (p2 != null) {
                p2();
            }
        }

        /// <summary>
        /// Starts the defend sequence as a coroutine on this MonoBehaviour, so it stops if the
        /// GameObject is deactivated before the callbacks run.
        /// </summary>
        internal void DoDefend(Action p1, Action p2) {
            this.StartCoroutine(this.DoDefendContinue(p1, p2));
        }

        /// <summary>
        /// Same flow as DoAttack but fires the SpecialAtk1 trigger and adds no SP.
        /// </summary>
        public void DoSpecialAttack(Action preHit, Action callback) {
            CheckRemoveSP();

            playerTurn++;

            int seg = 1;
            anim.SetTrigger("SpecialAtk" + seg);
            waitingHit = true;
            hitCallback = callback;
            preHitCallback = preHit;
        }

        public void ReceiveHit() {
            anim.SetTrigger("DoDamage");
        }

        void Update() {
        }

        /// <summary>
        /// Shows or hides every SkinnedMeshRenderer on active children by toggling the renderer
        /// only; animation and logic keep running.
        /// </summary>
        public void ToggleRendering(bool how) {
            var r = GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var rr in r) {
                rr.enabled = how;
            }
        }

        /// <summary>
        /// Orders by WP ascending, so after a Sort the character with the smallest wait value comes
        /// first. A null argument throws when WP is read.
        /// </summary>
        public int CompareTo(BattleCharacter obj) {
            return this.WP.CompareTo(obj.WP);
        }

        public int CompareTo(object obj) {
            return -1;
        }


        /// <summary>
        /// Clears the per-action flat modifiers and restores the contiguous multipliers to their
        /// field defaults; modifierMaxHp is left as is.
        /// </summary>
        internal void RestEnhancedModifire() {
            this.modifierAtk = 0;
            this.modifierDef = 0;
            this.modifierVel = 0;
            this.modifierSkillAtk = 0;
            this.contiguousSelfAddATK = 1;
            this.contiguousTargetSubDEF = 1;
            this.contiguousTargetAddWP = 0;
            this.contiguousTargetAddSP = 1;
            this.contiguousSelfSubWP = 1;
        }

        /// <summary>
        /// Adds straight to WP without a clamp, so a negative value lowers the wait.
        /// </summary>
        internal void DoReceiveWp(int value) {
            this.WP += value;
        }

        /// <summary>
        /// Returns at once for a character already at 0 HP, so repeated hits do not fire deadEvent
        /// again through the HP setter.
        /// </summary>
        internal void DoReceiveDamage(int value) {
            if (this.HP <= 0) {
                return;
            }

            // While a tutorial instance exists, non-enemy HP is floored at 1: HP 30 taking 50 ends
            // at 1 instead of 0, so the player side cannot die there. Enemies and non-tutorial
            // battles floor at 0.
            if (Tutorial.Battle.TutorialStartup.Instance != null) {
                if (!this.enemy) {
                    this.HP = Mathf.Min(this.MaxHP, Mathf.Max(1, this.HP - value));
                } else {
                    this.HP = Mathf.Min(this.MaxHP, Mathf.Max(0, this.HP - value));
                }
            } else {
                this.HP = Mathf.Min(this.MaxHP, Mathf.Max(0, this.HP - value));
            }
        }

        /// <summary>
        /// 攻撃値を計算・設定
        /// </summary>
        /// <remarks>attackerがこの関数を呼びだすことにより、victimのReceiveDamも更新される</remarks>
        /// <param name="victim"></param>
        internal float CalculateDamage(
            ref BattleCharacter victim,
            bool specialAtk = false) {
            //ダメージ受ける側
            int defenceBaseValue = 0;
            int downRegisterValue = 0;
            //ダメージ与える側
            int givedamageValue = 0;

            // Weak/strong relation between this attacker's attribute and the victim's, used below
            // to choose the attribute modifier.
            MelnoZa.WeakType attTypeInfo = GameUtils.IsAttributeWeak(this.AttributeID, victim.AttributeID);

            //ダメージ受ける側
            if (this.AttributeID == (int)EleType.attack) {
                // The attacker's own attribute chooses which of the victim's flat defence and
                // percent resist fields apply; guard maps to the Defence fields, barrier to
                // Jamming and technic to Technical, and an unmatched ID leaves both at 0.
                defenceBaseValue = victim.triggerDResAttackDef;
                downRegisterValue = victim.triggerRegistAttackDamage;
            }
            if (this.AttributeID == (int)EleType.guard) {
                defenceBaseValue = victim.triggerDResDefenceDef;
                downRegisterValue = victim.triggerRegistDefenceDamage;
            }
            if (this.AttributeID == (int)EleType.barrier) {
                defenceBaseValue = victim.triggerDResJammingDef;
                downRegisterValue = victim.triggerRegistJammingDamage;
            }
            if (this.AttributeID == (int)EleType.support) {
                defenceBaseValue = victim.triggerDResSupportDef;
                downRegisterValue = victim.triggerRegistSupportDamage;
            }
            if (this.AttributeID == (int)EleType.technic) {
                defenceBaseValue = victim.triggerDResTechnicalDef;
                downRegisterValue = victim.triggerRegistTechnicalDamage;
            }
            if (this.AttributeID == (int)EleType.balance) {
                defenceBaseValue = victim.triggerDResBalanceDef;
                downRegisterValue = victim.triggerRegistBalanceDamage;
            }
            //ダメージ与える側
            if (victim.AttributeID == (int)EleType.attack) {
                // The victim's attribute chooses this attacker's percent give-damage bonus; the
                // mapping matches the one above and an unmatched ID leaves it at 0.
                givedamageValue = this.triggerGiveAttackDamage;
            }
            if (victim.AttributeID == (int)EleType.guard) {
                givedamageValue = this.triggerGiveDefenceDamage;
            }
            if (victim.AttributeID == (int)EleType.barrier) {
                givedamageValue = this.triggerGiveJammingDamage;
            }
            if (victim.AttributeID == (int)EleType.support) {
                givedamageValue = this.triggerGivetSupportDamage;
            }
            if (victim.AttributeID == (int)EleType.technic) {
                givedamageValue = this.triggerGiveTechnicalDamage;
            }

            if (victim.AttributeID == (int)EleType.balance) {
                givedamageValue = this.triggerGiveBalanceDamage;
            }

            // charaActorEnv defaults to null and must be assigned before this method, AddSp or the
            // modifiers below are read.
            float adj = charaActorEnv.DAMAGE_ADJ;

            float weakMod = 0;
            float selfAddModATK = this.contiguousSelfAddATK;
            float targetADDatk_Mod = this.contiguousTargetSubDEF;


            var attrateMod = 0f;
            // Only Weak and Strong add a modifier; any other result keeps attrateMod at 0.
            if (attTypeInfo == MelnoZa.WeakType.Weak) {
                attrateMod = charaActorEnv.WEAK_ATTRIBUTE_MODIFIER;
            }

            if (attTypeInfo == MelnoZa.WeakType.Strong) {
                attrateMod = charaActorEnv.REG_ATTRIBUTE_MODIFIER;
            }

            float chargeMod = 0;
            // The charge bonus applies while charging is set; this method does not clear it.
            if (this.charging) {
                chargeMod = charaActorEnv.CHARGE_MODIFIRE;
            }


            // weakMod stays 0, so the multiplier is 1 plus the attribute and charge modifiers: for
            // example 1 + 0.5 + 0 = 1.5.
            var ATTACK_MOD = 1f + weakMod + attrateMod + chargeMod;
            // The block flags zero the ability and armor parts separately; the stage part from
            // triggerEnhancedAtk is always included.
            int triggerAbilityEnhatk = this.AbilityEffectBlock ? 0 : this.triggerAbilityEnhancedAtk;
            int triggerArmorEnhatk = this.ArmorEffectBlock ? 0 : this.triggerArmorEnhancedAtk;
            int triggerSkillEnhatk = this.AbilityEffectBlock ? 0 : this.triggerAbilityEnhancedSkillAtk;
            int triggerArmorEnhancedSkillAtk = this.ArmorEffectBlock ? 0 : this.triggerArmorEnhancedSkillAtk;

            // TRIGGERATK
            int triggerATK = this.triggerEnhancedAtk + triggerAbilityEnhatk + triggerArmorEnhatk;
            int triggerSkillATK = this.triggerEnhancedSkillAtk + triggerSkillEnhatk + triggerArmorEnhancedSkillAtk;

            float finalAttack = 0;
            // Skill attack bonuses are added only for special attacks. Example: BaseAtk 200,
            // ATTACK_MOD 1.5, contiguous atk 1 and flat bonuses of 20 give 200*1.5*1 + 20*1 = 320.
            if (!specialAtk) {
                finalAttack =
                    this.BaseAtk * ATTACK_MOD * selfAddModATK
                    + (this.modifierAtk + triggerATK) * selfAddModATK;
            } else {
                finalAttack =
                    this.BaseAtk * ATTACK_MOD * selfAddModATK
                    + (this.modifierAtk + this.modifierSkillAtk + triggerATK + triggerSkillATK) * selfAddModATK;
            }


            // 防御力側の変数なので特に必要なし
            // 攻撃力のほうで使う
            float DEFEND_MOD = 1 + weakMod;
            // guarding comes from DoDefend and is cleared by ResetAnimState.
            if (victim.guarding) {
                DEFEND_MOD += charaActorEnv.DEFENCE_MODIFIRE;
            }

            // TRIGGERATK
            int vicTriggerAbilityEnhdef = victim.AbilityEffectBlock ? 0 : victim.triggerAbilityEnhancedDef;
            int vicTriggerArmorEnhdef = victim.ArmorEffectBlock ? 0 : victim.triggerArmorEnhancedDef;
            int victriggerDEF = victim.triggerEnhancedDef + vicTriggerAbilityEnhdef + vicTriggerArmorEnhdef;
            float finalDefend =
                victim.BaseDef * DEFEND_MOD * targetADDatk_Mod
                + (victim.modifierDef + victriggerDEF + defenceBaseValue) * targetADDatk_Mod;

            // Example: attack 320 against BaseDef 100 with DEFEND_MOD 1, contiguous def 1 and no
            // flat defence gives 220. The difference can be negative when defence wins; the clamp
            // below lifts the result to 1.
            float afterDamage = finalAttack - finalDefend;
            float calcDam = afterDamage * adj;

            //変動値
            float env_rangdom = UnityEngine.Random.Range(GameUtils.DISPERSION_COEFF_MIN, GameUtils.DISPERSION_COEFF_MAX);
            // A random factor between the GameUtils dispersion bounds, then rounded and floored at
            // 1, so every hit deals at least 1.
            float TempCalcDam = calcDam * env_rangdom;

            //四捨五入する
            TempCalcDam = Mathf.Round(TempCalcDam);

            //もし、１以下だった場合、１にする
            TempCalcDam = Mathf.Max(TempCalcDam, 1f);

            // Give bonus and resist are both percentages of the same rounded value. Example: 220
            // with give 10 and resist 5 gives 220 + 22 - 11 = 231, floored again at 1.
            var TempRegisterValue = ((TempCalcDam + TempCalcDam * givedamageValue * 0.01f) - TempCalcDam * downRegisterValue * 0.01f);

            // もし、１以下だった場合、１にする
            TempRegisterValue = Mathf.Max(TempRegisterValue, 1f);

            // The float result is truncated to int for the stored fields; the float itself is
            // returned. The victim is passed by ref but only its fields are written.
            GiveDam = (int)TempRegisterValue;
            victim.ReceiveDam = (int)TempRegisterValue;
            victim.PreReceiveDam = (int)TempRegisterValue;

            string calcString = string.Empty;
            calcString += string.Format("Chara {0} -> {1} : AttType = {2}\n\n", this.name, victim.name, attTypeInfo);

            if (!specialAtk) {
                calcString += string.Format("Final ATK {0} : (BaseATK={1} * EffectATK={2} * ContiguousAtk={3}) + EnhancedATK={4}\n\n",
                    finalAttack, this.BaseAtk, ATTACK_MOD, selfAddModATK, this.modifierAtk + triggerATK);
            } else {
                calcString += string.Format("Final ATK {0} : (BaseATK={1} * EffectATK={2} * ContiguousAtk={3}) + EnhancedATK={4} + EnhancedSKILL={5}\n\n",
                    finalAttack, this.BaseAtk, ATTACK_MOD, selfAddModATK, this.modifierAtk + triggerATK, this.modifierSkillAtk + this.triggerEnhancedSkillAtk);
            }

            calcString += string.Format("Final DEF {0} : (BaseDEF={1} * EffectDEF={2} * ContiguousDef={3}) + EnhancedDEF={4}\n\n",
                finalDefend, victim.BaseDef, DEFEND_MOD, targetADDatk_Mod, victim.modifierDef + victriggerDEF + defenceBaseValue);

            calcString += string.Format("CalDamage {0} : Mathf.Max(Round(Default={1} * DamADJ={2} * Random={3}), 1)\n\n", TempCalcDam, calcDam, adj, env_rangdom);

            calcString += string.Format("GiveDamage {0} : : Mathf.Max(CalDamage + CalDamage * GiveDamageRate={1} - CalDamage * ResDamageRate={2}, 1)\n\n", TempRegisterValue, givedamageValue, downRegisterValue);

            Debug.LogWarning(calcString);

            MelnoZa.DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Calc, calcString);

            return TempRegisterValue;
        }

        internal void AddSp(SPCalcType spType) {
            // Attack gains are scaled by contiguousTargetAddSP and rounded half up by adding 0.5
            // before the cast: 15 * 1.1 = 16.5 gives 17. Damage and Destroy gains are flat values
            // from charaActorEnv.
            int addSp = 0;
            switch (spType) {
                case SPCalcType.AttackNormal: {
                        addSp = (int)(charaActorEnv.spAttackNormal * contiguousTargetAddSP + 0.5f);
                    }
                    break;

                case SPCalcType.AttackGuard: {
                        addSp = (int)(charaActorEnv.spAttackGuard * contiguousTargetAddSP + 0.5f);
                    }
                    break;

                case SPCalcType.DamageNormal: {
                        addSp = charaActorEnv.spDamageNormal;
                    }
                    break;

                case SPCalcType.DamageGuard: {
                        addSp = charaActorEnv.spDamageGuard;
                    }
                    break;

                case SPCalcType.Destroy: {
                        addSp = charaActorEnv.spDestroy;
                    }
                    break;

                case SPCalcType.Continue: {
                        // Continue asks for the whole MaxSP, but the SP setter caps the result at
                        // 100.
                        addSp = (int)MaxSP;
                    }
                    break;
            }

            // Goes through the SP setter, so no gain applies to a character without skill data.
            SP += addSp;
        }

        public enum SPCalcType {
            AttackNormal,
            AttackGuard,
            DamageNormal,
            DamageGuard,
            Destroy,
            Continue,
        }

        /// <summary>
        /// Enemies use their data's action type but never below 1; players and friends always get
        /// 1.
        /// </summary>
        public int ActionTypeSet
        {
            get
            {
                if (enemy)
                {
                    return Mathf.Max(1, charaAsset.EnemyDataAsset.actionTypeId);
                }
                return 1;
            }
        }

        public int ActionNormalAttackWP
        {
            get
            {
                if( enemy ){
                    return charaAsset.EnemyDataAsset.normalAttackWP;
                }
                return GameUtils.WP_PLAYER_NORMAL_ATTACK;
            }
        }

        /// <summary>
        /// Reads skill data from CharaDataAsset for enemies and players alike; without it, the
        /// player normal attack constant is used.
        /// </summary>
        public int ActionSpecialAttackWP
        {
            get
            {
                if (charaAsset.CharaDataAsset.skillData != null)
                {
                    return charaAsset.CharaDataAsset.skillData.skillEffectiveAddWP;
                }

                return GameUtils.WP_PLAYER_NORMAL_ATTACK;
            }
        }

        public int ActionDefenceWP
        {
            get
            {
                if( enemy ){
                    return GameUtils.WP_ENEMY_DEFENCE;
                }
                return GameUtils.WP_PLAYER_DEFENCE;
            }
        }

        public int ActionChargeWP
        {
            get {
                return GameUtils.WP_CHARGE;
            }
        }


        public int AddWPNormalAttack
        {
            get
            {
                return charaAsset.CharaDataAsset.normalAttackAddWP;
            }
        }

        /// <summary>
        /// 敵WP識が実装図ではノックバック値になっている為、
        /// コーディングを組みなおし
        /// </summary>
        public int AddWPRegist
        {
            // Enemies use their knockback resistance value; for others 1000, which
            // CalculateNockBack divides by 1000 to get a factor of 1.
            get
            {
                if( enemy ){
                    return charaAsset.EnemyDataAsset.resNockbackWP;
                }
                return 1000;
            }
        }

        public enum WPCalcType {
            Start,
            Attack,
            Special,
            Defence,
            Charge,
        }

        /// <summary>
        /// Start, Attack and any unlisted case use the normal attack WP; Defence, Special and
        /// Charge use their own bases.
        /// </summary>
        internal void CalculateWP(WPCalcType wpType) {
            int baseWP = this.ActionNormalAttackWP;
            switch (wpType) {
                case WPCalcType.Start: {
                        baseWP = this.ActionNormalAttackWP;
                    }
                    break;

                case WPCalcType.Attack: {
                        baseWP = this.ActionNormalAttackWP;
                    }
                    break;

                case WPCalcType.Defence: {
                        baseWP = this.ActionDefenceWP;
                    }
                    break;

                case WPCalcType.Special:
                    {
                        baseWP = ActionSpecialAttackWP;
                    }
                    break;

                case WPCalcType.Charge: {
                        baseWP = this.ActionChargeWP;
                    }
                    break;
            }

            float effectVelModifier = 0;
            int triggerAbilityEnhancedVel = this.AbilityEffectBlock ? 0 : this.triggerAbilityEnhancedVel;
            int triggerArmorEnhancedVel = this.ArmorEffectBlock ? 0 : this.triggerArmorEnhancedVel;
            int triggerVel = this.triggerEnhancedVel + triggerAbilityEnhancedVel + triggerArmorEnhancedVel;
            float selfAdjWPModifier = this.contiguousSelfSubWP;

            // effectVelModifier is 0, so Mathf.Max makes its factor 1 and the speed is BaseVel
            // plus the flat and trigger bonuses.
            float finalVel = this.BaseVel * Mathf.Max(1, effectVelModifier) + this.modifierVel + triggerVel;

            // Higher speed lowers WP. Example: base 100 and speed 600 give 100 - 100*(600/3000) =
            // 80, times contiguousSelfSubWP 1 = 80. At speed 3000 or more the result is 0 or less.
            float calcWP =
                (baseWP - ((baseWP * (finalVel / 3000f)) * 1))
                * selfAdjWPModifier;

            int eWp = (int)(calcWP + 0.5f);
            //もし、１以下だった場合、１にする
            if (eWp <= 0) {
                eWp = 1;
            }

            // Only Start writes WP directly; the other cases leave WP unchanged and store the
            // value in ReceiveWp for outside code to apply.
            if (wpType == WPCalcType.Start) {
                this.WP = eWp;
            } else {
                this.ReceiveWp = eWp;
            }

            string wpCalUtil = string.Empty;
            wpCalUtil += string.Format("WP ... Chara {0} : CalcType={1} :\n\n", this.name, wpType);

            wpCalUtil += string.Format("Final VEL {0} : BaseVel={1} * EffectVel={2} + EnhancedVEL={3}\n\n",
                finalVel, this.BaseVel, Mathf.Max(1, effectVelModifier), this.modifierVel + triggerVel);

            wpCalUtil += string.Format("Final WP {0} : BaseWP={1} - (BaseWP={1} * (FinalVEL/Adj={2})) * ContiguousSubWP={3}\n\n",
                eWp, baseWP, 3000f, selfAdjWPModifier);

            MelnoZa.DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Calc, wpCalUtil);
        }

        /// <summary>
        /// Knockback WP for the victim. Example: normal attack add WP 100, contiguousTargetAddWP
        /// 0.5 and a player victim (factor 1) give 150. A 20 percent block rate removes (int)(30 +
        /// 0.5) = 30, leaving 120.
        /// </summary>
        internal void CalculateNockBack(ref BattleCharacter victim) {
            var targetAdj = this.contiguousTargetAddWP;

            float calcWP = (AddWPNormalAttack + AddWPNormalAttack * targetAdj) * (victim.AddWPRegist / 1000f);

            int eWp = (int)(calcWP + 0.5f);
            // The block amount is rounded half up and the result floored at 0, so a block rate of
            // 100 or more leaves no knockback.
            eWp = Mathf.Max(0, eWp - (int)(eWp * victim.knockBackBlockRate / 100f + 0.5f));
            victim.ReceiveWp = eWp;

            string wpCalUtil = string.Empty;
            wpCalUtil += string.Format("NockBack ... Chara {0} -> Chara {1} :\n\n", this.name, victim.name);

            wpCalUtil += string.Format("Add WP {0} : ((BaseAddWP={1} + BaseAddWP={1} * ContiguousTargetAddWP={2}) * victim.AddWPRegist{3}) * (100 - victim.knockBackBlockRate{4})% \n\n",
                eWp, this.AddWPNormalAttack, targetAdj, victim.AddWPRegist / 1000f, victim.knockBackBlockRate);


            MelnoZa.DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Calc, wpCalUtil);
        }

        #region Demo


        /// <summary>
        /// Runs callAction after the given delay (0.1 seconds by default) as a coroutine on this
        /// object, so deactivating it first cancels the call.
        /// </summary>
        public void PlaySyncWait(Action callAction, float time = 0.1f) {
            StartCoroutine(this.SyncWait(callAction, time));
        }

        public IEnumerator SyncWait(Action callAction, float time) {
            yield return new WaitForSeconds(time);
            callAction();
        }

        #endregion

        public void CheckRemoveSP() {
            if (this.BattleArmor.enabled) {
            }
        }

        #region Getter

        /// <summary>
        /// Enemies read the charge turn from their data; players and friends always get 0.
        /// </summary>
        public int SkillAttackChangeTurn
        {
            get {
                if (this.enemy) {
                    return charaAsset.EnemyDataAsset.skillAttackChargeTurn;
                } else {
                    return 0;
                }
            }
        }

        public int NormalAttackId
        {
            get {
                return normalAttackId;
            }
            set {
                normalAttackId = value;
            }
        }

        public int DefenceRate
        {
            get {
                return defenceRate;
            }
            set {
                defenceRate = value;
            }
        }

        public int ChargeRate
        {
            get {
                return chargeRate;
            }
            set {
                chargeRate = value;
            }
        }

        public int SpecialAttackChargeCount
        {
            get {
                return specialAttackChargeCount;
            }
            set {
                specialAttackChargeCount = value;
            }
        }

        public int SkillId
        {
            get {
                return skillId;
            }
        }

        public int SkillIndex
        {
            get {
                return skillIndex;
            }
        }

        public int SkillRangeId
        {
            get {
                return skillRangeId;
            }
        }

        public int SkillEffectiveId
        {
            get {
                return skillEffectiveId;
            }
        }

        public int SkillEffectiveValueX
        {
            get {
                return skillEffectiveValueX;
            }
        }

        public int SkillEffectiveValueY
        {
            get {
                return skillEffectiveValueY;
            }
        }

        public int SkillEffectiveJamId
        {
            get {
                return skillEffectiveJamId;
            }
        }

        public int SkillEffectiveAddWP
        {
            get {
                return skillEffectiveAddWP;
            }
        }

        public int SkillSPGauge
        {
            get {
                return skillSPGauge;
            }
        }

        #endregion

        #region 汎用メソッド

        /// <summary>
        /// Returns null until a character asset has been set; otherwise the asset chooses the
        /// sprite.
        /// </summary>
        public Sprite GetSprite(CharaAsset.TypeSprite typeSprite) {
            if (this.charaAsset == null) {
                return null;
            }
            return this.charaAsset.GetSprite(typeSprite);
        }

        #endregion

        #region Setter

        public void SetCharaAsset(MelnoZa.CharaAsset asset) {
            this.charaAsset = asset;
        }

        public MelnoZa.CharaAsset GetCharaAsset() {
            return this.charaAsset;
        }

        /// <summary>
        /// Adds and disables a BattleEnhancedArmor if none is referenced yet, then loads its effect
        /// data, so the getter never returns null while the GameObject exists.
        /// </summary>
        internal MelnoZa.BattleEnhancedArmor BattleArmor
        {
            get {
                if (this.battleArmor == null) {
                    this.battleArmor = gameObject.AddComponent<BattleEnhancedArmor>();
                    this.battleArmor.enabled = false;
                    this.battleArmor.LoadEffectData();
                }

                return this.battleArmor;
            }
            set {
                this.battleArmor = value;
            }
        }

        public float PlayerEnemyDistanceOffset
        {
            get { return this.playerEnemyDistanceOffset; }
        }

        public void SetParentActor(CharaActor parentActor) {
            this.parentActor = parentActor;
        }

        public CharaActor GetParentActor() {
            return this.parentActor;
        }

        /// <summary>
        /// スタート時の位置を設定
        /// </summary>
        /// <param name="pos"></param>
        public void SetStartingPoint(Vector3 pos) {
            this.startingPoint = pos;
        }

        #endregion

        /// <summary>
        /// Starts looking at given transform
        /// </summary>
        /// <returns>The look at.</returns>
        /// <param name="t"> Transform - 対象物</param>
        /// <param name="time">Time - 向く時間</param>
        public IEnumerator StartLookAt(Transform t, float time) {
            // The start rotation is captured once while the target rotation is read every frame,
            // so a moving target is still tracked. With time <= 0 the loop is skipped and the
            // rotation snaps at once.
            float elapsed = 0;

            var q = this.transform.rotation;
            while (elapsed < time) {
                this.transform.rotation = Quaternion.Lerp(q, t.rotation, elapsed / time);
                elapsed += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            this.transform.rotation = t.rotation;
        }

        public bool IsBoss
        {
            get {
                return this.isBoss;
            }
            set {
                this.isBoss = value;
            }
        }

        /// <summary>
        /// Runs the pre-hit callback stored by the last DoAttack or DoSpecialAttack; does nothing
        /// if none was given.
        /// </summary>
        public void HitTarget() {
            if (this.preHitCallback != null) {
                this.preHitCallback();
            }
        }

        /// <summary>
        /// Undoes the guard state DoDefend set, both the Animator Guard flag and the guarding value
        /// CalculateDamage reads.
        /// </summary>
        internal void ResetAnimState() {
            this.anim.SetBool("Guard", false);
            this.guarding = false;
        }

        public bool IsDefenceAnimation
        {
            get {
                return this.isDefenceAnimation;
            }
            set {
                this.isDefenceAnimation = value;
            }
        }

        public void SetDefenceMotionEndCallback(Action defenceMotionEndCallback) {
            this.defenceMotionEndCallback = defenceMotionEndCallback;
        }

        public void SetMotionEndCallback(Action motionEndCallback) {
            this.motionEndCallback = motionEndCallback;
        }

        /// <summary>
        /// Runs the hit callback first, then the motion-end callback set by SetMotionEndCallback;
        /// either may be null.
        /// </summary>
        public void AttackComplete() {
            if (this.hitCallback != null) {
                this.hitCallback();
            }

            if (this.motionEndCallback != null) {
                this.motionEndCallback();
            }
        }

        /// <summary>
        /// Clears IsDefenceAnimation before calling the defence callback, so the callback sees the
        /// animation as finished.
        /// </summary>
        public void DefenceEnd() {
            IsDefenceAnimation = false;
            if (this.defenceMotionEndCallback != null) {
                this.defenceMotionEndCallback();
            }
        }

        public void HitEnd() {
            IsDefenceAnimation = false;
        }

        /// <summary>
        /// ChargeEnd, VictoryEnd and AttackComplete all share the same motion-end callback, so the
        /// latest SetMotionEndCallback call serves all three.
        /// </summary>
        public void ChargeEnd() {
            if (this.motionEndCallback != null) {
                this.motionEndCallback();
            }
        }

        public void VictoryEnd() {
            if (this.motionEndCallback != null) {
                this.motionEndCallback();
            }
        }

        public IEnumerator OnDeath() {
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Flips only the flag; the BattleArmor component's enabled state is not changed here.
        /// </summary>
        internal void ToggleEnhancedArmor() {
            this.battleArmorEnabled = !this.battleArmorEnabled;
        }

        #region バトルが始まるタイミングに呼び出している処理

        /// <summary>
        /// バトルが始まるタイミングに呼び出している処理
        /// 準備するマテリアルはここでする。
        /// 引数に渡したキャラクターアセットのマテリアルを利用して自身を初期化
        /// </summary>
        public void SetData(MelnoZa.CharaAsset battleCharaAsset, int timelineId) {
            // The asset must be stored first because the HP setter clamps against MaxHP, which
            // reads from it; bonuses are still 0 here, so HP starts at the base value.
            this.SetCharaAsset(battleCharaAsset);

            this.HP = battleCharaAsset.CharaDataAsset.calcHp;
            // On a first call skillIndex is still 0, so the SP setter drops this write and sP
            // keeps its previous value.
            this.SP = 0;

            MelnoZa.BattleExchangeData.SkillData sd;

            // Only enemies load defence, charge and boss data and set enemy; any type other than
            // enemy or player is read as a friend.
            if (battleCharaAsset.charaType == MelnoZa.CharaAsset.CharaType.enemy) {
                sd = battleCharaAsset.EnemyDataAsset.charaData.skillData;

                var enemyData = this.charaAsset.EnemyDataAsset;
                this.defenceRate = enemyData.defenceRate;
                this.chargeRate = enemyData.chargeRate;
                this.specialAttackChargeCount = enemyData.skillAttackChargeTurn;
                this.isBoss = enemyData.bossFlag;
                this.enemy = true;
            } else if (battleCharaAsset.charaType == MelnoZa.CharaAsset.CharaType.player) {
                sd = battleCharaAsset.PlayerDataAsset.charaData.skillData;

                this.enemy = false;
            } else {
                sd = battleCharaAsset.FriendDataAsset.charaData.skillData;

                this.enemy = false;
            }

            if (sd != null) {
                this.skillId = sd.skillId;
                // A skill index of 0 or below from the data becomes 1, which is what lets the SP
                // setter accept changes.
                this.skillIndex = Mathf.Max(1, sd.skillIndex);
                this.skillRangeId = sd.skillRangeId;
                this.skillEffectiveId = sd.skillEffectiveId;
                this.skillEffectiveValueX = sd.skillEffectiveValueX;
                this.skillEffectiveValueY = sd.skillEffectiveValueY;
                this.skillEffectiveJamId = sd.skillEffectiveJamId;
                this.skillEffectiveAddWP = sd.skillEffectiveAddWP;
                this.skillSPGauge = sd.skillSPGauge;
            }

            if (battleCharaAsset.CharaDataAsset.armorData != null) {
                if (battleCharaAsset.CharaDataAsset.armorData.enhancedArmorMasterId > 0) {
                }
            }

            // Resets the normal attack ID and stores the timeline ID used in the object name
            // below.
            this.NormalAttackId = 0;
            this.timelineId = timelineId;

            var sdt = battleCharaAsset.StageDataAsset;
            if (sdt != null) {
                if (sdt.stageEnhancedParam != null) {
                    // Each stage parameter applies if it targets all characters or this
                    // character's attribute. Matching parameters stack, and because the trigger
                    // fields are never reset here, calling SetData again adds them again.
                    foreach (var param in sdt.stageEnhancedParam) {
                        if (param.enhancedType == MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam.All) {
                            this.ApplyStageEffects(param);
                        } else if (param.enhancedType == MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam.AttributeAttack
                                   && this.AttributeID == (int)EleType.attack) {
                            this.ApplyStageEffects(param);
                        } else if (param.enhancedType == MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam.AttributeBalance
                                   && this.AttributeID == (int)EleType.balance) {
                            this.ApplyStageEffects(param);
                        } else if (param.enhancedType == MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam.AttributeDefence
                                   && this.AttributeID == (int)EleType.guard) {
                            this.ApplyStageEffects(param);
                        } else if (param.enhancedType == MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam.AttributeJamming
                                   && this.AttributeID == (int)EleType.barrier) {
                            this.ApplyStageEffects(param);
                        } else if (param.enhancedType == MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam.AttributeSupport
                                   && this.AttributeID == (int)EleType.support) {
                            this.ApplyStageEffects(param);
                        } else if (param.enhancedType == MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam.AttributeTechnical
                                   && this.AttributeID == (int)EleType.technic) {
                            this.ApplyStageEffects(param);
                        }
                    }
                }
            }

            // Appends the timeline ID to the object name, for example "Knight" with ID 3 becomes
            // "Knight_BID:3"; each further call appends another suffix.
            this.transform.name = string.Format("{0}_BID:{1}", this.transform.name, timelineId);
        }

        /// <summary>
        /// Bonuses use the base stat truncated to int and integer division: BaseAtk 155.7 with a
        /// rate of 30 adds 155*30/100 = 46. They are based on the base stat, so stacked stage
        /// parameters do not compound.
        /// </summary>
        void ApplyStageEffects(MelnoZa.BattleExchangeData.StageData.StageParam stageParam) {
            this.triggerEnhancedAtk += ((int)this.BaseAtk * stageParam.paramATKrate) / 100;
            this.triggerEnhancedDef += ((int)this.BaseDef * stageParam.paramDEFrate) / 100;
            this.triggerEnhancedVel += ((int)this.BaseVel * stageParam.paramVELrate) / 100;
        }

        // レイド用　ボスのHPを設定する　コールドスリープ仕様
        public void SetRaidBossInitialHp(int hp) {
            // The HP setter caps the value at MaxHP, so a raid HP above MaxHP is stored in
            // InitialRaidHp in full but applied to HP only up to MaxHP; a value of 0 or less marks
            // the boss dead.
            this.initialRaidHp = hp;
            this.HP = this.initialRaidHp;
        }

        #endregion
    }
}
