/*
 * Drives one battle character through a turn: choosing a command, moving, playing attack, skill,
 * guard and charge motions, splitting damage across animation hit events and returning home. A
 * per-frame Update advances a small state machine (Wait, TargetMove, PlayMotion, BackMove)
 * together with actionTimer and objectSupporter, while animation callbacks (OnHit, OnMotionEnd and
 * the sync-waited *End methods) move a command from one stage to the next. Damage is computed on
 * the targets up front by Chara.CalculateDamage and then paid out from their ReceiveDam and
 * ReceiveWp values during hits. Each finished command reports through playendCallback, passing
 * true only after a special attack. The class also keeps this actor's jam and skill effect lists
 * and shows or hides their icons on the enemy model or the battle UI.
 */
using Battle;
using BattleSystem;
using DG.Tweening;
using Env;
using ELMERIA.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Battle.TBC;

namespace MelnoZa
{
    /// <summary>
    /// Wraps one BattleCharacter for the battle flow. Most methods read the character through
    /// Chara, so the character must be given through the full constructor or Initialize before
    /// anything else is called.
    /// </summary>
    public class CharaActor
    {

        // イベントハンドラから呼び出す用。
        public int ArrayIndex;

        /// <summary>
        /// Command that was chosen (thinkCommand) or is playing (playCommand). None in playCommand
        /// means no command is running, and several callbacks branch on this value to decide which
        /// end path to take.
        /// </summary>
        public enum PlayCommand
        { 
            None,
            NormalAttack,
            SpecialAttack,
            Defence,
            Charge
        }

        /// <summary>
        /// Times the move toward a target and the move back. Update only checks IsEnd, and the
        /// duration comes from distance divided by a move speed from charaActorEnv.
        /// </summary>
        Priratix.DeltaTimer actionTimer = new Priratix.DeltaTimer();

        /// <summary>
        /// Stage of the running command. Wait keeps the character pinned to its field slot,
        /// TargetMove and BackMove wait on actionTimer, and PlayMotion waits for animation
        /// callbacks.
        /// </summary>
        private enum Type
        { 
            Wait,
            TargetMove,
            BackMove,
            PlayMotion
        }

        /// <summary>
        /// Set to TargetMove by PlayNormalAttack, to PlayMotion once a motion starts, to BackMove
        /// by OnMotionNormalAttackEnd, and back to Wait by each end handler.
        /// </summary>
        Type type;
        /// <summary>
        /// Unlike thinkCommand, this holds the command that is playing now. GetFixedCameraPosition
        /// and OnHit read it, so clearing it changes the camera target and how hits are handled.
        /// </summary>
        PlayCommand playCommand;

        BattleCharacter chara;


        Transform fieldAttachment;
        public Transform FieldAttachment { get { return fieldAttachment; } set { fieldAttachment = value; } }
        Transform cameraAttachment;
        public Transform CameraAttachment { get { return cameraAttachment; } set { cameraAttachment = value; } }

        /// <summary>
        /// World position of the chosen normal attack's strike point, relative to which the
        /// approach destination is offset.
        /// </summary>
        Vector3 actionStartBaseWorldPoint;
        /// <summary>
        /// Targets of the running attack or skill. PlayOnHit, OnHit and the end handlers all walk
        /// this list, so it must stay unchanged until the command has finished.
        /// </summary>
        List<CharaActor> actionTargetActor;
        Transform actionMoveTransform;
        Transform actionLookatTransform;
        /// <summary>
        /// Normal attack index from Chara.NormalAttackId. It selects both the AtkIdx animation and
        /// the hit count used to split damage.
        /// </summary>
        int playIndex;

        FieldFormat fieldFormat;
        CharaActorEnv charaActorEnv;
        ActorAction updateTimeline;
        Action<bool> playendCallback;
        GeneralParticles generalParticles;
        newBattleUIManager uiManager;
        ValueAction damageAction;
        EnhancedCalc enhancedCalc;
        BattleEnhancedCharaData enhancedCharaData;
        BattleJamManager battleJamManager;
        BattleSkillManager battleSkillManager;

        /// <summary>
        /// Moves and turns the character's own transform. SetPosition and SetLookAt blend over a
        /// time, while the SetFixed variants snap at once.
        /// </summary>
        ObjectSupporter objectSupporter = new ObjectSupporter();
        /// <summary>
        /// Turns the camera base target. Only player actors use it during attacks, so enemies never
        /// turn the camera.
        /// </summary>
        ObjectSupporter cameraSupporter = new ObjectSupporter();

        /// <summary>
        /// Whether the running command deals damage. A normal attack sets it to true, and a skill
        /// takes it from battleSkillManager.PlaySkill. It decides whether damage is paid out when a
        /// special attack ends.
        /// </summary>
        bool useDamage;
        bool useAttributeChain;
        /// <summary>
        /// Damage, WP and hit count already paid out for the running attack. PlayOnHit uses them so
        /// the last hit pays the remainder of the integer split, and they are reset to zero when
        /// each attack or skill starts.
        /// </summary>
        int tempDamageValue;
        int tempWPValue;
        int tempDamageHitCount;
        /// <summary>
        /// True from PlaySkill until the special branch of OnMotionEnd runs. AllSkipSpecial uses it
        /// so that a skip works only once, and only while a skill is playing.
        /// </summary>
        bool isPlaySpecialAttack;
        BattleSeManager seManager;
        BattleEnhancedSubArmor enhancedSubArmor;
        BattleItemManager battleItemManger;
        NewCameraManager cameraManager;

        /// <summary>
        /// Result of the last think call. For commands other than NormalAttack, the target is not
        /// updated and still holds whatever was stored before.
        /// </summary>
        CharaActor thinkAttackTarget;
        PlayCommand thinkCommand;

        /// <summary>
        /// Jams and skill effects that this actor owns. They are added by SetBattleJam and
        /// SetBattleSkill, aged by CheckJam and CheckEnhancedSkill, and destroyed when they are
        /// removed.
        /// </summary>
        List<BattleJamData> battleJamList = new List<BattleJamData>();
        List<BattleSkillData> battleSkillList = new List<BattleSkillData>();

        /// <summary>
        /// Copy of this character's GameObject, created when a skill targets its own user, and
        /// destroyed in OnMotionSpecialAttackEnd.
        /// </summary>
        GameObject skillSelfClone;

        public CharaActor() {
        }

        /// <summary>
        /// Stores the shared managers and callbacks, then binds the character. charaActorEnv is set
        /// on the character before Initialize so the character already has it when SetParentActor
        /// runs. The death handler is chosen here by side and stays fixed for the life of the
        /// actor.
        /// </summary>
        public CharaActor(int ArrayIndex,BattleCharacter chara,CharaActorEnv charaActorEnv,FieldFormat fieldFormat,Action<bool> playendCallback,ActorAction updateTimeline, GeneralParticles generalParticles,newBattleUIManager uiManager, ValueAction damageAction, EnhancedCalc enhancedCalc, BattleSeManager seManager, BattleEnhancedSubArmor enhancedSubArmor, BattleItemManager battleItemManger, NewCameraManager cameraManager)
        {
            this.ArrayIndex = ArrayIndex;
            this.battleItemManger = battleItemManger;
            this.enhancedSubArmor = enhancedSubArmor;
            this.seManager = seManager;
            this.charaActorEnv = charaActorEnv;
            this.fieldFormat = fieldFormat;
            this.playendCallback = playendCallback;
            this.updateTimeline = updateTimeline;
            this.generalParticles = generalParticles;
            this.uiManager = uiManager;
            this.damageAction = damageAction;
            this.enhancedCalc = enhancedCalc;
            this.cameraManager = cameraManager;
            // Chara reads the chara field, so every Chara access below depends on Initialize
            // having run first.
            chara.charaActorEnv = charaActorEnv;
            Initialize(chara);
            if (Chara.enemy)
            {
                Chara.deadEvent = OnDeadEnemy;
            }
            else 
            {
                Chara.deadEvent = OnDeadPlayer;
            }
            // The body supporter drives the character root, and the camera supporter drives the
            // CameraBaseTarget child. The two are turned independently during attacks.
            objectSupporter.Initialize(chara.transform);
            cameraSupporter.Initialize(Chara.scriptTransform.CameraBaseTarget);
            chara.SetParentActor(this);
            Chara.charging = false;
        }

        /// <summary>
        /// Plain access to the wrapped character, with no checks. Setting it has the same effect as
        /// calling Initialize.
        /// </summary>
        public BattleCharacter Chara
        {
            get
            {
                return chara;
            }
            set
            {
                chara = value;
            }
        }

        /// <summary>
        /// Returns 0 and logs an error when no character is bound, so callers get a neutral offset
        /// instead of an exception.
        /// </summary>
        public float PlayerEnemyDistanceOffset
        {
            get {
				if (chara == null) {
					Debug.LogError ("chara is null ");
					return 0;
				}
                return chara.playerEnemyDistanceOffset;
            }
        }

        public PlayCommand GetThinkCommand() { return thinkCommand; }

        public BattleEnhancedCharaData GetEnhancedCharaData() { return enhancedCharaData; }

        public void SetBattleJamManager(BattleJamManager battleJamManager) { this.battleJamManager = battleJamManager; }

        public BattleJamManager GetBattleJamManager() { return battleJamManager; }

        public void SetBattleSkillManager(BattleSkillManager battleSkillManager) { this.battleSkillManager = battleSkillManager; }

        public BattleSkillManager GetBattleSkillManager() { return battleSkillManager; }

        /// <summary>
        /// Binds the character without any other setup. The full constructor adds the death
        /// handler, supporters and parent link on top of this.
        /// </summary>
        public void Initialize(BattleCharacter chara)
        {
            this.chara = chara;
        }

        /// <summary>
        /// Creates the enhancement data once and re-runs Init on every call, so calling it again
        /// with new party lists rebinds the effects to those lists. DoEnhanced does nothing until
        /// this has run.
        /// </summary>
        public void CreateEnhancedCharaData(List<CharaActor> selfParty,List<CharaActor> selfEnemies) 
        {
            if (enhancedCharaData == null) 
            {
                enhancedCharaData = new BattleEnhancedCharaData();
            }
            enhancedCharaData.Init(Chara.GetCharaAsset().EnhancedArmorData, Chara.GetCharaAsset().EnhancedAbilityData, this, selfParty, selfEnemies, enhancedSubArmor);
        }

        /// <summary>
        /// Snaps the character to its field slot and turns it toward the other side. Update calls
        /// this every frame while the actor waits, so any manual move of the transform during Wait
        /// is undone on the next frame.
        /// </summary>
        public void SetStartingPos()
        {
            this.chara.transform.position = FieldAttachment.position;

			this.Chara.SetStartingPoint (FieldAttachment.position);

            if (this.Chara.enemy) {
                this.chara.transform.LookAt(fieldFormat.GetEnemyLookatPlayer(Chara.transform.position));
                this.Chara.scriptTransform.CameraBaseTarget.LookAt(fieldFormat.GetEnemyLookatPlayer(Chara.transform.position));
            }
            else {
                this.chara.transform.LookAt(fieldFormat.GetLookatWaveEnemyYZero());
                this.Chara.scriptTransform.CameraBaseTarget.LookAt(fieldFormat.GetLookatWaveEnemy());
            }
		}

        /// <summary>
        /// Per-frame step, expected to be called once per frame. The order of blocks matters: the
        /// timer is advanced before the TargetMove and BackMove checks, so a timer that expires
        /// this frame is acted on in the same frame.
        /// </summary>
        public void Update()
        {
            // While waiting, the character is held on its slot instead of being driven by
            // objectSupporter, so pending supporter moves only run outside Wait.
            if (chara != null && type == Type.Wait)
            {
                if (FieldAttachment != null)
                {
                    SetStartingPos();
                }
            }
            else {
                objectSupporter.Action(Time.deltaTime);
            }
            actionTimer.Update(Time.deltaTime);
            // MotionY is set to 1 while moving and to 0 on arrival, which lets the animator switch
            // between a moving pose and a standing pose. On arrival only a normal attack starts
            // its strike motion.
            if (type == Type.TargetMove)
            {
                if (actionTimer.IsEnd())
                {
                    Chara.anim.SetFloat("MotionY", 0);
                    if (playCommand == PlayCommand.NormalAttack)
                    {
                        PlayNormalAttackMotion();                        
                    }
                    
                }
                else {
                    Chara.anim.SetFloat("MotionY", 1);
                }
            }

            // The return leg ends the normal attack: WP is calculated, the Result effects run for
            // the targets, ResultAll runs for all, and then the turn is reported with false and
            // the actor returns to Wait.
            if (type == Type.BackMove)
            {
                if (actionTimer.IsEnd())
                {
                    Chara.anim.SetFloat("MotionY", 0);
                    if (playCommand == PlayCommand.NormalAttack) 
                    {
                        Chara.CalculateWP(BattleCharacter.WPCalcType.Attack);
                        enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.Result, this, actionTargetActor);
                        enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.ResultAll, this, null);

                        playendCallback(false);
                        type = Type.Wait;
                        playCommand = PlayCommand.None;
                    }
                }
            }
        }

        /// <summary>
        /// During a special attack the camera follows the skill camera target. Otherwise it uses
        /// CameraExtension's local offset turned by CameraBaseTarget's rotation. For example, an
        /// offset of (0,2,-3) under a base facing +X becomes (-3,2,0) added to the base position.
        /// It returns Vector3.zero when cameraAttachment is unset.
        /// </summary>
        public Vector3 GetFixedCameraPosition()
        {
            if (playCommand == PlayCommand.SpecialAttack)
            {
                return Chara.skillCameraTarget.position;
            }
            else 
            {
                if (cameraAttachment != null)
                {
                    Vector3 LocalPosition = Chara.scriptTransform.CameraBaseTarget.rotation * Chara.scriptTransform.CameraExtension.localPosition;
					return Chara.scriptTransform.CameraBaseTarget.position + LocalPosition;
                }
                else 
                {
                    return Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Paired with GetFixedCameraPosition. It switches to the skill camera target's rotation
        /// only while playCommand is SpecialAttack.
        /// </summary>
        public Quaternion GetFixedCameraRotation()
        {

            if (playCommand == PlayCommand.SpecialAttack)
            {
                return Chara.skillCameraTarget.rotation;
            }
            return Chara.scriptTransform.CameraBaseTarget.rotation;
        }

        /// <summary>
        /// Forces a normal attack on the given target, skipping the rolls and the charge counters
        /// that ThinkActionCheck uses.
        /// </summary>
        public CharaActor TutorialThinkActionCheck(CharaActor target) 
        {
            thinkAttackTarget = target;
            thinkCommand = PlayCommand.NormalAttack;
            return thinkAttackTarget;
        }

        /// <summary>
        /// Chooses this actor's next command. Full SP starts a skill charge lasting
        /// SkillAttackChangeTurn turns. Otherwise a roll of 0–999 has DefenceRate subtracted and
        /// then ChargeRate subtracted. With rates of 200 and 100, rolls 0–199 give Defence, 200–299
        /// give a plain Charge, and the rest give a normal attack. PlayThinkAction lowers
        /// currentChargeCount on each Charge, so a count of 2 yields Charge, Charge, then
        /// SpecialAttack. A count of 0 yields SpecialAttack on the same turn.
        /// </summary>
        public CharaActor ThinkActionCheck(List<CharaActor> myEnemyList)
        {
            thinkCommand = PlayCommand.None;
            // The roll is skipped while charging is set, and charging stays set from PlayCharge
            // until an attack or skill clears it. After a plain rolled charge, the next turn
            // therefore falls through to a normal attack.
            if (!Chara.charging)
            {
                if (Chara.SP >= Chara.MaxSP && !Chara.SkillBlock)
                {
                    Chara.currentChargeCount = Chara.SkillAttackChangeTurn;
                    Chara.isSpecialAttackCharge = true;
                    thinkCommand = PlayCommand.Charge;
                }
                else 
                {
                    int rand = UnityEngine.Random.Range(0, 1000);
                    rand -= Chara.DefenceRate;
                    if (rand < 0)
                    {
                        thinkCommand = PlayCommand.Defence;
                    }
                    else 
                    {
                        rand -= Chara.ChargeRate;
                        if (rand < 0)
                        {
                            Chara.isSpecialAttackCharge = false;
                            thinkCommand = PlayCommand.Charge;
                        }
                    }
                }
            }
            // A pending skill charge is cancelled if SP has fallen below MaxSP or skills have
            // become blocked. This resets the count, so the turn falls back to a normal attack.
            if (Chara.isSpecialAttackCharge) 
            {
                if (Chara.SkillBlock || Chara.SP < Chara.MaxSP)
                {
                    Chara.isSpecialAttackCharge = false;
                    Chara.currentChargeCount = 0;
                    thinkCommand = PlayCommand.None;
                }
            }
            if (Chara.currentChargeCount > 0)
            {
                thinkCommand = PlayCommand.Charge;
            }
            else if (Chara.isSpecialAttackCharge && Chara.currentChargeCount <= 0)
            {
                Chara.isSpecialAttackCharge = false;
                thinkCommand = PlayCommand.SpecialAttack;

            }
            // Only the normal attack picks a target here. Skill targets are chosen later in
            // PlayThinkAction from SkillRangeId.
            if (thinkCommand == PlayCommand.None)
            {
                thinkAttackTarget = BattleThinkActionTypeCheck.GetTarget(this, myEnemyList);
                thinkCommand = PlayCommand.NormalAttack;
            }
            return thinkAttackTarget;
        }

        public CharaActor GetThinkAttackTarget() { return thinkAttackTarget; }

        /// <summary>
        /// Starts the command chosen by the last think call. For a skill, SkillRangeId picks the
        /// targets: 1 or lower is the user, 2 is the whole triggerParty, 3 is one random living
        /// party member, 4 is one enemy chosen by BattleThinkActionTypeCheck, and 5 is every enemy
        /// in triggerEnemy. Any other id leaves the list empty.
        /// </summary>
        public void PlayThinkAction(List<CharaActor> triggerParty,List<CharaActor> triggerEnemy)
        {
            if (thinkCommand == PlayCommand.NormalAttack) 
            {
                List<CharaActor> attackList = new List<CharaActor>() { thinkAttackTarget };
                PlayNormalAttack(attackList);
            }
            if (thinkCommand == PlayCommand.Defence)
            {
                PlayDefence();
            }
            if (thinkCommand == PlayCommand.Charge)
            {
                // The charge count goes down here, not in ThinkActionCheck, so thinking alone does
                // not use up a charge turn.
                Chara.currentChargeCount--;
                PlayCharge();
            }
            if (thinkCommand == PlayCommand.SpecialAttack) 
            {
                List<CharaActor> attackList = new List<CharaActor>();
                int id = Chara.SkillRangeId;
                if (id <= 1) 
                {
                    attackList.Add(this);
                }
                if (id == 2) 
                {
                    foreach (CharaActor f in triggerParty) 
                    {
                        attackList.Add(f);
                    }
                }
                if (id == 3)
                {
                    int activeCount = 0;
                    foreach (CharaActor f in triggerParty) 
                    {
                        if (f.Chara.HP > 0) 
                        {
                            activeCount++;
                        }
                    }
                    // Picks the n-th living member. For example, with HPs [0,50,20], activeCount
                    // is 2. A roll of 0 picks index 1. A roll of 1 skips index 1, counting down to
                    // 0, and picks index 2. Members with HP of 0 or less are passed over without
                    // counting down. If no member is alive, nothing is added.
                    int randValue = UnityEngine.Random.Range(0, activeCount);
                    for (int i = 0; i < triggerParty.Count; i++) 
                    {
                        if (triggerParty[i].Chara.HP > 0) 
                        {
                            if (randValue == 0) 
                            {
                                attackList.Add(triggerParty[i]);
                                break;
                            }
                            randValue--;
                        }
                    }
                }
                if (id == 4)
                {
                    attackList.Add(BattleThinkActionTypeCheck.GetTarget(this, triggerEnemy));
                }
                if (id == 5) 
                {
                    foreach (CharaActor f in triggerEnemy) 
                    {
                        attackList.Add(f);
                    }
                }
                // The command UI is closed before the skill starts, and OnMotionEnd reopens it in
                // special-only mode.
                uiManager.CloseCommand(true);
                PlaySkill(attackList);
            }
        }



        /// <summary>
        /// Starts the charge animation and effects, and runs the OnlyCharge enhancements right
        /// away. The turn ends through OnMotionEnd, then after a 0.1 s sync wait OnMotionChargeEnd
        /// runs.
        /// </summary>
        public void PlayCharge() 
        {
            DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Message, 
                string.Format("□アクション：{0}：{1}\n\n　コマンド：{2}", Chara.enemy ? "Enemy" : "Player", chara.name,"Charge"));
            type = Type.PlayMotion;
            playCommand = PlayCommand.Charge;
            Chara.SetMotionEndCallback(OnMotionEnd);
            // Setting charging makes later ThinkActionCheck calls skip the defence and charge roll
            // until PlayNormalAttack or PlaySkill clears it.
            Chara.charging = true;
            Chara.anim.SetTrigger("Charge");
            Chara.ResetAnimState();
            generalParticles.SpawnChargeParticle(Chara.transform.position, 3, 5);
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.OnlyCharge,this,null);
        }

        /// <summary>
        /// Defence ends through its own callback, not through OnMotionEnd. The Defence branch in
        /// OnMotionEnd does nothing, and OnDefenceMotionEndCallback leads to OnMotionDefenceEnd.
        /// </summary>
        public void PlayDefence()
        {
            DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Message, 
                string.Format("□アクション：{0}：{1}\n\n　コマンド：{2}", Chara.enemy ? "Enemy" : "Player", chara.name,"Guard"));
            type = Type.PlayMotion;
            playCommand = PlayCommand.Defence;
            Chara.SetDefenceMotionEndCallback(OnDefenceMotionEndCallback);
            Chara.anim.SetBool("Guard", true);
            Chara.anim.SetTrigger("GuardOnly");
            Chara.guarding = true;
            seManager.PlaySeOneshot(BattleSeManager.SeType.ContiguousCutin);
            generalParticles.SpawnDefenceParticle(Chara.scriptTransform.HitTarget.position, 3, 5);
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.OnlyDefence,this,null);
        }


        /// <summary>
        /// Resolves a normal attack in full before any movement. SP is paid, damage and knockback
        /// are stored on each target, and the enhancement effects run. The character then moves to
        /// the first target. Update starts the strike when the move finishes, animation hit events
        /// pay out the damage, and OnMotionEnd leads to the return move.
        /// </summary>
        public void PlayNormalAttack(List<CharaActor> targetActor)
        {
            int sp = 0;
            // With battle armor, the attack costs the armor's SP gauge plus triggerArmorCost.
            // Without armor it costs nothing, so SP is left unchanged.
            if (Chara.battleArmorEnabled)
            {
                sp = Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + Chara.triggerArmorCost;
                if (!Chara.enemy) {
                    MissionTaskManager.Instance.enhancedArmorCount++;
                }
            }
            Chara.SP -= sp;
            DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Message, 
                string.Format("□アクション：{0}：{1}\n\n　コマンド：{2}", Chara.enemy ? "Enemy" : "Player", chara.name,"Attack"));
            Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.ATTACK);
            useDamage = true;
            tempWPValue = 0;
            tempDamageValue = 0;
            tempDamageHitCount = 0;
            playIndex = Chara.NormalAttackId;
            actionTargetActor = targetActor;

            // BeforeDamage effects run before CalculateDamage so they can change the numbers. The
            // After effects run once all targets have stored values.
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.BeforeDamage, this, targetActor);
            foreach (CharaActor item in targetActor)
            {
                BattleCharacter calcTarget = item.Chara;
                Chara.CalculateNockBack(ref calcTarget);
                Chara.CalculateDamage(ref calcTarget,false);
            }
            // Clearing charging lets the next ThinkActionCheck roll again.
            Chara.charging = false;

            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.AfterNormalAttack,this,actionTargetActor);
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.AfterDamage,this,actionTargetActor);


            // The destination places the character's origin so that its strike point lands on the
            // target's HitTarget. For example, a strike point offset of (0,1,1.5) from the origin
            // and a HitTarget at (0,1,10) give (0,0,8.5) once y is flattened to 0.
            actionStartBaseWorldPoint = Chara.normalAttack.GetAttackPoint(playIndex, true);
            actionMoveTransform = targetActor[0].Chara.scriptTransform.HitTarget;
            actionLookatTransform = targetActor[0].Chara.scriptTransform.HitTarget;

            Vector3 adjustedTargetPosition = actionMoveTransform.position -(actionStartBaseWorldPoint - Chara.transform.position); //移動先位置座標をキャラクター原点から指定攻撃点の座標で見たときの座標を生成
            adjustedTargetPosition.y = 0;
            float distance = Vector3.Distance(FieldAttachment.position, adjustedTargetPosition);
            // Travel time is distance divided by speed. For example, 8.5 units from the slot at
            // moveSpeed 5 gives 1.7 s. The timer, the body turn and the move all use this same
            // time so they finish together.
            float time = Mathf.Abs(Vector3.Distance(FieldAttachment.position, adjustedTargetPosition)) / charaActorEnv.moveSpeed;
            actionTimer.Set(0.0f, 100f, time, true);
            // Only the first target is used to aim the move, though every target in the list has
            // damage stored.
            objectSupporter.SetLookAt(targetActor[0].Chara.transform, time);
            if (!Chara.enemy) {
                cameraSupporter.SetLookAt(targetActor[0].Chara.scriptTransform.HitTarget, time);
            }
            
            objectSupporter.SetPosition(adjustedTargetPosition, time, false);
			if (Chara.animEventReceiver != null) {
                Chara.animEventReceiver.hitCallback = OnHit;
                Chara.animEventReceiver.fadeOutCallback = OnFadeOut;
            }

            type = Type.TargetMove;
            playCommand = PlayCommand.NormalAttack;

            Chara.ResetAnimState();
        }

        /// <summary>
        /// Runs a special attack. SP is paid, battleSkillManager applies the skill and says whether
        /// it deals damage, and damage is stored on the targets. Actors are moved to the
        /// BattleActors layer for the skill camera, the user is placed in front of the targets, and
        /// the SpecialAtk0 trigger is fired. Stored damage is paid out only in
        /// OnMotionSpecialAttackEnd. The list must hold at least one target, since it is indexed at
        /// [0].
        /// </summary>
        public void PlaySkill(List<CharaActor> targetActor) 
        {
            if (Chara.battleArmorEnabled) 
            {
                generalParticles.RemoveArmorParticle(Chara.transform);
            }
            DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Message, 
                string.Format("□アクション：{0}：{1}\n\n　コマンド：{2}", Chara.enemy ? "Enemy" : "Player", chara.name,"Skill"));
            cameraManager.ChangeCamera(NewCameraManager.CameraType.SkillCamera);
            generalParticles.SpawnSpecialAttackParticle(Chara.transform, 3, 5);
            int sp = 0;
            if (Chara.battleArmorEnabled && Chara.GetCharaAsset().CharaDataAsset.armorData != null)
            {
                sp = Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + Chara.triggerArmorCost;
                if (!Chara.enemy) {
                    MissionTaskManager.Instance.enhancedArmorCount++;
                }
            }
            if (!Chara.enemy){
                MissionTaskManager.Instance.specialAttackCount++;
            }
            // The skill cost is SkillSPGauge plus the armor cost. With armor data, that is
            // enhancedArmorSPGauge plus triggerArmorCost. Otherwise the extra is 0.
            Chara.SP -= Chara.SkillSPGauge + sp;
            
            useDamage = battleSkillManager.PlaySkill(this, targetActor);

            tempWPValue = 0;
            tempDamageValue = 0;
            tempDamageHitCount = 0;

            actionTargetActor = targetActor;

            // When the user is its own target, a copy of its GameObject is made so that a second
            // body can stand in the skill scene. OnMotionSpecialAttackEnd destroys it.
            foreach (CharaActor f in actionTargetActor)
            {
                if (Chara.gameObject == f.Chara.gameObject) 
                {
                    skillSelfClone = MonoBehaviour.Instantiate((UnityEngine.Object)f.Chara.gameObject) as GameObject;
                }
            }

            uiManager.OpenSkillName(Chara.GetSprite(CharaAsset.TypeSprite.SkillName));
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.BeforeDamage, this, actionTargetActor);
            if (useDamage)
            {
                foreach (CharaActor item in targetActor)
                {
                    BattleCharacter calcTarget = item.Chara;
                    Chara.CalculateDamage(ref calcTarget,true);
                }
            }
            Chara.charging = false;
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.AfterSpecialAttack,this,actionTargetActor);
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.AfterDamage,this,actionTargetActor);

            if (Chara.animEventReceiver != null)
            {
                Chara.animEventReceiver.hitCallback = OnHit;
                Chara.animEventReceiver.fadeOutCallback = OnFadeOut;
            }


            // The user, the targets and any clone all go to BattleActors, except objects named
            // SelectionCollider. OnMotionSpecialAttackEnd moves the user and the targets back to
            // Default.
            Chara.gameObject.SetLayer(LayerMask.NameToLayer("BattleActors"), true, "SelectionCollider");

            foreach (CharaActor item in actionTargetActor)
            {
                item.Chara.gameObject.SetLayer(LayerMask.NameToLayer("BattleActors"), true, "SelectionCollider");
            }

            if (skillSelfClone != null)
            {
                skillSelfClone.SetLayer(LayerMask.NameToLayer("BattleActors"), true, "SelectionCollider");
            }

            type = Type.PlayMotion;
            playCommand = PlayCommand.SpecialAttack;

            // Marks the skill as skippable until OnMotionEnd clears the flag.
            isPlaySpecialAttack = true;
            #region UI関係の設定
            uiManager.OpenSkillSkipButton();
            #endregion

            int skillIndex = Chara.SkillIndex;
			// The component-wise bounding box of the target positions gives their center. For
			// example, targets at x=-2, 0 and 2 with z=5 give a center at x=0, z=5.
			Vector3 max = actionTargetActor[0].Chara.transform.position, min = actionTargetActor[0].Chara.transform.position;
			for (int i = 1; i < actionTargetActor.Count;i++) {
				max = Vector3.Max (max, actionTargetActor [i].Chara.transform.position);
				min = Vector3.Min (min, actionTargetActor [i].Chara.transform.position);
			}
			Vector3 centerPos = new Vector3 ((min.x + max.x) / 2, (min.y + max.y) / 2, (min.z + max.z) / 2);
            int adjustedTargetIndex = actionTargetActor.Count / 2 ; // スキル距離調整用のキャラ. 配列の一つ目～中心部分（1,3キャラなら2〜2,3キャラなら3など）のキャラ.
            // Count/2 picks the middle target, index 1 of 3 or index 1 of 2. Its forward direction
            // decides which side of the center the user stands on.
            Vector3 adjustedTargetFacing = actionTargetActor[adjustedTargetIndex].Chara.transform.forward;

			// The user stands attackDistance along that forward direction from the center, and
			// then faces the center.
			objectSupporter.SetFixedPosition(centerPos+adjustedTargetFacing*Chara.specialAttack.specialAttackData[0].attackDistance, false);
			objectSupporter.SetFixedLookAt(centerPos);
            Chara.SetMotionEndCallback(OnMotionEnd);
            Chara.ResetAnimState();
            Chara.battleVoice.PlaySkillAudio();
            Chara.anim.SetTrigger("SpecialAtk" + 0);

            //でかチャからスペシャ時に背景が見えないので一時的に処理をいれる.
            if(Env.EnvironmentSetUp.instance != null)
            {
                // This is undone by SetAmbient(false) in the special branch of OnMotionEnd.
                EnvironmentSetUp.instance.SetAmbient(true);
            }
        }

        /// <summary>
        /// Called from Update when the approach ends. The motion end callback is set before the
        /// trigger fires, so the strike's end returns through OnMotionEnd.
        /// </summary>
        void PlayNormalAttackMotion() 
        {
            Chara.SetMotionEndCallback(OnMotionEnd);
            Chara.ResetAnimState();
            Chara.anim.SetInteger("AtkIdx", playIndex);
            Chara.anim.SetTrigger("DoAtk");
            type = Type.PlayMotion;
        }

        /// <summary>
        /// When set, PlayHit adds a contiguous particle on each target it hits.
        /// </summary>
        public void SetUseAttributeChain(bool use) {
            useAttributeChain = use;
        }

        /// <summary>
        /// isOut true calls SetFadeScreen with false, and false hands off to OnFadeIn, which passes
        /// true.
        /// </summary>
        public void OnFadeOut(float time,bool isOut = true)
        {
            if (isOut)
            {
                uiManager.SetFadeScreen(false,time);
            }
            else 
            {
                OnFadeIn(time);
            }
            
        }

        public void OnFadeIn(float time) 
        {
            uiManager.SetFadeScreen(true, time);
        }

        /// <summary>
        /// Animation hit event. During a special attack, hits only play damage reactions, since the
        /// damage is paid out once in OnMotionSpecialAttackEnd. Any other command pays out a share
        /// of the damage here.
        /// </summary>
        public void OnHit(int idx)
        {
            if (playCommand == PlayCommand.SpecialAttack)
            {
                for (int i = 0; i < actionTargetActor.Count; i++)
                {
                    actionTargetActor[i].PlayDamageMotion(idx);
                }
            }
            else
            {
                PlayOnHit(idx);
            }
            Debug.Log("On Hit!!");
        }

        public void HitDamage(int idx)
        {
            PlayDamageMotion(idx);
        }

        /// <summary>
        /// Pays out stored damage in equal integer shares, and the last hit pays the remainder. For
        /// ReceiveDam 100 over 3 hits, the hits deal 33, 33, then 100-66=34. tempDamageHitCount
        /// goes up once per target on each call. With isSpecial, hitMax is 1: the first target has
        /// a count of 1 and gets ReceiveDam minus tempDamageValue (0), and later targets get
        /// ReceiveDam/1. Every target takes its full stored damage.
        /// </summary>
        public void PlayOnHit(int idx,bool isSpecial = false)
        {
            for (int i = 0; i < actionTargetActor.Count; i++)
            {
                CharaActor target = actionTargetActor[i];
                BattleCharacter targetChara = target.Chara;
                float hitDamage = 0;
                float wpValue = 0;
                tempDamageHitCount++;
                int hitMax = 1; // 0とかきて割り切れんとかいわれたらアレなので最初に1にしておく
                if (!isSpecial)
                {
                    hitMax = Chara.normalAttack.GetAttackData(playIndex).hitCount;
                }
                int rawDamage = targetChara.ReceiveDam / hitMax;
                if (hitMax == tempDamageHitCount)
                {
                    hitDamage = (float)targetChara.ReceiveDam - tempDamageValue;
                    wpValue = (float)targetChara.ReceiveWp - tempWPValue;
                }
                else
                {
                    hitDamage = targetChara.ReceiveDam / hitMax;
                    wpValue = targetChara.ReceiveWp / hitMax;
                }
                bool isAlive = false;

                // Damage and WP are applied only to targets still alive. The share still counts
                // toward tempDamageValue, so the split stays consistent.
                if (targetChara.HP > 0)
                {
                    isAlive = true;
                    targetChara.DoReceiveDamage((int)hitDamage);
                    targetChara.DoReceiveWp((int)wpValue);

                }

                if (wpValue > 0)
                {
                    seManager.PlaySeOneshot(BattleSeManager.SeType.NockbackTimeline);
                }
                // A target that was alive before this hit and is at 0 HP or less after it counts
                // as a kill for the attacker's SP and destroy voice.
                if (isAlive && targetChara.HP <= 0)
                {
                    Chara.AddSp(BattleCharacter.SPCalcType.Destroy);
                    Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.DESTROY);
                }
                tempDamageValue += (int)hitDamage;
                tempWPValue += (int)wpValue;
                // The hit effects play on every target, including ones already down.
                target.PlayHit(idx, this, (int)hitDamage,useAttributeChain);
            }
        }

        /// <summary>
        /// Reacts to a hit on this actor. The attacker's and this actor's attributes give Normal,
        /// Weak or another result, which picks the voice, sound, particle and, for Weak, a camera
        /// shake. The damage motion, the damageAction number display and the timeline update then
        /// follow for every result.
        /// </summary>
        public void PlayHit(int idx, CharaActor player, int damageValue,bool useAttributeChain)
        {
            WeakType isWeak = WeakType.Normal;
            
            // The first argument is the attacker's attribute and the second is the defender's, so
            // swapping them would change which side counts as weak.
            isWeak = GameUtils.IsAttributeWeak(player.Chara.AttributeID, Chara.AttributeID);
            
            if (isWeak == WeakType.Normal)
            {
                if (Chara.guarding)
                {
                    Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.HIT_DEFENCE);
                }
                else
                {
                    Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.HIT_DAMAGE_NORMAL);
                }
                seManager.PlaySeOneshot(BattleSeManager.SeType.OnNormalHit);
                generalParticles.SpawnHitParticle(GeneralParticles.AttributeSet.Normal, Chara.scriptTransform.HitTarget, 3, 5);
            }
            else if (isWeak == WeakType.Weak)
            {
                if (Chara.guarding)
                {
                    Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.HIT_DEFENCE);
                }
                else
                {
                    Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.HIT_DAMAGE_WEAK);
                }
                cameraManager.GetCamera(NewCameraManager.CameraType.MainCamera).AddShake(NewCamera.ShakePower.Middle);
                seManager.PlaySeOneshot(BattleSeManager.SeType.OnWeakHit);
                generalParticles.SpawnHitParticle(GeneralParticles.AttributeSet.Weak, Chara.scriptTransform.HitTarget, 3, 5);

            }
            else
            {
                if (Chara.guarding)
                {
                    Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.HIT_DEFENCE);
                }
                else
                {
                    Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.HIT_DAMAGE_REGIST);
                }
                seManager.PlaySeOneshot(BattleSeManager.SeType.OnRegistHit);
                generalParticles.SpawnHitParticle(GeneralParticles.AttributeSet.Strong, Chara.scriptTransform.HitTarget, 3, 5);
            }
            // The flag comes from the attacker through PlayOnHit, not from this actor's own
            // useAttributeChain field.
            if (useAttributeChain)
            {
                generalParticles.SpawnContiguousParticle(Chara.scriptTransform.HitTarget.position, 3, 5);
            }
            PlayDamageMotion(idx);
            damageAction(damageValue,this,isWeak);
            updateTimeline(this, true);
        }

        /// <summary>
        /// Plays one damage reaction and then locks further ones. Once IsDefenceAnimation is true,
        /// more hits return early until the flag is set back to false.
        /// </summary>
        public void PlayDamageMotion(int idx)
        {
            if (Chara.IsDefenceAnimation) 
            {
                return;
            }
            if (Chara.guarding)
            {
                seManager.PlaySeOneshot(BattleSeManager.SeType.OnGuardHit);
            }
            Chara.anim.SetInteger("DamageIdx", idx);
            Chara.anim.SetTrigger("DoDamage");
            Chara.IsDefenceAnimation = true;
        }

        /// <summary>
        /// Finishes a special attack after the 0.1 s sync wait from OnMotionEnd. It restores the
        /// layers and the idle motion of living actors, removes the clone, and returns the user to
        /// its slot. Only then does it pay out the stored damage, clear ReceiveDam and ReceiveWp,
        /// run the Result effects, and report the turn with true.
        /// </summary>
        public void OnMotionSpecialAttackEnd()
        {
            OnFadeIn(0);

            Chara.gameObject.SetLayer(LayerMask.NameToLayer("Default"),true, "SelectionCollider");

            // The DoDamage trigger is reset before the base motion plays, so a trigger left over
            // from skill hits does not fire a late reaction. Actors at 0 HP are left alone.
            if (Chara.HP > 0)
            {
                Chara.anim.ResetTrigger("DoDamage");
                Chara.anim.Play("Base Layer.Motion.Motion");
            }

            foreach (CharaActor item in actionTargetActor)
            {
                item.Chara.gameObject.SetLayer(LayerMask.NameToLayer("Default"), true, "SelectionCollider");
                if (item.Chara.HP > 0)
                {
                    item.Chara.anim.ResetTrigger("DoDamage");
                    item.Chara.anim.Play("Base Layer.Motion.Motion");
                }
            }

            if (skillSelfClone != null)
            {
                MonoBehaviour.Destroy(skillSelfClone);
                skillSelfClone = null;
            }

            objectSupporter.SetFixedPosition(FieldAttachment.position, false);
            Chara.CalculateWP(BattleCharacter.WPCalcType.Special);
            // PlayOnHit runs with idx 0 and isSpecial set, so each target takes its whole stored
            // damage here. ReceiveDam and ReceiveWp are zeroed afterwards so they are not paid
            // again.
            if (useDamage)
            {
                PlayOnHit(0, true);

                foreach (CharaActor item in actionTargetActor)
                {
                    item.Chara.ReceiveDam = 0;
                    item.Chara.ReceiveWp = 0;
                }
            }
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.Result, this, actionTargetActor);
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.ResultAll, this, null);
            updateTimeline(this, true);
            playendCallback(true);
            type = Type.Wait;
            playCommand = PlayCommand.None;
        }

        /// <summary>
        /// Runs after the strike motion, through a sync wait. SP is given to both sides, with guard
        /// or normal amounts depending on whether each target was guarding, and the stored damage
        /// is cleared. The return leg starts only from PlayMotion, and Update finishes the turn
        /// when the return timer ends.
        /// </summary>
        public void OnMotionNormalAttackEnd()
        {
            if (playCommand == PlayCommand.NormalAttack) 
            {
                foreach (CharaActor item in actionTargetActor)
                {
                    item.Chara.ReceiveDam = 0;
                    item.Chara.ReceiveWp = 0;
                    if (item.Chara.guarding)
                    {
                        Chara.AddSp(BattleCharacter.SPCalcType.AttackGuard);
                        item.Chara.AddSp(BattleCharacter.SPCalcType.DamageGuard);
                    }
                    else
                    {
                        Chara.AddSp(BattleCharacter.SPCalcType.AttackNormal);
                        item.Chara.AddSp(BattleCharacter.SPCalcType.DamageNormal);
                    }
                }
                
            }
            if (type == Type.PlayMotion) {
                type = Type.BackMove;
                // Return time is the distance from the slot to the target's HitTarget divided by
                // moveBackSpeed. This is measured to the target, not to where the character
                // actually stopped.
                float time = Vector3.Distance(FieldAttachment.position, actionMoveTransform.position)/ charaActorEnv.moveBackSpeed;
                actionTimer.Set(0.0f, 100f, time, true);

                // Players turn both the body and the camera base back toward the wave, while
                // enemies only turn the body toward the player side.
                if (!Chara.enemy)
                {
                    objectSupporter.SetLookAt(fieldFormat.GetLookatWaveEnemyYZero(), time);
                    cameraSupporter.SetLookAt(fieldFormat.GetLookatWaveEnemy(), time);
                }
                else
                {
                    objectSupporter.SetLookAt(fieldFormat.GetEnemyLookatPlayer(Chara.transform.position), time);
                }

                objectSupporter.SetPosition(FieldAttachment.position, time, false);
                Chara.anim.SetTrigger("JumpBack");
            }
        }

        /// <summary>
        /// Ends a charge turn. WP for a charge is calculated, the ResultAll effects run, the actor
        /// returns to Wait, and the turn is reported with false.
        /// </summary>
        public void OnMotionChargeEnd()
        {
            Debug.LogWarning("MotionEnd Charge" + chara.name);
            Chara.CalculateWP(BattleCharacter.WPCalcType.Charge);
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.ResultAll, this, null);
            type = Type.Wait;
            playCommand = PlayCommand.None;
            playendCallback(false);
        }

        /// <summary>
        /// Ends a guard turn in the same way as a charge, but with the Defence WP calculation.
        /// </summary>
        public void OnMotionDefenceEnd()
        {
            Debug.LogWarning("MotionEnd Defence" + chara.name);
            Chara.CalculateWP(BattleCharacter.WPCalcType.Defence);
            enhancedCalc(BattleEnhancedEffectiveBase.CalcPlace.ResultAll, this, null);
            type = Type.Wait;
            playCommand = PlayCommand.None;
            playendCallback(false);
        }

        /// <summary>
        /// The callback is cleared after it is scheduled, so a second defence motion end does not
        /// run OnMotionDefenceEnd twice.
        /// </summary>
        public void OnDefenceMotionEndCallback()
        {
            Chara.PlaySyncWait(OnMotionDefenceEnd, 0.1f);
            Chara.SetDefenceMotionEndCallback(null);
        }

        /// <summary>
        /// Shared end callback for motions. A special attack tears down its scene right away and
        /// defers the rest to OnMotionSpecialAttackEnd. Defence does nothing here. A charge defers
        /// to OnMotionChargeEnd. A normal attack, or None, defers to OnMotionNormalAttackEnd.
        /// </summary>
        public void OnMotionEnd()
        {
            Debug.LogWarning("MotionEnd" + chara.name);
            if (playCommand == PlayCommand.SpecialAttack)
            {
                if (Chara.battleArmorEnabled)
                {
                    GeneralParticles.ArmorTypeSet setId = GeneralParticles.ArmorTypeSet.Attack;
                    // Any exception while reading the armor kind leaves setId at Attack, so the
                    // armor particle is still respawned.
                    try
                    {
                        if (Chara.GetCharaAsset().CharaDataAsset.armorData != null) 
                        {
							setId = (GeneralParticles.ArmorTypeSet)Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorKindId;
						}
                    }
                    catch (Exception)
                    {
                    }
                    generalParticles.SpawnArmorParticle(setId, Chara.transform, Vector3.zero);
                }
				// Clearing this first means AllSkipSpecial cannot start the end path a second
				// time.
				isPlaySpecialAttack = false;
                uiManager.CloseSkillSkipButton();

                Debug.LogWarning("MotionEnd SpecialAttack" + chara.name);
                objectSupporter.SetFixedPosition(FieldAttachment.position, false);
                objectSupporter.SetFixedLookAt(fieldFormat.GetLookatWaveEnemy());
                if (Env.EnvironmentSetUp.instance != null)
                {
                    Env.EnvironmentSetUp.instance.SetAmbient(false);
                }

				uiManager.OpenCommandSpecialAttackOnly();
                Chara.PlaySyncWait(OnMotionSpecialAttackEnd, 0.1f);
                // playCommand is cleared before the deferred end runs, so the camera getters
                // switch back at once. OnMotionSpecialAttackEnd calls PlayOnHit with isSpecial and
                // does not rely on the command.
                playCommand = PlayCommand.None;
                Chara.battleVoice.StopSkillAudio();
            }else if (playCommand == PlayCommand.Defence){
                
            }
            else if(playCommand == PlayCommand.Charge)
            {
                Chara.PlaySyncWait(OnMotionChargeEnd, 0.1f);
            }
            else if (playCommand != PlayCommand.Defence)
            {
                // With a normal attack or None, the return path is scheduled.
                // OnMotionNormalAttackEnd gives SP only when the command is still NormalAttack.
                Chara.PlaySyncWait(OnMotionNormalAttackEnd, 0.1f);
                

            }
        }

        /// <summary>
        /// Entry effects for a party member. OnBossEntry plays the same Encount trigger with a
        /// different sound and no particle.
        /// </summary>
        public void OnEntry() 
        {
            Chara.anim.SetTrigger("Encount");
            seManager.PlaySeOneshot(BattleSeManager.SeType.OnPartyEntry);
            generalParticles.SpawnEntryeParticle(Chara.transform.position, 3, 5);
        }

        public void OnBossEntry()
        {
            seManager.PlaySeOneshot(BattleSeManager.SeType.OnBossEntry);
            Chara.anim.SetTrigger("Encount");
        }

        public void OnVictory()
        {
            Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.WIN);
            Chara.anim.SetTrigger("Victory");
        }

        /// <summary>
        /// Death handler for enemies, chosen in the constructor. It hides the model, adds a drop
        /// item to battleItemManger when dropFlag is set, stops enhanced abilities, and turns off
        /// armor along with its particle.
        /// </summary>
        public void OnDeadEnemy()
        {
            Chara.anim.SetBool("Dead",true);
            generalParticles.SpawnDeathParticle(Chara.transform.position, 3, 5);
            Chara.ToggleRendering(false);
            if (Chara.GetCharaAsset().EnemyDataAsset.dropFlag)
            { 
                battleItemManger.AddItem(new BattleItemData(Chara.GetSprite(CharaAsset.TypeSprite.ItemIcon),
                                                            Chara.GetCharaAsset().EnemyDataAsset.dropItemCount,
                                                            Chara.GetCharaAsset().EnemyDataAsset.dropItemTypeId,
                                                            Chara.GetCharaAsset().EnemyDataAsset.dropItemId), true);
                generalParticles.SpawnDropItemParticle(Chara.transform.position, 3, 5);
            }
            GetEnhancedCharaData().StopEnhancedAbility();
            if (Chara.battleArmorEnabled)
            {
                Chara.battleArmorEnabled = false;
                GetEnhancedCharaData().OnEnhancedArmor();
                generalParticles.RemoveArmorParticle(Chara.transform);
            }
        }

        /// <summary>
        /// Death handler for players. It matches the enemy handler, but keeps the model visible,
        /// plays a death sound, and has no item drop.
        /// </summary>
        public void OnDeadPlayer()
        {
            Chara.anim.SetBool("Dead", true);
            seManager.PlaySeOneshot(BattleSeManager.SeType.OnDeath);
            generalParticles.SpawnDeathParticle(Chara.transform.position, 3, 5);
            GetEnhancedCharaData().StopEnhancedAbility();
            if (Chara.battleArmorEnabled)
            {
                Chara.battleArmorEnabled = false;
                GetEnhancedCharaData().OnEnhancedArmor();
                generalParticles.RemoveArmorParticle(Chara.transform);
            }
        }



        /// <summary>
        /// Forwards an enhancement stage to this actor's armor and ability effects. The two side
        /// lists are swapped for enemies, so waveEnemy comes first for an enemy and party comes
        /// first for a player. Nothing happens before CreateEnhancedCharaData has run.
        /// </summary>
        public void DoEnhanced(BattleEnhancedEffectiveBase.CalcPlace place,CharaActor attacker, List<CharaActor> attackTarget, List<CharaActor> party, List<CharaActor> waveEnemy) 
        {
            if (enhancedCharaData == null) return;

            if (enhancedCharaData.GetEnhancedArmorData() != null) 
            {
                if (Chara.enemy)
                {
                    enhancedCharaData.GetEnhancedArmorData().DoEnhanced(place, this, attacker, attackTarget, waveEnemy, party);
                }
                else 
                {
                    enhancedCharaData.GetEnhancedArmorData().DoEnhanced(place, this, attacker, attackTarget, party, waveEnemy);
                }
            }

            if (enhancedCharaData.GetEnhancedAbilityData() != null) 
            {
                if (Chara.enemy)
                {
                    enhancedCharaData.GetEnhancedAbilityData().DoEnhanced(place, this, attacker, attackTarget, waveEnemy, party);
                }
                else 
                {
                    enhancedCharaData.GetEnhancedAbilityData().DoEnhanced(place, this, attacker, attackTarget, party, waveEnemy);
                }
            }
        }

        /// <summary>
        /// Shows an enhancement icon. Enemies show it on their own model's icon list, and players
        /// show it through the battle UI. Any enhancedType not listed keeps the EnhancedAbility
        /// icon type.
        /// </summary>
        public void AddVisualEnhanced(BattleEnhancedCharaData.EnhancedStack addEnhancedData)
        {
            newBattleUIManager.IconRecieveType type = newBattleUIManager.IconRecieveType.EnhancedAbility;
            switch (addEnhancedData.enhancedType)
            {
                case BattleEnhancedEffectiveBase.EnhancedType.Ability: type = newBattleUIManager.IconRecieveType.EnhancedAbility; break;
                case BattleEnhancedEffectiveBase.EnhancedType.Armor: type = newBattleUIManager.IconRecieveType.EnhancedArmor; break;
                case BattleEnhancedEffectiveBase.EnhancedType.Jam: type = newBattleUIManager.IconRecieveType.Jam; break;
                case BattleEnhancedEffectiveBase.EnhancedType.Skill: type = newBattleUIManager.IconRecieveType.Skill; break;
            }
            if (Chara.enemy)
            {
                Chara.enemyVisualEnhanced.AddSprite(addEnhancedData.resourceData.iconSprite.value, addEnhancedData.resourceData.stringSprite.value, type);
            }
            else 
            {
                uiManager.AddEnhancedSprite(this, addEnhancedData.resourceData.animationId, addEnhancedData.resourceData.iconSprite.value, addEnhancedData.resourceData.stringSprite.value, type);
            }
            seManager.PlaySeOneshot(BattleSeManager.SeType.PlayEnhanced);
        }

        /// <summary>
        /// Removes the icon that AddVisualEnhanced added, found by the same icon sprite.
        /// </summary>
        public void SubVisualEnhanced(BattleEnhancedCharaData.EnhancedStack addEnhancedData)
        {
            if (Chara.enemy)
            {
                Chara.enemyVisualEnhanced.RemoveSprite(addEnhancedData.resourceData.iconSprite.value);
            }
            else 
            {
                uiManager.RemoveEnhancedSprite(this,addEnhancedData.resourceData.iconSprite.value);
            }
        }

        public List<BattleJamData> GetBattleJamList() { return battleJamList; }

        public List<BattleSkillData> GetBattleSkillList() { return battleSkillList; }

        /// <summary>
        /// Ages every jam by one turn, then removes the ones that have ended. The cleanup runs
        /// inside the RemoveAll predicate: the manager is told, the icons and resources are
        /// removed, and the jam component is destroyed.
        /// </summary>
        public void CheckJam(int turnCount)
        {
            foreach (BattleJamData data in battleJamList)
            {
                data.AddTurn();
            }

            battleJamList.RemoveAll(data =>
            {
                if (!data.IsEnd()) return false;
                battleJamManager.SubJum(this, data);
                SubBattleJam(data);
                GameObject.Destroy(data);
                return true;
            });
        }

        /// <summary>
        /// Removes and destroys every jam, ended or not, with the same cleanup as CheckJam.
        /// </summary>
        public void EndJam()
        {
            battleJamList.RemoveAll(data =>
            {
                battleJamManager.SubJum(this, data);
                SubBattleJam(data);
                GameObject.Destroy(data);
                return true;
            });
        }

        /// <summary>
        /// Applies every jam in the list for the given scene, in the order they were added.
        /// </summary>
        public void ApplyBattleJam(BattleJamManager.JamApplyScene applyScene)
        {
            foreach(BattleJamData data in battleJamList)
            {
                battleJamManager.Apply(applyScene,this, data);
            }
        }

        /// <summary>
        /// Returns true if any jam in the list has this effect id.
        /// </summary>
        public bool HasBattleJam(BattleJamManager.EffectJamID id)
        {
            return null != battleJamList.Find(data => data.effectId == id);
        }

        /// <summary>
        /// Adds a jam to this actor and parents it to the character, shows its icons, and records
        /// its resources. It then applies Trigger for the whole list, so jams already present are
        /// triggered again too.
        /// </summary>
        public void SetBattleJam(BattleJamData battleJamData)
        {
            battleJamData.Init();
            battleJamData.transform.parent = Chara.transform;
            battleJamList.Add(battleJamData);
            if (Chara.enemy)
            {
                foreach (BattleJamData.SpriteData data in battleJamData.spriteList)
                {
                    Chara.enemyVisualEnhanced.AddSprite(data.resourceData.iconSprite.value, data.resourceData.stringSprite.value, newBattleUIManager.IconRecieveType.Jam);
                    Chara.GetCharaAsset().AddResource(newBattleUIManager.IconRecieveType.Jam, data.resourceData);
                }
            }
            else
            {
                foreach (BattleJamData.SpriteData data in battleJamData.spriteList)
                {
                    uiManager.AddEnhancedSprite(this, data.resourceData.animationId, data.resourceData.iconSprite.value, data.resourceData.stringSprite.value, newBattleUIManager.IconRecieveType.Jam);
                    Chara.GetCharaAsset().AddResource(newBattleUIManager.IconRecieveType.Jam, data.resourceData);
                }
            }
            seManager.PlaySeOneshot(BattleSeManager.SeType.PlayJam);
            ApplyBattleJam(BattleJamManager.JamApplyScene.Trigger);
        }

        /// <summary>
        /// Shows or hides one icon type, on the model for enemies and through the UI for players.
        /// </summary>
        public void SetActiveEnhancedIcon(bool active, newBattleUIManager.IconRecieveType type)
        {
            if (Chara.enemy)
            {
                Chara.enemyVisualEnhanced.SetActiveIconType(active, type);
            }
            else
            {
                uiManager.SetActiveIconType(this, active, type);

            }
        }

        /// <summary>
        /// Undoes the icons and resources that SetBattleJam added for one jam.
        /// </summary>
        public void SubBattleJam(BattleJamData battleJamData)
        {
            if (Chara.enemy)
            {
                foreach (BattleJamData.SpriteData data in battleJamData.spriteList)
                {
                    Chara.enemyVisualEnhanced.RemoveSprite(data.resourceData.iconSprite.value);
                    Chara.GetCharaAsset().SubResource(data.resourceData);
                }
            }
            else
            {
                foreach (BattleJamData.SpriteData data in battleJamData.spriteList)
                {
                    uiManager.RemoveEnhancedSprite(this, data.resourceData.iconSprite.value);
                    Chara.GetCharaAsset().SubResource(data.resourceData);
                }
            }
        }

        /// <summary>
        /// Ages and removes skill effects the same way CheckJam does for jams, with
        /// battleSkillManager doing the cleanup.
        /// </summary>
        public void CheckEnhancedSkill(int turnCount) 
        {
            foreach (BattleSkillData data in battleSkillList)
            {
                data.AddTurn();
            }

            battleSkillList.RemoveAll(data => 
            {
                if (!data.IsEnd()) return false;
                battleSkillManager.SubSkill(this, data);
                SubBattleSkill(data);
                GameObject.Destroy(data);
                return true;
            });
        }

        /// <summary>
        /// Returns true if any skill effect in the list has this effect id.
        /// </summary>
        public bool HasBattleEnhancedSkill(BattleSkillManager.EffectSkillID id)
        {
            return null != battleSkillList.Find(data => data.effectId == id);
        }

        /// <summary>
        /// The effect is owned and aged by this actor, but its icons and resources go on each given
        /// target.
        /// </summary>
        public void SetBattleSkill(BattleSkillData battleSkillData, List<CharaActor> targets) 
        {
            battleSkillData.Init();
            battleSkillData.transform.parent = Chara.transform;
            battleSkillList.Add(battleSkillData);
            foreach (CharaActor item in targets)
            {
                if (item.Chara.enemy)
                {
                    foreach (BattleSkillData.SpriteData data in battleSkillData.spriteList)
                    {
                        item.Chara.enemyVisualEnhanced.AddSprite(data.resourceData.iconSprite.value, data.resourceData.stringSprite.value, newBattleUIManager.IconRecieveType.Skill);
                        item.Chara.GetCharaAsset().AddResource(newBattleUIManager.IconRecieveType.Skill, data.resourceData);
                    }
                }
                else
                {
                    foreach (BattleSkillData.SpriteData data in battleSkillData.spriteList)
                    {
                        uiManager.AddEnhancedSprite(item, data.resourceData.animationId, data.resourceData.iconSprite.value, data.resourceData.stringSprite.value, newBattleUIManager.IconRecieveType.Skill);
                        item.Chara.GetCharaAsset().AddResource(newBattleUIManager.IconRecieveType.Skill, data.resourceData);
                    }
                }
            }
            seManager.PlaySeOneshot(BattleSeManager.SeType.PlayEnhanced);
        }

        /// <summary>
        /// Removal walks the effect's own targes list, not the targets passed to SetBattleSkill, so
        /// only actors recorded there lose the icons.
        /// </summary>
        public void SubBattleSkill(BattleSkillData battleSkillData) 
        {
            foreach (CharaActor item in battleSkillData.targes)
            {
                if (item.Chara.enemy)
                {
                    foreach (BattleSkillData.SpriteData data in battleSkillData.spriteList)
                    {
                        item.Chara.enemyVisualEnhanced.RemoveSprite(data.resourceData.iconSprite.value);
                        item.Chara.GetCharaAsset().SubResource(data.resourceData);
                    }
                }
                else
                {
                    foreach (BattleSkillData.SpriteData data in battleSkillData.spriteList)
                    {
                        uiManager.RemoveEnhancedSprite(item, data.resourceData.iconSprite.value);
                        item.Chara.GetCharaAsset().SubResource(data.resourceData);
                    }
                }
            }
        }

        /// <summary>
        /// Skips a playing special attack by resetting the main animation and running the same
        /// OnMotionEnd path that a natural end would take. It does nothing when no skill is
        /// playing.
        /// </summary>
        public void AllSkipSpecial() 
        {
            if (isPlaySpecialAttack)
            {
                Chara.animEventReceiver.ResetMainAnim();
                OnMotionEnd();
            }
        }
    }
}
