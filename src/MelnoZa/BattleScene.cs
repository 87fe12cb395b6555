/*
 * Runs one turn-based battle scene: it wraps the party and each wave's enemies in CharaActor
 * objects, orders them on a timeline by their WP, and hands each turn either to the command UI or
 * to the AI. A turn runs as a loop: CheckActionActor picks the actor and moves the camera, Update
 * calls AttackCheck once the camera sync ends, the actor's action calls back OnActorActionEnd, and
 * a short coroutine then advances the timeline to the next actor. actionType gates all per-frame
 * work, status tracks the step inside a turn, and commandOff blocks the command handlers while an
 * action runs. Init, SetTimeline, SetPlayerParty and then SetWaveEnemy must run before
 * ActionStart(ActionType.Battle), because enhanced data is built from both lists and the timeline
 * is used from the first turn.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using GP.Const;
using ELMERIA.Util;
using Battle.TBC;
using DamageEffect;
using Tutorial.Battle;

namespace MelnoZa
{
	public class BattleScene : MonoBehaviour
	{
		/// <summary>
		/// Upper bound for the timeline: OnActorUpdateTimeline clamps WP into 0..this value and
		/// divides by it, so WP 150 with 300 gives 0.5 and WP 450 gives 1.0.
		/// </summary>
		[Range(200, 5000)]
		public int timelineWaitMaxValue = 300;

		public Transform playerBaseTransform;
		public Transform enemyBaseTransform;

		public FieldFormat fieldFormat;
		public newBattleUIManager uiManager;
		public NewCameraManager cameraManager;
		public EnemyStatusManager enemyStatusManager;
		public DamageNumberManager damageNumberManager;

		public CutsceneManager cutsceneManager;

		public BattleSeManager seManager;

		public BattleEnhancedSubArmor enhancedSubArmor;

		public BattleItemManager battleItemManger;

		public StringDirectionManager stringDirection;

		public BattleJamManager battleJamManager;

		public BattleSkillManager battleSkillManager;

		public CharaActorEnv charaActorEnv;
		
		[Header("- Unity events")]
		public UnityEvent WaveEnd;
		public UnityEvent DeadPlayer;
		/// <summary>
		/// OnResult and OnGameOver are raised only from OnWinCutsceneEnd and OnLoseCutsceneEnd.
		/// </summary>
		public UnityEvent OnResult;
		public UnityEvent OnGameOver;

		
		/// <summary>
		/// Handed to cutsceneManager.PlayWaveEnd when ActionStart receives ActionType.WaveEnd.
		/// </summary>
		public NextWaveAction nextWaveAction;


		/// <summary>
		/// Set through ActionStart. Update and LateUpdate drive turns only while this is Battle,
		/// and BattleLose also makes Update turn the camera.
		/// </summary>
		public enum ActionType {
			None,
			StartBattle,
			NextWaveWait,
			Battle,
			NextWave,
			BossWave,
			Continue,
			BattleWin,
			BattleLose,
			WaveEnd,
		}

		/// <summary>
		/// Step inside a Battle turn. Wait means the command UI is open; CameraAction lasts while
		/// the camera moves; StringSyncWait covers the first-turn Fight string; ActionCheckWait
		/// covers the coroutine pause; ActionSyncWait follows a wipe or the turn limit so that
		/// Update runs CheckEnd.
		/// </summary>
		public enum Status {
			Wait,
			NormalAttack,
			SpecialAttack,
			CameraAction,
			ActionSyncWait,
			StringSyncWait,
			ActionCheckWait,
		}
		/// <summary>
		/// Must be assigned by SetTimeline before a battle starts; it supplies the next actor and
		/// shows every marker and the current target.
		/// </summary>
		private TBCTimeline timeline;

		/// <summary>
		/// Checked by OnNormalAttack, OnDifence, OnSkill and OnArmour. AttackCheck clears it on a
		/// party turn, and OnCommandOff and OnSkillCancel clear it as well.
		/// </summary>
		private bool commandOff = true;		//バトルコマンド使用不可フラグ(バトル中の時だけ) true→使用不可
	
		public GeneralParticles generalParticles;		// いろんなEffekseerのためのクラス

		public ContiguousManager contiguousManager;		// 戦闘エフェクトのクラス

		private System.Action actionEndCallback;

		/// <summary>
		/// Rebuilt by SetPlayerParty and SetWaveEnemy; the list index is passed to each CharaActor
		/// as its idx.
		/// </summary>
		private List<CharaActor> playerList = new List<CharaActor>();		//パーティメンバ
		private List<CharaActor> waveEnemyList = new List<CharaActor>();		//敵(ウェーブ毎)

		/// <summary>
		/// Assigned in SetActiveChara. CheckEnd plays the lose voice on lastChara, which is the
		/// acting party member or, on an enemy turn, the player that enemy targets.
		/// </summary>
		private CharaActor lastChara = null;	// ターゲットに使う変数
		private CharaActor lastEnemy = null;	// ターゲットに使う変数

		/// <summary>
		/// Counts turns toward the quest limit. CheckActionActor raises it once per turn and
		/// ContinueInit resets it to 0; the remaining turns are questData.limitTurnCount minus this
		/// value.
		/// </summary>
		private int limitTurnCount = 0;		// 残りターン数の変数
		/// <summary>
		/// CheckActionActor raises this before the turn starts, so the first action sees 1, and
		/// that value is what makes Update play the Fight string.
		/// </summary>
		private int turnCount = 0;			//最初の行動は 1
		private int waveCount = 0;			// 0 -> 1 -> 2 -> 3
		private bool isAuto = false;		// オートモードかどうか
		/// <summary>
		/// Reset by Init; the first BossWave start also calls FirstOpenCommand(false) and then
		/// clears this.
		/// </summary>
		private bool isFirst = true;
		/// <summary>
		/// Set by ActionStart for StartBattle, BossWave and Battle. The next CheckActionActorWait
		/// or OnStringDirectionEnd consumes it to send the tutorial a Wave action instead of a
		/// Command action.
		/// </summary>
		private bool waveChangeFirst = false;	// Waveの開始かどうか

		/// <summary>
		/// Last command chosen (Attack, Defence or Special); CheckActionActorWait reports it to the
		/// tutorial after a party turn.
		/// </summary>
		private Tutorial.Battle.TutorialScript.ActionId tutorialScriptActionIdTemp;


		private ActionType actionType = ActionType.None;		//何しているか(ゆっくり再生用に使う)
		private Status status = Status.Wait;		//バトル中の状態

		private CharaActor actionChara = null;		//行動しているキャラ

		/// <summary>
		/// Changed only through SetTarget. SetWaveEnemy starts it at the middle enemy, and
		/// OnActorActionEnd moves it to the first living enemy when it dies.
		/// </summary>
		private CharaActor targetEnemy = null;		//Playerが持つ現在の攻撃対象

		/// <summary>
		/// While set and a tutorial is running, enemies pick their target with
		/// TutorialThinkActionCheck instead of their own AI.
		/// </summary>
		private CharaActor tutorialTargetPlayer = null;	// ユニコードバトルのターゲット対象

		private BattleExchangeData exchangeData;	//渡される共通データ
		/// <summary>
		/// Targets returned by the skill selection UI; when null, OnPlaySkill falls back to
		/// targetEnemy alone.
		/// </summary>
		private	List<CharaActor> specialAttackCharaData;
		private bool isLastWave;

		/// <summary>
		/// While this timer runs, Update returns at once and no turn logic advances.
		/// OnActorActionEnd starts it when the wave is wiped out.
		/// </summary>
		private ELMERIA.Util.DeltaTimer nextWaveWaitTimer = new DeltaTimer();

		void OnEnable()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(BattleExchangeData exchangeData)
		{
			// actionType None keeps Update and LateUpdate idle until ActionStart is called.
			isFirst = true;

			this.exchangeData = exchangeData;
			
			this.actionType = ActionType.None;
			this.status = Status.Wait;
		}

		/// <summary>
		/// クリア
		/// </summary>
		public void Clear()
		{
			enemyStatusManager.Clear();
		}

		public void SetTurnCount(int turn)
		{
			this.turnCount = turn;
		}

		public void SetLimitTurnCount(int turn)
		{
			this.limitTurnCount = turn;
		}

		public BattleExchangeData GetExchangeData()
		{
			return this.exchangeData;
		}

		/// <summary>
		/// isLastWave is passed to the NextWave cutscene in ActionStart.
		/// </summary>
		public void SetWave(int waveCount, bool isLastWave)
		{
			this.waveCount = waveCount;
			this.isLastWave = isLastWave;
		}

		/// <summary>
		/// Checks, in order, party wipe, turn limit and wave wipe. The first that matches resets
		/// the contiguous attack, sets Wait and None so the per-frame loop stops, fires its event
		/// and returns true. Because the party is checked first, a wipe on both sides at once
		/// counts as a loss.
		/// </summary>
		private bool CheckEnd()
		{			
			if (IsDeadPlayer())
			{
				lastChara.Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.LOSE);	// 戦闘に負けたボイスの再生

				contiguousManager.Reset();			//連続攻撃のリセット

				status = Status.Wait;
				actionType = ActionType.None;
				DeadPlayer.Invoke();
				return true;
			}

			//制限ターン回数を越したか？
			if (exchangeData.questData.limitTurnCount > 0)
			{
				// Runs only when the quest has a limit above 0. With limit 20 and limitTurnCount
				// 20, restTurn is 0 and the battle is lost.
				int restTurn = exchangeData.questData.limitTurnCount - limitTurnCount;
				if (restTurn <= 0)
				{
					lastChara.Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.LOSE);		// 戦闘に負けたボイスの再生

					contiguousManager.Reset();		// 連続攻撃のリセット

					status = Status.Wait;
					actionType = ActionType.None;
					DeadPlayer.Invoke();		// OnPlayerDeadが接続されているオブジェクトを呼ぶ
					return true;
				}
			}

			//wave毎の戦闘終了チェック
			if (IsDeadWaveEnemy())
			{
				// 補助アーマーのステータスをUIに反映させる
				if ( (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData != null) && (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorMasterId > 0) )
				{
					// 要求SPに達しているか？

					if ( (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + this.actionChara.Chara.triggerArmorCost) <= this.actionChara.Chara.SP)
					{
						// Reached when SP covers enhancedArmorSPGauge plus triggerArmorCost: a
						// gauge of 30 and a cost of 10 need at least 40 SP.
						this.uiManager.SetAddArmorInteractable(true);	// ボタンを押せる状態に
					}
					else
					{
						this.uiManager.SetAddArmorInteractable(false);	// ボタンを押せない状態に

						// ArmorCheck() flips the armor flag, so this turns an active armor off
						// when SP no longer covers its cost.
						if (this.actionChara.Chara.battleArmorEnabled)
							this.ArmorCheck();			// フラグを元に戻す
					}
				}
				else
				{
					this.uiManager.SetAddArmorInteractable(false);	// ボタンを押しても何も意味がないので、おせない状態に	
				}


				generalParticles.WaveChangeOff();			//ウェーブが変更された事を知らせる(テルルのEffekseer)

				contiguousManager.Reset();		// 連続攻撃のリセット

				// With Wait and None, neither Update nor LateUpdate touches this wave until
				// ActionStart is called again.
				status = Status.Wait;
				actionType = ActionType.None;
				WaveEnd.Invoke();		// OnWaveDeadが接続されているオブジェクトを呼ぶ
				return true;
			}

			return false;
		}

		void Update()
		{
			// Blocks all turn handling and actor updates until the wave-end timer set in
			// OnActorActionEnd runs out.
			if( !this.nextWaveWaitTimer.IsEnd() )
			{
				this.nextWaveWaitTimer.Update( Time.deltaTime );
				return;
			}

			//バトル敗北か
			if (actionType == ActionType.BattleLose)
			{
				// Turns the lose camera by 0.1 degree around Y each frame; this runs before the
				// Battle check, so it continues after the battle loop stops.
				cameraManager.GetCurrentCamera().camera.transform.eulerAngles += new Vector3(0f, 0.1f, 0f);
			}

			//バトル中じゃない = 何もしない
			if (actionType != ActionType.Battle) return;

			//動作終了か
			if (SyncStack.SyncCheck())
			{
				// After a wipe or an exceeded turn limit, the end event fires only once every
				// synced animation and camera move has finished.
				if (status == Status.ActionSyncWait)
				{
					//終了チェック
					if (CheckEnd())
					{
						//終了
						return;
					}
				}

				// Camera move toward the new actor has finished. On turn 1 the Fight string plays
				// first and OnStringDirectionEnd starts the action; on later turns the end check
				// runs, then AttackCheck.
				if (status == Status.CameraAction)
				{
					//第一ターンか
					if (turnCount == 1)
					{
						stringDirection.Play(StringDirectionManager.StringType.Fight, OnStringDirectionEnd);
						this.status = Status.StringSyncWait;
					}
					else
					{
						//終了チェック
						if (CheckEnd())
						{
							//終了
							return;
						}

						//行動キャラ検索
						AttackCheck();
					}
				}
			}

			// Actors are updated every frame during Battle, even while SyncStack is still busy.
			foreach (CharaActor player in playerList)
			{
				player.Update();
			}

			foreach (CharaActor enemy in waveEnemyList)
			{
				enemy.Update();
			}
		}

		void LateUpdate()
		{
			//バトル中じゃない
			if (actionType != ActionType.Battle)
			{
				return;
			}

			// No camera pinning while the camera is moving to the next actor or during the pause
			// between turns.
			if (status == Status.CameraAction || status == Status.ActionCheckWait)
			{
				return;
			}

			//行動キャラいない
			if (actionChara == null)
			{
				return;
			}

            //カメラ移動終了
            if (status == Status.Wait && isAuto && commandOff == false)
			{
				// Auto mode: once the command UI is ready, AttackCheck takes the AI path because
				// isAuto is set. ThinkAttack then leaves status as NormalAttack, so this runs only
				// once per turn.
				AttackCheck();
			}
			


			// Pins the camera each frame: a party actor uses its own fixed view, an enemy special
			// uses the enemy's view, and an enemy normal attack uses the view of the player it
			// targets.
			if (!actionChara.Chara.enemy)
			{
				//show cam to be followed player
				NewCamera curCam = cameraManager.GetCurrentCamera();

				curCam.SetCameraTransform(actionChara.GetFixedCameraPosition(),
				                          actionChara.GetFixedCameraRotation());

			}
			else
			{
				if (actionChara.GetThinkCommand() == CharaActor.PlayCommand.SpecialAttack)
				{
					//show cam to be followed enemy
					NewCamera curCam = cameraManager.GetCurrentCamera();
					curCam.SetCameraTransform(actionChara.GetFixedCameraPosition(),
					                          actionChara.GetFixedCameraRotation());

				} else if (actionChara.GetThinkCommand() == CharaActor.PlayCommand.NormalAttack)
				{
					NewCamera curCam = cameraManager.GetCurrentCamera();

					CharaActor thinkTarget = actionChara.GetThinkAttackTarget();
					curCam.SetCameraTransform(thinkTarget.GetFixedCameraPosition(),
					                          thinkTarget.GetFixedCameraRotation());


				}
			}
		}

		/// <summary>
		/// スペシャルアタック対象者を取得
		/// </summary>
		public void SetSpecialAttackCharaData(List<CharaActor> specialAttackCharaData)
		{
			this.specialAttackCharaData = specialAttackCharaData;
		}

		/// <summary>
		/// タイムラインの設定
		/// </summary>
		public void SetTimeline(TBCTimeline timeline)
		{
			this.timeline = timeline;
		}

		/// <summary>
		/// 味方リストを返す
		/// </summary>
		public List<CharaActor> GetPlayerList()
		{
			return playerList;
		}

		/// <summary>
		/// 敵リストを返す
		/// </summary>
		public List<CharaActor> GetEnemyList()
		{
			return waveEnemyList;
		}

		/// <summary>
		/// AIの行動を呼び出す
		/// </summary>
		public void ThinkAttack()
		{
			// Used for enemy turns and for party turns in auto mode. A party actor hides its
			// teammates, clears any skill preview, registers a contiguous attack and hits
			// targetEnemy; an enemy resets the contiguous chain and runs its own AI with the wave
			// as its side.
			if (!actionChara.Chara.enemy)
			{
				//味方の攻撃
				foreach (CharaActor player in playerList) {
					if (actionChara == player) {
						continue;
					}

					// Teammates are shown again in OnActorActionEnd, when status is still
					// NormalAttack for a party actor.
					player.Chara.ToggleRendering (false);
				}
				
				OnSkillCancel();
				uiManager.CloseCommand(false);

				//連続攻撃用情報設定
				contiguousManager.SetAttack(actionChara, true);

				PlayNormalAttack();
				
			}
			else
			{
				//連続攻撃情報リセット
				contiguousManager.Reset();

				//敵の攻撃
				if (actionChara.Chara.enemy)
				{
					if (actionChara.GetThinkCommand() == CharaActor.PlayCommand.SpecialAttack)
					{
						enemyStatusManager.VisibleEnemyStatus(actionChara, false);
					}
					actionChara.PlayThinkAction(GetWaveEnemy(), GetParty());

				}
				else
				{
					actionChara.PlayThinkAction(GetParty(), GetWaveEnemy());
				}
			}
			// Setting this after either branch stops IsWait and the auto trigger in LateUpdate
			// until the next AttackCheck.
			status = Status.NormalAttack;   //とりあえず、普通に攻撃
		}

		public void OnNormalAttack()
		{
			// commandOff is set just below, so a second press before the attack resolves is
			// ignored.
			if (!IsWait() || commandOff == true) {
				return;
			}

			//連続攻撃情報設定
			commandOff = true;

			if (!actionChara.Chara.enemy)
			{
				foreach (CharaActor player in playerList) {
					if (actionChara == player) {
						continue;
					}
					
					player.Chara.ToggleRendering (false);
				}

				contiguousManager.SetAttack(actionChara, true);

			}
			else
			{
				contiguousManager.Reset();
			}

			uiManager.CloseCommand(false);
			PlayNormalAttack();
		}

		/// <summary>
		/// Attacks the single current target and marks the action for the tutorial report sent
		/// after the turn.
		/// </summary>
		private void PlayNormalAttack()
		{
			var t = new List<CharaActor>();
			t.Add(targetEnemy);
			seManager.PlaySeOneshot(BattleSeManager.SeType.CommandButton);
			actionChara.PlayNormalAttack(t);
			status = Status.NormalAttack;

			this.tutorialScriptActionIdTemp = Tutorial.Battle.TutorialScript.ActionId.Attack;
		}

		/// <summary>
		/// Sets commandOff to false, which lets the command handlers run again.
		/// </summary>
		public void OnCommandOff()
		{
			//コマンド使用可能
			commandOff = false;
		}
		
		public void OnCommandOn()
		{
			commandOff = true;
		}

		/// <summary>
		/// Defends; when armor is active the armor cost is paid here: SP 50, gauge 30 and cost 10
		/// leave SP 10. Without armor, 0 is subtracted. Only party actors add to the mission's
		/// armor count.
		/// </summary>
		public void OnDifence()
		{
			if (!IsWait() || commandOff == true) {
				return;
			}
			
			//連続攻撃情報リセット
			contiguousManager.Reset();
			
			commandOff = true;

			int addArmorSP = 0;
			if (this.actionChara.Chara.battleArmorEnabled)
			{
				addArmorSP = this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + this.actionChara.Chara.triggerArmorCost;

				if (!this.actionChara.Chara.enemy)
					MissionTaskManager.Instance.enhancedArmorCount++;
			}
			
			this.actionChara.Chara.SP -= addArmorSP;


			seManager.PlaySeOneshot(BattleSeManager.SeType.CommandButton);
			actionChara.PlayDefence();
			uiManager.CloseCommand(false);

			this.tutorialScriptActionIdTemp = Tutorial.Battle.TutorialScript.ActionId.Defence;
		}

		/// <summary>
		/// Unlike the other commands this does not check IsWait, only that the actor is a party
		/// member, commands are enabled and enhanced data exists.
		/// </summary>
		public void OnArmour()
		{
			if (actionChara.Chara.enemy || commandOff == true) {
				return;	
			}

			if (this.actionChara.GetEnhancedCharaData() == null) {
				return;
			}

			ArmorCheck();

			// もし現在チュートリアルの状態なら、専用処理を行う。
			if (TutorialStartup.Instance != null)
			{
				TutorialStartup.Instance.ScriptAction(TutorialStartup.EndActionType.Command, TutorialScript.ActionId.Armor);
			}
		}

		/// <summary>
		/// Flips the armor flag first, then applies the effects for the new state. CheckEnd and
		/// AttackCheck also call this to switch armor off when SP runs short.
		/// </summary>
		private void ArmorCheck()
		{
			seManager.PlaySeOneshot(BattleSeManager.SeType.CommandButton);
			actionChara.Chara.ToggleEnhancedArmor();
			ArmorCheck(actionChara, actionChara.Chara.battleArmorEnabled);
		}
		/// <summary>
		/// Applies armor on or off for an actor. When on, it plays voice and particle and shows the
		/// SP it will consume as a fraction of MaxSP: 40 of 100 gives 0.4. When off, the particle
		/// is removed and the preview is 0. Both branches call OnEnhancedArmor.
		/// </summary>
		public void ArmorCheck(CharaActor actor, bool isOn)
		{
			int addArmorSP = 0;

			if (isOn == true)
			{
				actor.Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.ARMOR);

				actor.GetEnhancedCharaData().OnEnhancedArmor();
				GeneralParticles.ArmorTypeSet type = GeneralParticles.ArmorTypeSet.Attack;

				try {
					int targetAndArmorTypeId = 1;

					if (actor.Chara.GetCharaAsset().CharaDataAsset.armorData != null) {
						targetAndArmorTypeId = actor.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorKindId;
					}

					// Kind ids below 1 are raised to 1 and become Attack; ids above 4 match no
					// case, so the Attack default stays.
					targetAndArmorTypeId = Mathf.Max(1, targetAndArmorTypeId);

					switch(targetAndArmorTypeId) {
					case 1:
						type = GeneralParticles.ArmorTypeSet.Attack;
						break;
						
					case 2:
						type = GeneralParticles.ArmorTypeSet.Defence;
						break;
						
					case 3:
						type = GeneralParticles.ArmorTypeSet.Speed;
						break;
						
					case 4:
						type = GeneralParticles.ArmorTypeSet.Special;
						break;
					}
				} catch(System.Exception) { }

				generalParticles.SpawnArmorParticle(type, actor.Chara.transform, Vector3.zero);

				uiManager.SetAddArmorButtonIcon(actor.Chara.GetSprite(CharaAsset.TypeSprite.EnhancedArmorIconON));


				addArmorSP = actor.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + actionChara.Chara.triggerArmorCost;
				uiManager.SetRecieveSp(actor.Chara.timelineId, (float)addArmorSP / (float)actor.Chara.MaxSP);
			}
			else
			{
				//初期の状態に戻す
				actor.GetEnhancedCharaData().OnEnhancedArmor();
				generalParticles.RemoveArmorParticle(actor.Chara.transform);

				uiManager.SetAddArmorButtonIcon(actor.Chara.GetSprite(CharaAsset.TypeSprite.EnhancedArmorIconOFF));


				addArmorSP = 0;
				uiManager.SetRecieveSp(actor.Chara.timelineId, 0f);
			}


			if (actor.Chara.SkillId > 0)
			{
				// The special stays usable only if SP remains after armor: skill 60, SP 90 and
				// armor 40 give 60 <= 50, which is false, so the button is disabled.
				uiManager.SetSpecialButtonInteractable(actor.Chara.SkillSPGauge <= actor.Chara.SP - addArmorSP && !actionChara.Chara.SkillBlock);
            }
		}

		/// <summary>
		/// 必殺技
		/// </summary>
		public void OnSkill()
		{
			// Opens the target selection for the skill's range and previews the SP it will use.
			// Skill 60 plus armor 40 with MaxSP 200 shows 0.5.
			if (!IsWait() || commandOff == true) {
				return;
			}
			
			commandOff = true;
			seManager.PlaySeOneshot(BattleSeManager.SeType.CommandButton);
			uiManager.PlaySpecialAttackButton();

			int rangeType = actionChara.Chara.SkillRangeId;
			
			//必殺技１か２だったら
			if (rangeType <= (int)Skill.RangeType.AllParty) {
				uiManager.PlaySelectSkillParty(true, false, actionChara, playerList);
			}
			
			//必殺技（特殊）だったら
			if (rangeType == (int)Skill.RangeType.RandomParty) {
				uiManager.PlaySelectSkillParty(false, true, actionChara, playerList);
			}
			
			//必殺技（均等）だったら
			if (rangeType == (int)Skill.RangeType.DividedParty) {
				uiManager.PlaySelectSkillParty(false, false, actionChara, playerList);
			}
			
			//必殺技（単体）だったら
			if (rangeType == (int)Skill.RangeType.RandomEnemy) {
				uiManager.PlaySelectSkillEnemy(false, actionChara, waveEnemyList);
			}
			
			//必殺技（全体）だったら
			if (rangeType == (int)Skill.RangeType.AllEnemy) {
				uiManager.PlaySelectSkillEnemy(true, actionChara, waveEnemyList);
			}

			//予測値をレシーブに設定
			int tempWp = actionChara.Chara.SkillSPGauge;

			if (actionChara.Chara.battleArmorEnabled)
			{
				tempWp += actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + actionChara.Chara.triggerArmorCost;
			}

			uiManager.SetRecieveSp(actionChara.Chara.timelineId, (float)tempWp / (float)actionChara.Chara.MaxSP);
		}

		/// <summary>
		/// Enables commands again and returns the SP preview to the armor cost alone, which is 0
		/// when armor is off.
		/// </summary>
		public void OnSkillCancel()
		{
			//コマンド使用可能
            commandOff = false;

            //予測値のレシーブをゼロに戻す
            int tempWp = 0;
            
            if (actionChara.Chara.battleArmorEnabled)
			{
				tempWp += actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + actionChara.Chara.triggerArmorCost;
			}

            uiManager.SetRecieveSp(actionChara.Chara.timelineId, (float)tempWp / (float)actionChara.Chara.MaxSP);

            uiManager.CancelSpecialAttackButton();
        }

		/// <summary>
		/// Takes the chosen targets: ranges below RandomEnemy come from the party selection and the
		/// others from the enemy selection. An enemy casts at once through OnPlaySkill; for a party
		/// actor only the cut-in starts here.
		/// </summary>
		public void OnSkillCutin()
		{
			//カットインのボイスの再生
			actionChara.Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.SPECIAL_CUTIN);

			int rangeType = actionChara.Chara.SkillRangeId;
			if (rangeType < (int)Skill.RangeType.RandomEnemy) {
				specialAttackCharaData = uiManager.EndSelectSkillParty();
			
			} else {
				specialAttackCharaData = uiManager.EndSelectSkillEnemy();
			}

			uiManager.CloseCommand(true);					//スキル発動時にコマンドをただの背景画像に
			
			if (actionChara.Chara.enemy) {
				OnPlaySkill();
			
			} else {
				seManager.PlaySeOneshot(BattleSeManager.SeType.SpecialAttackCutin);
				uiManager.PlaySpecialAttackCutin(actionChara.Chara.GetSprite(CharaAsset.TypeSprite.CutinChara));
				contiguousManager.SetAttack(actionChara, false);
			}
		}

		/// <summary>
		/// With no selected targets the skill falls back to targetEnemy alone; status SpecialAttack
		/// then waits for the actor to call OnActorActionEnd.
		/// </summary>
		public void OnPlaySkill()
		{
			int rangeType = actionChara.Chara.SkillRangeId;
			if (rangeType < (int)Skill.RangeType.RandomEnemy) {
				uiManager.CloseSelectSkillParty();
			}


			if (specialAttackCharaData == null) {
				List<CharaActor> playerChara = new List<CharaActor>();
				playerChara.Add(targetEnemy);
				actionChara.PlaySkill(playerChara);
			} else {
				actionChara.PlaySkill(specialAttackCharaData);
			}

			status = Status.SpecialAttack;
			this.tutorialScriptActionIdTemp = Tutorial.Battle.TutorialScript.ActionId.Special;
		}

		/// <summary>
		/// キャラクタのアクターを作る(PLAYER)
		/// </summary>
		public void SetPlayerParty(Battle.TBC.BattleCharacter[] playerParty)
		{
			// Replaces the whole party; each actor's idx is its position in the array.
			playerList.Clear();
			int idx = 0;
			foreach (BattleCharacter charaData in playerParty)
			{
				// The scene passes OnActorActionEnd, OnActorUpdateTimeline, OnDamage and
				// OnEnhancedCalc, so every actor reports its action end, timeline moves, damage
				// numbers and enhanced effects back here.
				CharaActor actor = new CharaActor(
					idx, 
                    charaData,
					charaActorEnv,
					fieldFormat,
					OnActorActionEnd,
					OnActorUpdateTimeline,
					generalParticles,
					uiManager,
					OnDamage,
					OnEnhancedCalc,
					seManager,
					enhancedSubArmor,
					battleItemManger,
                    cameraManager);
				playerList.Add(actor);

				idx++;
			}

			fieldFormat.CreatePlayerField(playerList.Count);
			
			uiManager.SetCharacterStatus(playerList.ToArray());

			// チェック
			foreach (CharaActor player in playerList)
			{
				player.Chara.ToggleRendering(true);
				player.SetBattleJamManager(this.battleJamManager);
				player.SetBattleSkillManager(this.battleSkillManager);
			}


			// チュートリアル情報を登録する
			if (TutorialStartup.Instance != null)
			{
				TutorialStartup.Instance.SetParty(this.playerList);
			}
		}

		/// <summary>
		/// キャラクタのアクターを作る(ENEMY)
		/// </summary>
		public void SetWaveEnemy(BattleCharacter[] waveEnemy)
		{
			// Replaces the wave's enemies; playerList must already be filled, because enhanced
			// data for both sides is built here.
			waveEnemyList.Clear();
			int idx = 0;
			foreach (BattleCharacter charaData in waveEnemy)
			{
				CharaActor actor = new CharaActor(
					idx, 
					charaData, 
					charaActorEnv, 
					fieldFormat,
					OnActorActionEnd,
					OnActorUpdateTimeline,
					generalParticles,
					uiManager,
					OnDamage,
					OnEnhancedCalc,
					seManager,
					enhancedSubArmor,
					battleItemManger,
					cameraManager);
				waveEnemyList.Add(actor);

				idx++;
			}

			fieldFormat.CreateEnemyField(waveEnemyList.Count);
			enemyStatusManager.CreateEnemyStatus(waveEnemyList);

			// Starts the target at the middle enemy: 5 enemies give index 2, 4 give 2 and 1 gives
			// 0. An empty array would put this index out of range, so at least one enemy is
			// required.
			SetTarget(waveEnemyList[waveEnemy.Length / 2]);

			// 敵のキャラクタ達同士の、強化ステータスを作る
			foreach (CharaActor actor in waveEnemyList)
			{
				// Each actor's enhanced data takes its own side first and the opposing side
				// second, and the party's data is rebuilt for the new wave.
				actor.CreateEnhancedCharaData(this.waveEnemyList, this.playerList);
			}

			foreach (CharaActor actor in playerList)
			{
				actor.CreateEnhancedCharaData(this.playerList, this.waveEnemyList);
			}

			// チェック
			foreach (CharaActor enemy in waveEnemyList)
			{
				enemy.Chara.ToggleRendering(true);
				enemy.SetBattleJamManager(this.battleJamManager);	//バトルジャム
				enemy.SetBattleSkillManager(this.battleSkillManager);	//Party Skill
			}


			// チュートリアル情報を登録する
			if (TutorialStartup.Instance != null)
			{
				TutorialStartup.Instance.SetBattleScene(this);
				TutorialStartup.Instance.SetWaveEnemy(this.waveEnemyList);
			}
		}

		//attack invalid flag
		public bool IsWait()
		{
			// Commands are accepted only during Battle, in the Wait step, and when no synced
			// motion is pending.
			return actionType == ActionType.Battle && status == Status.Wait && SyncStack.SyncCheck();
		}

		//attack invalid flag
		public bool IsCommandOff()
		{
			return commandOff;
		}

		public void SetAuto(bool isAuto)
		{
			this.isAuto = isAuto;
		}

		/// <summary>
		/// コンティニュー前に戻すときの初期化処理
		/// </summary>
		public void ContinueInit()
		{
			// After a continue the turn limit counts from zero again, and the UI shows the full
			// limit.
			limitTurnCount = 0;
			
			uiManager.SetLimit(exchangeData.questData.limitTurnCount - limitTurnCount);
		}

		public void ActionStart(ActionType actionType)
		{
			ActionStart(actionType, null);
		}

		/// <summary>
		/// Switches to the main camera and starts the scene for the given phase. Only Battle starts
		/// the turn loop, through CheckActionActorWait; the other phases play a cutscene or show or
		/// hide the party.
		/// </summary>
		public void ActionStart(ActionType actionType, System.Action actionEndCallback)
		{
			this.actionType = actionType;
			cameraManager.ChangeCamera(NewCameraManager.CameraType.MainCamera);
			
			if (this.actionType == ActionType.WaveEnd) {
				cutsceneManager.PlayWaveEnd(cameraManager.GetCurrentCamera().camera, CutsceneManager.Type.WaveEnd, nextWaveAction);
			}
			
			if (this.actionType == ActionType.BattleWin) {
				foreach (CharaActor chara in playerList) {
					chara.Chara.ToggleRendering(true);
				}

				cutsceneManager.PlayBattleWin(cameraManager.GetCurrentCamera().camera, CutsceneManager.Type.BattleWin,
				                              false);	//勝利カメラ
			}
			
			if (this.actionType == ActionType.BattleLose) {
				foreach (CharaActor chara in playerList) {
					chara.Chara.ToggleRendering(true);
				}

				cutsceneManager.PlayBattleLose(cameraManager.GetCurrentCamera().camera, CutsceneManager.Type.BattleLose,
				                               false);
			}
			
			if (this.actionType == ActionType.NextWaveWait) {
				foreach (CharaActor chara in playerList) {
					chara.Chara.ToggleRendering(false);
				}
			}
			
			
			if (this.actionType == ActionType.NextWave) {
				foreach (CharaActor chara in playerList) {
					chara.Chara.ToggleRendering(false);
				}

				cutsceneManager.PlayNextWave(cameraManager.GetCurrentCamera().camera, CutsceneManager.Type.NextWave, isLastWave);	//次のWave演出
			}

			if (this.actionType == ActionType.BossWave) {
				foreach (CharaActor chara in playerList)
				{
					// Living party members are returned to the base motion with the damage, guard
					// and dead states cleared before the boss cutscene.
					if (chara.Chara.HP > 0)
					{
						chara.Chara.anim.ResetTrigger("DoDamage");
						chara.Chara.anim.SetBool("Guard", false);
						chara.Chara.anim.SetBool("Dead", false);
						chara.Chara.anim.Play("Base Layer.Motion.Motion");
					}
				}

				foreach (CharaActor chara in playerList) {
					chara.Chara.ToggleRendering(false);
				}

				if (isFirst)
				{
					isFirst = false;
					uiManager.FirstOpenCommand(false);
					cutsceneManager.PlayBossBattle(cameraManager.GetCurrentCamera().camera, CutsceneManager.Type.BossBattle, true);
				}
				else
				{
					cutsceneManager.PlayBossBattle(cameraManager.GetCurrentCamera().camera, CutsceneManager.Type.BossBattle,
					                               true);	//Bossウェーブ演出
				}

				waveChangeFirst = true;
			}
			
			if (this.actionType == ActionType.StartBattle) {
				foreach (CharaActor chara in playerList)
				{
					if (chara.Chara.HP > 0)
					{
						chara.Chara.anim.ResetTrigger("DoDamage");
						chara.Chara.anim.SetBool("Guard", false);
						chara.Chara.anim.SetBool("Dead", false);
						chara.Chara.anim.Play("Base Layer.Motion.Motion");
					}
				}

				uiManager.FirstOpenCommand(false);
				cutsceneManager.PlayEntry(cameraManager.GetCurrentCamera().camera, CutsceneManager.Type.Entry);
				waveChangeFirst = true;
			}
			
			if (this.actionType == ActionType.Battle) {
				foreach (CharaActor chara in playerList) {
					chara.Chara.ToggleRendering(true);
				}
				
				waveChangeFirst = true;
				
				generalParticles.WaveChangeOn ();		//ウェーブが変更された事を知らせる(テルルのEffekseer)
				
				// isEnd is false here, so after the 0.1 s wait the timeline advances and the first
				// actor is chosen.
				StartCoroutine(CheckActionActorWait());
			}

		}

		/// <summary>
		/// ウェーブ開始時のフォーメーション再設定
		/// </summary>
		public void FormatFieldPosition(int waveCount)
		{
			// Runs CheckFormat, then the wave rotation, then fixed positions, and finally stores
			// every actor's starting position from them.
			this.waveCount = waveCount;
			fieldFormat.CheckFormat(playerList, waveEnemyList);
			fieldFormat.SetWaveRotation(this.waveCount);
			fieldFormat.SetFixedPosition(playerList, waveEnemyList);

			foreach (CharaActor actor in playerList)
			{
				actor.SetStartingPos();
			}

			foreach (CharaActor actor in waveEnemyList)
			{
				actor.SetStartingPos();
			}

		}

		/// <summary>
		/// Shows a damage number near the hit point, moved by Random.Range(-30, 30) on each axis
		/// (-30 to 29). Damage to a party member also shows at that member's status panel. The cast
		/// to int truncates, so 12.9 shows as 12.
		/// </summary>
		public void OnDamage(float value, CharaActor damageChara, WeakType weakType)
		{
			Vector3 nowPos = damageChara.Chara.scriptTransform.HitTarget.position;
			Vector2 pos = Utility.In3D.CreateObjectScreenPosition(
				cameraManager.GetCamera(NewCameraManager.CameraType.MainCamera).camera,
				nowPos,
				Vector3.zero,
				damageNumberManager.baseCanvas
				);

			int posXRand = Random.Range(-30, 30);
			int posYRand = Random.Range(-30, 30);

			pos.x += posXRand;
			pos.y += posYRand;
			
			if (!damageChara.Chara.enemy)
			{
				Transform tempTransform = uiManager.GetPlayerPartyStatusDamagePosition(damageChara.Chara.timelineId);
				damageNumberManager.CallDamage((int)value, new Vector3(0, 0, 0), weakType, 0.8f, tempTransform);
			}

			damageNumberManager.CallDamage((int)value, pos, weakType, 1.6f, null);
		}

		/// <summary>
		/// Moves an actor's marker to its clamped WP ratio. Dead actors go to the dead position
		/// with their signpost disabled; living ones move on their side's lane and shake on
		/// knockback.
		/// </summary>
		public void OnActorUpdateTimeline(CharaActor actor, bool isNockback)
		{
			//行動値補正
			float wp = (float)Mathf.Clamp((int)actor.Chara.WP, 0, timelineWaitMaxValue) / (float)timelineWaitMaxValue;

			if (actor.Chara.enemy)
			{
				if (actor.Chara.HP <= 0)
				{
					timeline.SetDeadPosition(actor.Chara.timelineId, wp);
					timeline.DisableEnemySignpost(actor.Chara.timelineId);
				}
				else
				{
					timeline.SetEnemyPosition(actor.Chara.timelineId, wp);
					if (isNockback)
					{
						timeline.SetShake(actor.Chara.timelineId);
					}
				}
			}
			else
			{
				if (actor.Chara.HP <= 0)
				{
					timeline.SetDeadPosition(actor.Chara.timelineId, wp);
					timeline.DisablePlayerSignpost(actor.Chara.timelineId);
				}
				else
				{
					timeline.SetPlayerPosition(actor.Chara.timelineId, wp);
					if (isNockback)
					{
						timeline.SetShake(actor.Chara.timelineId);
					}
				}
			}
		}
		
		public void AllActorUpdateTimeline()
		{
			// Finds the lowest WP among living actors on both sides. Subtracting it from everyone
			// makes that actor reach 0: WP 40, 25 and 60 become 15, 0 and 35.
			int minWp = int.MaxValue;
			foreach (CharaActor chara in playerList)
			{
				if (minWp > chara.Chara.WP)
				{
					if (chara.Chara.HP > 0)
					{
						minWp = (int)chara.Chara.WP;
					}
				}
			}
			foreach (CharaActor chara in waveEnemyList)
			{
				if (minWp > chara.Chara.WP)
				{
					if (chara.Chara.HP > 0)
					{
						minWp = (int)chara.Chara.WP;
					}
				}
			}
            
			foreach (CharaActor chara in playerList)
			{
				chara.Chara.WP -= minWp;
				OnActorUpdateTimeline(chara, false);
			}

			foreach (CharaActor chara in waveEnemyList)
			{
				chara.Chara.WP -= minWp;
				OnActorUpdateTimeline(chara, false);	
			}
		}

		public void CheckActionActor()
		{
			CharaActor actionChara = null;
			
			// If the timeline has no active actor, it is recalculated once; if there is still
			// none, the turn is not started.
			BattleCharacter tempActionChara = timeline.GetActiveChara();

			//もし、タイムラインにいないキャラクターがいた場合
			if (tempActionChara == null)
			{
				Debug.LogError ("temp is null !!");
				AllActorUpdateTimeline ();
				tempActionChara = timeline.GetActiveChara();
				if (tempActionChara == null)
				{
					return;
				}
			}

			// Matches by name, checking the party first, so a name found on both sides resolves to
			// the party member.
			actionChara = playerList.Find(data => data.Chara.name == tempActionChara.name);
			if (actionChara == null)
			{
				actionChara = waveEnemyList.Find(data => data.Chara.name == tempActionChara.name);
			}

			//行動するキャラをセット
			SetActiveChara(actionChara);

			turnCount++;
			limitTurnCount++;

			// Shows the remaining turns: limit 20 after 5 turns shows 15.
			uiManager.SetLimit(exchangeData.questData.limitTurnCount - limitTurnCount);

			DebugLogTBC.Instance.AddFormat (DebugLogTBC.LogType.Message, string.Format ("□ {0} ターン開始\n　アクション：{1}：{2}\n", turnCount, this.actionChara.Chara.enemy ? "Enemy" : "Player", this.actionChara.Chara.name));

			// ターン経過数を記録 ミッション機能用
			MissionTaskManager.Instance.turnCount = turnCount;

			uiManager.SetTurnText(turnCount, 0);
		}

		/// <summary>
		/// Resolves one action. It settles queued damage and WP, grants SP for each kill,
		/// retargets, and checks for a wipe or the turn limit. The coroutine then starts the next
		/// turn, or stops when the battle or wave has ended.
		/// </summary>
		public void OnActorActionEnd(bool isSpecial)
		{
			// The mission flag is true only when a party special action finishes the wave; a later
			// kill from queued damage below clears it again.
			if (IsDeadWaveEnemy() && actionChara.Chara.enemy == false && isSpecial)
			{
				// ウェーブ戦闘クリアー時の、スペシャルスキルもしくはAPを持って終了する
				MissionTaskManager.Instance.skillFinish = true;	// ミッション機能用に、コストスキル or アビリティで倒したかを記録する
			}
			else
			{
				MissionTaskManager.Instance.skillFinish = false;
			}

			if( isSpecial && actionChara.Chara.enemy )
			{
				enemyStatusManager.VisibleEnemyStatus( actionChara, true );
			}

            // ターン終了時のバトルジャム使用
            actionChara.ApplyBattleJam(BattleJamManager.JamApplyScene.EndTurn);

			//このターンに受けたダメージを反映する
			int deadCount = 0;
			foreach (CharaActor item in playerList)
			{
				if (item.Chara.ReceiveDam != 0)
				{
					if (item.Chara.HP > 0)
					{
						// Queued damage applies only to actors still alive; deaths caused here are
						// counted for the SP bonus below.
						item.Chara.DoReceiveDamage(item.Chara.ReceiveDam);
						OnDamage ((float)item.Chara.ReceiveDam, item, WeakType.Normal);

						if (item.Chara.HP <= 0)
						{
							deadCount++;
						}
					}
					item.Chara.ReceiveDam = 0;
				} 
				if (item.Chara.ReceiveWp != 0)
				{
					item.Chara.DoReceiveWp(item.Chara.ReceiveWp);
					item.Chara.ReceiveWp = 0;
				}

				// Any dead actor has its jams ended, whether it died this turn or earlier.
				if(item.Chara.HP <= 0 )
				{
					item.EndJam();
				}

				item.Chara.PreReceiveWp = 0;
				item.Chara.PreReceiveDam = 0;
			}

			foreach (CharaActor item in waveEnemyList)
			{
				if (item.Chara.ReceiveDam != 0)
				{
					if (item.Chara.HP > 0)
					{
						item.Chara.DoReceiveDamage(item.Chara.ReceiveDam);
						OnDamage ((float)item.Chara.ReceiveDam, item, WeakType.Normal);

						if (item.Chara.HP <= 0)
						{
							// ウェーブ戦闘クリアー時に直前で、動作していない Enemyが倒れる処理をした場合、
							// ミッション機能用記録を消去する
							MissionTaskManager.Instance.skillFinish = false;
							deadCount++;
						}

					}
					item.Chara.ReceiveDam = 0;
				}

				if (item.Chara.ReceiveWp != 0)
				{
					item.Chara.DoReceiveWp(item.Chara.ReceiveWp);
					item.Chara.ReceiveWp = 0;
				}

				if(item.Chara.HP <= 0 )
				{
					item.EndJam();
				}
				
				item.Chara.PreReceiveDam = 0;
				item.Chara.PreReceiveWp = 0;
			}

			// The acting character gets one Destroy SP bonus per kill, so two kills mean two AddSp
			// calls.
			for (int i = 0; i < deadCount; i++)
			{
				//生存者にSP加算
				actionChara.Chara.AddSp(BattleCharacter.SPCalcType.Destroy);
			}

			if (status == Status.NormalAttack && !actionChara.Chara.enemy) {
				foreach (CharaActor player in playerList) {
					if (actionChara == player) {
						continue;
					}
					
					player.Chara.ToggleRendering (true);
				}
			}

			// Retargets to the first living enemy in list order.
			if( targetEnemy != null && targetEnemy.Chara.HP <= 0 )
			{
				// 攻撃対象の敵キャラが行動不能になった
				foreach( CharaActor enemy in waveEnemyList )
				{
					if( enemy.Chara.HP > 0 )
					{
						// ターゲットキャラを変更
						SetTarget( enemy );
						break;
					}
				}
			}

            bool isAllDead = false;
            
			//全滅しているか
			if (IsDeadWaveEnemy())
			{
				// 敵の全滅
				SetTarget(null);
				status = Status.ActionSyncWait;
				// A wave wipe takes priority; the timer stops Update until it ends, and
				// ActionSyncWait lets CheckEnd fire WaveEnd afterwards.
				nextWaveWaitTimer.Set( 0, 100, 1.0f, true );
				isAllDead = true;
			}


			if (IsDeadPlayer() && !isAllDead)
			{
				// プレイヤー全滅
				status = Status.ActionSyncWait;
                isAllDead = true;
			}

			//制限ターン回数を越したか？
			if (exchangeData.questData.limitTurnCount > 0 && !isAllDead)
			{
				int restTurn = exchangeData.questData.limitTurnCount - limitTurnCount;
				if (restTurn <= 0)
				{
					// 制限ターンを超えた
					status = Status.ActionSyncWait;
					isAllDead = true;
				}
			}


			generalParticles.StopSpecialAttackParticle();

			cameraManager.ChangeCamera(NewCameraManager.CameraType.MainCamera);

			// isAllDead is passed as isEnd, so after a wipe or the turn limit no next actor is
			// picked.
			StartCoroutine(CheckActionActorWait(isAllDead));
		}

		/// <summary>
		/// Sends the tutorial either the Wave notice or the last party command, waits 0.1 s, then
		/// advances the timeline and starts the next turn unless the battle or wave has ended.
		/// </summary>
		private IEnumerator CheckActionActorWait(bool isEnd = false)
		{
			if (!isEnd)
			{
				status = Status.ActionCheckWait;
			}
			
			if (waveChangeFirst)
			{
				if (TutorialStartup.Instance != null)
				{
					TutorialStartup.Instance.ScriptAction(TutorialStartup.EndActionType.Wave, TutorialScript.ActionId.All);
				}

				waveChangeFirst = false;
			}
			else if (TutorialStartup.Instance != null && this.actionChara.Chara.enemy == false) // 敵のターンは、Unicode 専用の処理を挟まない
			{
				TutorialStartup.Instance.ScriptAction(TutorialStartup.EndActionType.Command, this.tutorialScriptActionIdTemp);
			}

            // プレイヤーのフリーズ対策
            yield return new WaitForSeconds(0.1f);
            
			if (!isEnd)
			{
				AllActorUpdateTimeline();
				CheckActionActor();
			}
		}
		
		/// <summary>
		/// パーティが全滅したかどうか
		/// </summary>
		public bool IsDeadPlayer()
		{
			// An empty party counts as wiped out; IsDeadWaveEnemy treats an empty wave the same
			// way.
			foreach (CharaActor item in playerList)
			{
				if (item.Chara.HP > 0)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// ウェーブが全滅したかどうか
		/// </summary>
		public bool IsDeadWaveEnemy()
		{
			foreach (CharaActor item in waveEnemyList)
			{
				if (item.Chara.HP > 0)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Makes actor the current one and aims the camera. An enemy first picks a target, falling
		/// back to the first living player; the camera moves to that target. With no living player,
		/// status goes straight to CameraAction so Update runs CheckEnd. A party actor picks its
		/// enemy target and the camera moves to itself.
		/// </summary>
		public void SetActiveChara(CharaActor actor, bool isAnimation = true)
		{
			actionChara = actor;
			if (actor.Chara.enemy)
			{
				CharaActor think;
				if (TutorialStartup.Instance != null && this.tutorialTargetPlayer != null)
				{
					think = this.actionChara.TutorialThinkActionCheck(this.tutorialTargetPlayer);
				}
				else
				{
					think = actionChara.ThinkActionCheck( this.playerList );
				}

				if( think == null || think.Chara.HP <= 0)
				{
					foreach (CharaActor item in playerList)
					{
						if (item.Chara.HP > 0)
						{
							//Activeにはプレイヤーを返さないと思考できないので、とりあえずプレイヤーを返す
							think = item;
							break;
						}
					}
				}

				if( think != null )
				{
					lastChara = think;
					lastEnemy = actionChara;

					MoveCameraPosition(think.GetFixedCameraPosition(),
					                   isAnimation ? charaActorEnv.changeCharaCameraTime : 0);
				}
				else
				{
					status = Status.CameraAction;
				}
			}
			else
			{
				lastChara = actionChara;
				actionChara.ThinkActionCheck( this.waveEnemyList );		//ターゲットチェック
				
				MoveCameraPosition(actionChara.GetFixedCameraPosition(),
				                   isAnimation ? charaActorEnv.changeCharaCameraTime : 0);
			}

			LookatCameraPosition(fieldFormat.GetLookatWaveEnemy(),
			                     isAnimation ? charaActorEnv.changeCharaCameraTime : 0);
		}

		/// <summary>
		/// A time of 0 or less places the camera at once and leaves status unchanged. Otherwise
		/// status becomes CameraAction, and Update handles it once SyncStack.SyncCheck() passes.
		/// </summary>
		public void MoveCameraPosition(Vector3 pos, float time)
		{
			if (time <= 0)
			{
				GetActiveCamera().GetSupporter().SetFixedPosition(pos, false);
				return;
			}
			status = Status.CameraAction;
			GetActiveCamera().GetSupporter().SetPosition(pos, time, false);
			GetActiveCamera().GetSupporter().SetSync();
		}

		public void LookatCameraPosition(Vector3 pos, float time)
		{
			if (time <= 0)
			{
				GetActiveCamera().GetSupporter().SetFixedLookAt(pos);
				return;
			}
			
			status = Status.CameraAction;
			GetActiveCamera().GetSupporter().SetLookAt(pos, time);
			GetActiveCamera().GetSupporter().SetSync();
		}

		public void SetTutorialPlayerTarget(CharaActor actor)
		{
			this.tutorialTargetPlayer = actor;
		}

		/// <summary>
		/// Null clears the target without touching the timeline. The change sound plays only when
		/// the target really changes, and the timeline highlights the new one.
		/// </summary>
		public void SetTarget(CharaActor actor)
		{
			if (actor == null)
			{
				targetEnemy = null;
				return;
			}
			
			//すでにターゲットを別の敵を持っていた場合は、SEを流す
			if (targetEnemy != actor)
			{
				seManager.PlaySeOneshot(BattleSeManager.SeType.ChangeTarget);
			}
			
			targetEnemy = actor;
			timeline.SetTarget(actor.Chara.timelineId);
		}
		
		public CharaActor GetTarget()
		{
			return targetEnemy;
		}
		
		public CharaActor GetLastChara()
		{
			return lastChara;
		}
		
		public CharaActor GetLastEnemy()
		{
			return lastEnemy;
		}
		
		public NewCamera GetActiveCamera()
		{
			return cameraManager.GetCurrentCamera();
		}
		
		public CharaActor GetActiveChara()
		{
			return actionChara;
		}
		
		public List<CharaActor> GetParty()
		{
			return playerList;
		}
		
		public List<CharaActor> GetWaveEnemy()
		{
			return waveEnemyList;
		}

		public void OnWinCutsceneEnd()
		{
			OnResult.Invoke();
		}

		public void OnLoseCutsceneEnd()
		{
			OnGameOver.Invoke();
		}

		/// <summary>
		/// Called when the first-turn Fight string ends; it starts the first action and then sends
		/// the tutorial its Wave notice.
		/// </summary>
		public void OnStringDirectionEnd()
		{
			AttackCheck();

			if (TutorialStartup.Instance != null)
			{
				TutorialStartup.Instance.ScriptAction(TutorialStartup.EndActionType.Wave, TutorialScript.ActionId.All);
			}
			
			waveChangeFirst = false;
		}

		/// <summary>
		/// スキップボタンが押された時、スペシャルアタックをスキップする
		/// </summary>
		public void OnSkillSkip()
		{
			if (actionChara != null)
				actionChara.AllSkipSpecial();	// 該当キャラ全てにスキップ命令
		}

		/// <summary>
		/// Starts the current actor's turn. It resets enhanced values, checks jams, enhanced skills
		/// and abilities for all actors, and applies start-of-turn jams. A charmed actor loses the
		/// turn; an enemy or an auto turn goes to the AI; a party turn opens the command UI.
		/// </summary>
		public void AttackCheck()
		{
			// 強化ステータスの、ランダム計算
			RestEnhancedCalc();

			// EnhancedSkillが計算対象かどうか記録する
			foreach( CharaActor actor in playerList)
			{
				actor.CheckJam(turnCount);
				actor.CheckEnhancedSkill(turnCount);
				
				if (actor.GetEnhancedCharaData() == null) {
					continue;
				}

				// Abilities are tried only for living actors that have enhanced data.
				if( actor.Chara.HP > 0)
					actor.GetEnhancedCharaData().OnEnhancedAbility(turnCount);	// アビリティの発動を試みる
			}
			
			foreach( CharaActor actor in waveEnemyList)
			{
				actor.CheckJam(turnCount);
				actor.CheckEnhancedSkill(turnCount);
				
				if (actor.GetEnhancedCharaData() == null) {
					continue;
				}

				if ( actor.Chara.HP > 0)
					actor.GetEnhancedCharaData().OnEnhancedAbility(turnCount);	// アビリティの発動を試みる
			}

            // ターン開始時のバトルジャム使用
            actionChara.ApplyBattleJam(BattleJamManager.JamApplyScene.StartTurn);

            // A charmed actor only gets its Attack WP added and ends its turn at once, without
            // choosing a target or a command.
            if (actionChara.Chara.Palsy) //魅了されているか判定
			{
				//魅了されているので、加算値を送って終了
				actionChara.Chara.CalculateWP(BattleCharacter.WPCalcType.Attack);
				OnActorActionEnd(false);
				return;
			}

			if (actionChara.Chara.enemy || isAuto)
			{
				// 魅了されていない、行動対象が敵だったら

				// 敵が動かす処理
				// 補助アーマーを持っているか？
				if ( (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData != null) && (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorMasterId > 0) )
				{
					// 要求SPに達しているか？
					if ( (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + this.actionChara.Chara.triggerArmorCost) > this.actionChara.Chara.SP)
					{
						// SPが足りないので、発動中の補助アーマーを元に戻す
						if (this.actionChara.Chara.battleArmorEnabled)
							this.ArmorCheck();
					}
				}

				// The special-only layout is opened and the command panel closed before the AI
				// acts.
				uiManager.OpenCommandSpecialAttackOnly();

				uiManager.CloseCommand(false);
				ThinkAttack();
				
			} else {
				// プレイヤが動かす処理

				// コマンドを表示するボタン
				uiManager.SetSpecialAttackIcon(actionChara.Chara.GetSprite(CharaAsset.TypeSprite.SpecialAttackIcon));



				// 補助アーマー画像格納ボタンの画像セット
				if (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData != null)
				{
					if (this.actionChara.Chara.battleArmorEnabled == true)
					{
						this.uiManager.SetAddArmorButtonIcon(this.actionChara.Chara.GetSprite(CharaAsset.TypeSprite.EnhancedArmorIconON));
					}
					else
					{
						this.uiManager.SetAddArmorButtonIcon(this.actionChara.Chara.GetSprite(CharaAsset.TypeSprite.EnhancedArmorIconOFF));	// Sprite が無いので、ボタンが表示されないだけ
					}
				}
				else
				{
					this.uiManager.SetAddArmorButtonIcon(null);
				}

				if (actionChara.Chara.SkillId > 0)
				{
					seManager.PlaySeOneshot(BattleSeManager.SeType.SpecialAttackTrigger);

					// スキル系ボタンのインタラクト操作の判定
					uiManager.SetSpecialButtonInteractable(actionChara.Chara.SkillSPGauge <= actionChara.Chara.SP && !actionChara.Chara.SkillBlock);
				}
				
				// 補助アーマー用ボタンのインタラクト操作の判定
				if (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData != null)
				{
					// 補助アーマーのパッシブスキルがついている
					if (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorMasterId > 0)
					{
						// 要求SPに達しているか？
						if ( (this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + this.actionChara.Chara.triggerArmorCost) <= this.actionChara.Chara.SP)
						{
							this.uiManager.SetAddArmorInteractable(true);	// ボタンを押せる状態に

							if (this.actionChara.Chara.battleArmorEnabled == true)
							{
								// When armor is already on, the SP preview shows its cost, for
								// example 40 of MaxSP 100 as 0.4.
								this.uiManager.SetRecieveSp(this.actionChara.Chara.timelineId, (float)(this.actionChara.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge + this.actionChara.Chara.triggerArmorCost) / (float)this.actionChara.Chara.MaxSP);
							}
						}
						else
						{
							this.uiManager.SetAddArmorInteractable(false);	// ボタンを押せない状態に

							if (this.actionChara.Chara.battleArmorEnabled)
								this.ArmorCheck();			// フラグを元に戻す
						}
					}
					else
					{
						this.uiManager.SetAddArmorInteractable(false);	// ボタンを押しても何も意味がないので、おせない状態に
					}
				}
				else
				{
					this.uiManager.SetAddArmorInteractable(false);	// ボタンを押しても何も意味がないので、おせない状態に	
				}

				//コマンドを表示
				uiManager.OpenCommand();
				// Wait plus commandOff false lets the command handlers, and the auto trigger in
				// LateUpdate, act on this turn.
				status = Status.Wait;
                commandOff = false;
			}
		}

		/// <summary>
		/// バフデバフの計算をランダム値に戻す
		/// </summary>
		public void RestEnhancedCalc()
		{
			foreach (CharaActor actor in this.playerList)
			{
				actor.Chara.RestEnhancedModifire();
			}

			foreach (CharaActor actor in this.waveEnemyList)
			{
				actor.Chara.RestEnhancedModifire();
			}
		}

		/// <summary>
		/// Every actor on both sides evaluates its enhanced effects for the given timing, with the
		/// same attacker and target list passed to each.
		/// </summary>
		public void OnEnhancedCalc(BattleEnhancedEffectiveBase.CalcPlace calcPlace, CharaActor attacker, List<CharaActor> attackTarget)
		{
			foreach (CharaActor actor in this.playerList)
			{
				actor.DoEnhanced(calcPlace, attacker, attackTarget, this.playerList, this.waveEnemyList);
			}

			foreach (CharaActor actor in this.waveEnemyList)
			{
				actor.DoEnhanced(calcPlace, attacker, attackTarget, this.playerList, this.waveEnemyList);
			}
		}


		public int GetLimitTurnCount()
		{
            // Returns the turns used toward the limit, which ContinueInit resets.
            return limitTurnCount;	//リミットを初期化されるのでここから取得できるようにしてください
		}
	}
}
