/*
 * Drives one turn-based battle from setup to result, passing combat to the battle scene and server
 * calls to the exchange manager. Initialize must run first: it binds the scene, hooks OnCreateWave
 * as the scene's next-wave action and, when recovery data is given, restores the saved counters.
 * SetPlayerParty and CreateWave then register characters on the timeline, and CreateWave starts
 * each wave through PlayWave. Between waves and on continue, the whole battle state is serialized
 * into a recovery blob sent with the call. The result, retire and game-over paths all end in
 * BattleEndFixed, and speed, mute and auto settings are reapplied to each new party or wave.
 */
using ELMERIA.Util;
using Battle.TBC;
using MelnoZa;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Battle.TBC
{
    public class melnoZaManager : MonoBehaviour
    {
        public MelnoZa.newBattleUIManager uiManager;
        public TBCTimeline timeline;
        public MelnoZa.BattleScene battleScene;
        
        public AudioClip resultBgm;

        public MelnoZa.MelnoZaDefaultLoadAsset defaultLoadAssets;

        /// <summary>
        /// Remembered 2x state. It is reapplied through SetMute whenever a party or wave is
        /// created, so new voices follow the current speed mode.
        /// </summary>
        private bool isHiSpeed = false;
        //--- wave manage ---
        private bool isFirst = true;
        /// <summary>
        /// Callback handed over by OnCreateWave and invoked by PlayWave after the wave's opening
        /// action starts. It is not cleared after use, so it runs again on later PlayWave calls
        /// until Initialize resets it or OnCreateWave replaces it.
        /// </summary>
        private System.Action CreateWaveEnd = null;
        private HitNumber hitNumber = null;

        private bool isBattleEnd = false;
        /// <summary>
        /// Number of waves already cleared, counted from zero. The wave on screen is shown as
        /// waveCount + 1, and reaching questData.maxWave in OnWaveEnd ends the battle as a win.
        /// </summary>
        private int waveCount = 0;
        /// <summary>
        /// Non-null only while resuming from saved state passed to Initialize. OnCreateWave and
        /// OnContinue fill it briefly to serialize a snapshot and then set it back to null, so
        /// later waves take the normal path.
        /// </summary>
        private MelnoZa.ExchangeRecoveryData recoveryData = new MelnoZa.ExchangeRecoveryData();

		private MelnoZa.BattleExchangeData exchangeData = null;
        private MelnoZa.TBCExchangeManager tbcExchangeManager = null;

        private MelnoZa.BattleJamManager battleJamManager = null;
        private MelnoZa.BattleSkillManager battleSkillManager = null;

        /// <summary>
        /// Set when the result reports a raid boss. BattleEndFixed then plays the raid encounter
        /// direction before ending the battle.
        /// </summary>
        private bool raidEncount = false;

        /// <summary>
        /// Set by OnResult and cleared by the retire paths before the server call, so OnResultUI
        /// can tell a win result from a loss.
        /// </summary>
        private bool isWin = false;

        /// <summary>
        /// Set on retire. Once it is true, ToggleAutoCombat ignores the toggle, so auto mode can't
        /// be switched during the game-over sequence.
        /// </summary>
        private bool useGameOver = false;

		// Use this for initialization
		void Start () {
        }

        /// <summary>
        /// Must run before SetPlayerParty and CreateWave, since both read exchangeData. A non-null
        /// recoverData restores the wave index and mission counters saved by CreateSave and shows
        /// the saved turn; null starts at wave 0 with turn 0.
        /// </summary>
        public void Initialize(MelnoZa.TBCExchangeManager tbcExchangeManager, MelnoZa.BattleExchangeData exchangeData,MelnoZa.ExchangeRecoveryData recoverData)
        {
            waveCount = 0;

			this.tbcExchangeManager = tbcExchangeManager;
			this.exchangeData = exchangeData;
            battleScene.Init(exchangeData);
            battleScene.SetTimeline(timeline);
            // The scene calls back here when a wave is cleared and the next one is needed, so
            // OnCreateWave saves state and calls the server before the wave is built.
            battleScene.nextWaveAction = OnCreateWave;
            CreateWaveEnd = null;
            isFirst = true;
            recoveryData = recoverData;
            if (recoveryData != null)
            {
                waveCount = recoveryData.GetStage().waveCount;
                MissionTaskManager.Instance.continueCount = recoveryData.GetStage().continueCount;
                MissionTaskManager.Instance.enhancedArmorCount = recoveryData.GetStage().enhancedArmorCount;
                MissionTaskManager.Instance.specialAttackCount = recoveryData.GetStage().specialAttackCount;
                MissionTaskManager.Instance.turnCount = recoveryData.GetStage().turnCount;
                waveCount = recoveryData.GetStage().waveCount;

                battleScene.uiManager.SetTurnText(MissionTaskManager.Instance.turnCount, 0);
                battleScene.SetTurnCount(MissionTaskManager.Instance.turnCount);
            }
            else
            {
                battleScene.uiManager.SetTurnText(0,0);
            }
		}


        /// <summary>
        /// Prepares each party member for the timeline, then hands the whole array to the scene.
        /// Each character gets attribute-based sprites from the default assets (the false flag
        /// selects the player variant of the timeline background). It is then added as a timeline
        /// icon and has its WP reset with the Start calculation.
        /// </summary>
        public void SetPlayerParty(Reference<BattleCharacter>[] refParty)
        {
            BattleCharacter[] party = new BattleCharacter[refParty.Length];
            for(int i = 0; i < refParty.Length; i++)
            {
                var refChara = refParty[i];

                // ここでアイコンをセットしたい。．．かなり散っていて分かりにくい。．．．
                refChara.value.GetCharaAsset().AddSprite(MelnoZa.CharaAsset.TypeSprite.TimeLineBG, defaultLoadAssets.GetAttributeTimelineBg(refChara.value.AttributeID,false));
                refChara.value.GetCharaAsset().AddSprite(MelnoZa.CharaAsset.TypeSprite.StatusBgAttribute, defaultLoadAssets.GetAttributeStatusBg(refChara.value.AttributeID));
                refChara.value.GetCharaAsset().AddSprite(MelnoZa.CharaAsset.TypeSprite.StatusAttribute, defaultLoadAssets.GetAttributeIcon(refChara.value.AttributeID));

                timeline.AddCharacterIcon(refChara.value);
                refChara.value.CalculateWP(BattleCharacter.WPCalcType.Start);
                party[i] = refChara.value;

                //debugLog
                DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Param, string.Format("□プレイヤーアバター：{0}\n　MaxHP：{1}\n　ATK：{2}\n　DEF：{3}\n　VEL：{4}\n"
                    , refChara.value.name
                    , refChara.value.MaxHP
                    , refChara.value.BaseAtk
                    , refChara.value.BaseDef
                    , refChara.value.BaseVel
                    ));
            }
            // The turn-limit display is shown only when the quest has a positive limit; a limit of
            // 0 hides it.
            uiManager.SetLimitActive(exchangeData.questData.limitTurnCount > 0);
            uiManager.SetLimit(exchangeData.questData.limitTurnCount);
            uiManager.Show();
            battleScene.SetPlayerParty(party);
            // Applies the current speed mode's mute state to the voices of the party just
            // registered.
            SetMute(isHiSpeed);

        }

        /// <summary>
        /// Assigns the jam and skill managers to the scene, not to this controller's own fields.
        /// </summary>
        public void SetConstBattleData(MelnoZa.BattleJamManager jamManager,MelnoZa.BattleSkillManager skillManager)
        {
            battleScene.battleJamManager = jamManager;
            battleScene.battleSkillManager = skillManager;
        }

        public void AddDropItem(BattleItemData itemData,bool effect = false)
        {
            battleScene.battleItemManger.AddItem(itemData,effect);
        }

        public void PlayBgm(AudioClip clip)
        {
            Audio.SimpleAudioPlayer.Instance.PlayBgm(clip);
        }

        /// <summary>
        /// Tears down the current wave before a new one. Enemy timeline icons are removed and every
        /// player's WP is recalculated from the Start state. Each enemy's signpost is then disabled
        /// and its object destroyed, and finally the scene's lists are cleared.
        /// </summary>
        public void ClearWave()
        {
            var enemyList = battleScene.GetEnemyList();
            foreach (CharaActor chara in enemyList)
            {
                //シグナルを消す
                timeline.RemoveCharacaterIcon(chara.Chara.timelineId);
            }

            var playerList = battleScene.GetPlayerList();
            foreach (CharaActor chara in playerList)
            {
                chara.Chara.CalculateWP(BattleCharacter.WPCalcType.Start);
            }

            // The enemy list is read again for destruction. Unity defers Destroy to the end of the
            // frame, so the actors are still there while this loop runs.
            var charaArray = battleScene.GetEnemyList();
            foreach (CharaActor chara in charaArray)
            {
                RemoveEnemy(chara.Chara);
            }
            battleScene.Clear();
        }

        /// <summary>
        /// Builds the wave from the given enemies and starts it; with waveCount 0 and maxWave 3 the
        /// header reads wave 1 of 3. Enemies get the same sprite setup as the party, but with the
        /// enemy variant of the timeline background (flag true).
        /// </summary>
        public void CreateWave(Reference<BattleCharacter>[] refWaveEnemy)
        {
            if (recoveryData == null)
            {
                uiManager.SetWaveText(waveCount + 1, exchangeData.questData.maxWave);
            }
            else 
            {
                if (recoveryData.waveType == ExchangeRecoveryData.WaveType.Continue)
                {
                    uiManager.SetWaveText(waveCount+1, exchangeData.questData.maxWave);
                }
                else
                {
                    uiManager.SetWaveText(waveCount+1, exchangeData.questData.maxWave);
                }
            }
                

            //ウェーブ敵をセットする。
            BattleCharacter[] enemies = new BattleCharacter[refWaveEnemy.Length];
            for (int i = 0; i < refWaveEnemy.Length; i++)
            {
                var refEnemy = refWaveEnemy[i];
                refEnemy.value.GetCharaAsset().AddSprite(MelnoZa.CharaAsset.TypeSprite.TimeLineBG, defaultLoadAssets.GetAttributeTimelineBg(refEnemy.value.AttributeID,true));
                refEnemy.value.GetCharaAsset().AddSprite(MelnoZa.CharaAsset.TypeSprite.StatusBgAttribute, defaultLoadAssets.GetAttributeStatusBg(refEnemy.value.AttributeID));
                refEnemy.value.GetCharaAsset().AddSprite(MelnoZa.CharaAsset.TypeSprite.StatusAttribute, defaultLoadAssets.GetAttributeIcon(refEnemy.value.AttributeID));

                timeline.AddCharacterIcon(refEnemy.value);
                refEnemy.value.CalculateWP(BattleCharacter.WPCalcType.Start);
                enemies[i] = refEnemy.value;

                //debugLog
                DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Param, string.Format("□敵アバター：{0}\n　MaxHP：{1}\n　ATK：{2}\n　DEF：{3}\n　VEL：{4}\n"
                    ,refEnemy.value.name
                    , refEnemy.value.MaxHP
                    , refEnemy.value.BaseAtk
                    , refEnemy.value.BaseDef
                    , refEnemy.value.BaseVel
                    ));
            }
            battleScene.SetWaveEnemy(enemies);

            // Recovery branch. It is only reached when Initialize received saved data, since
            // OnCreateWave and OnContinue reset recoveryData to null after saving.
            if (recoveryData != null)
            {
                uiManager.SetLimitActive(exchangeData.questData.limitTurnCount > 0);
                if (recoveryData.waveType == ExchangeRecoveryData.WaveType.Continue)
                {
                    battleScene.FormatFieldPosition(waveCount);
                }
                else
                {
                    battleScene.FormatFieldPosition(waveCount);
                }
                // Overwrites the freshly set up actors on both sides with the saved state once the
                // field is laid out. Armor is then re-checked only for characters whose restored
                // state has armor enabled.
                recoveryData.Apply(battleScene,battleScene.GetParty(),battleScene.GetEnemyList());
                foreach (CharaActor actor in battleScene.GetParty())
                {
                    if (actor.Chara.battleArmorEnabled)
                    {
                        battleScene.ArmorCheck(actor, actor.Chara.battleArmorEnabled);
                    }
                }
                foreach (CharaActor actor in battleScene.GetEnemyList())
                {
                    if (actor.Chara.battleArmorEnabled)
                    {
                        battleScene.ArmorCheck(actor, actor.Chara.battleArmorEnabled);
                    }
                }

                // A save made by OnContinue resumes with the continue already granted. The counter
                // is bumped, every party member is revived at full HP and SP with WP 0 and its
                // signpost re-enabled, and the turn limit is reset to 0.
                if (recoveryData.waveType == ExchangeRecoveryData.WaveType.Continue)
                {
                    MissionTaskManager.Instance.continueCount ++;
                    //continueするたびにライフ状態にする。
                    var partyActors = battleScene.GetPlayerList();
                    foreach (CharaActor actor in partyActors)
                    {
                        actor.Chara.dead = false;
                        actor.Chara.HP = actor.Chara.MaxHP;
                        actor.Chara.SP = actor.Chara.MaxSP;
                        timeline.EnablePlayerSignpost(actor.Chara.timelineId);
                        actor.Chara.WP = 0;
                    }
                    if (battleScene.GetLastChara() != null)
                    {
                        battleScene.GetLastChara().Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.CONTINUE);
                    }
                    battleScene.SetLimitTurnCount(0);
                    battleScene.ContinueInit();
                }
                else
                {
                    // A save made between waves restores the remaining turn limit instead and
                    // updates the limit display to match.
                    battleScene.SetLimitTurnCount(recoveryData.stageRecovery.limitTurnCount);
                    uiManager.SetLimit(recoveryData.stageRecovery.limitTurnCount);
                }

            }
            else
            {
                battleScene.FormatFieldPosition(waveCount);
            }
            // Mute is applied after the enemies exist, so their voices follow the speed mode as
            // well.
            SetMute(isHiSpeed);
            PlayWave();
        }

        /// <summary>
        /// Chooses the opening action. Any boss among the enemies forces BossWave; otherwise the
        /// first wave since Initialize plays StartBattle and later waves play NextWave. After that
        /// the stored wave callback runs, the first enemy with HP above 0 becomes the target, and
        /// isFirst is cleared.
        /// </summary>
        public void PlayWave()
        {
            //ウェーブバトル開始通知
            //ボス戦かどうか。
            bool isBoss = false;
            foreach (CharaActor actor in battleScene.GetEnemyList())
            {
                if (actor.Chara.IsBoss)
                {
                    if (battleScene.GetLastChara() != null)
                    {
                        battleScene.GetLastChara().Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.BATTLE_START);
                    }

                    isBoss = true;
                    break;
                }
            }
            if (isBoss)
            {
                battleScene.ActionStart(MelnoZa.BattleScene.ActionType.BossWave);
            }
            else
            {
                if (isFirst)
                {
                    // The first party member speaks the start line only if the list is non-empty,
                    // which avoids an index error on an empty party.
                    if (battleScene.GetPlayerList().Count > 0)
                    {
                        battleScene.GetPlayerList()[0].Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.BATTLE_START);
                    }
                    battleScene.ActionStart(MelnoZa.BattleScene.ActionType.StartBattle);
                }
                else
                {
                    if (battleScene.GetLastChara() != null)
                    {
                        battleScene.GetLastChara().Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.NEXT_WAVE);
                    }
                    battleScene.ActionStart(MelnoZa.BattleScene.ActionType.NextWave);
                }
            }
            if (CreateWaveEnd != null)
            {
                CreateWaveEnd();
            }
            // Stops at the first living enemy; if every enemy has HP 0 or less, no target is set.
            foreach(CharaActor actor in battleScene.GetEnemyList())
            {
                if(actor.Chara.HP > 0)
                {
                    battleScene.SetTarget(actor);
                    break;
                }
            }
            isFirst = false;
        }

        // Update is called once per frame
        void Update () {
        }

        private void ParseEnvironment()
        {
        }

        private void ParseWaves()
        {
            Debug.Log("Parsing waves formation");
           
        }

        private void ParseParty()
        {
        }

        private void CreateParty()
        {
        }

        private void LoadBattleData(MelnoZa.BattleScene battleScene)
        {

        }

        /// <summary>
        /// Loads the named prefab from Resources under the TBC characters folder and instantiates
        /// it. A missing prefab makes Resources.Load return null and Instantiate throw, which is
        /// caught, logged and turned into null. A prefab without a BattleCharacter component also
        /// yields null, but without a log.
        /// </summary>
        private BattleCharacter LoadCharacter(string charName)
        {
            try
            {
                GameObject prefab = Resources.Load<GameObject>("BASE/Prefabs/TBC/Characters/"+charName);
                GameObject gameObj = Instantiate<GameObject>(prefab);
                return gameObj.GetComponent<BattleCharacter>();
            }
            catch (Exception e)
            {
                Debug.LogError("Could not load character " + charName + " : " + e.Message);
                return null;
            }
        }

        private void CreateWave(int waveNumber)
        {
        }
#region Resource
        /// <summary>
        /// プレイヤー
        /// </summary>
        void LoadPlayerResource()
        {
            var list = battleScene.GetParty();
            foreach(var chara in list)
            {
                LoadResource(chara);
            }
        }
        /// <summary>
        /// ウェーブ敵
        /// </summary>
        void LoadWaveEnemyResource()
        {
            var list = battleScene.GetWaveEnemy();
            foreach(var chara in list)
            {
                LoadResource(chara);
            }
        }
        /// <summary>
        /// 実際のロード処理を行う
        /// </summary>
        /// <param name="actor"></param>
        void LoadResource(CharaActor actor)
        {
        }
        #endregion
        /// <summary>
        /// Disables the enemy's timeline signpost, then destroys its object; the timeline id is
        /// read before destruction is requested.
        /// </summary>
        private void RemoveEnemy(BattleCharacter c)
        {
            timeline.DisableEnemySignpost(c.timelineId);
            Destroy(c.gameObject);
        }
        /// <summary>
        /// Continueの確認が発行された
        /// </summary>
        public void OnContinueDirection()
        {
            // Only starts the scene's BattleLose action; no server call or dialog is made here.
            battleScene.ActionStart(MelnoZa.BattleScene.ActionType.BattleLose);
        }
        /// <summary>
        /// Decides how a defeat proceeds. FriendSelect quests always retire. Normal battles open
        /// the continue dialog with OnContinue and OnRetire as its two outcomes and the current
        /// wave number waveCount + 1. Every other battle type, raids included, retires without
        /// offering a continue.
        /// </summary>
        public void OnContinueCheck()
        {
            if (exchangeData.questData.questType == BattleExchangeData.Occasion.FriendSelect)
            {
                //フレンド勧誘しか存在しないので無条件でフレンド勧誘へ。
                OnRetire();
                return;
            }

            //コンテニュー可能かどうか判定を作る
            if (exchangeData.questData.battleType == BattleExchangeData.QuestData.BattleType.Normal)
            {
                //サーバーにCONTINUE通信は発行せずクライアント側だけでCONTINUEか判定。
                uiManager.PlayContinue(OnContinue, OnRetire, exchangeData, waveCount+1);
            }
            else
            {
                OnRetire();
            }
        }

        /// <summary>
        /// WAVE終了情報
        /// </summary>
        public void OnWaveEnd()
        {
            // Counts the cleared wave first. With maxWave 3, clearing the third wave gives
            // waveCount 3, which ends the battle with the result BGM and BattleWin. Clearing the
            // first gives 1, so WaveCheck and the WaveEnd action follow.
            waveCount++;
            if (waveCount >= exchangeData.questData.maxWave)
            {
                PlayBgm(this.resultBgm);
                uiManager.CloseAll();
                battleScene.ActionStart(MelnoZa.BattleScene.ActionType.BattleWin);
            }
            else
            {
                WaveCheck();
                battleScene.ActionStart(MelnoZa.BattleScene.ActionType.WaveEnd);
            }
        }

        /// <summary>
        /// リザルト
        /// </summary>
        public void OnResult()
        {
            // Runs the mission checks against the party, then builds a ResultWin call carrying the
            // continue count, the missions and whether a skill finish happened as 1 or 0.
            MissionTaskManager.Instance.CheckMission(exchangeData.questData.missionTaskList,battleScene.GetParty());

            ExchangeCallData exchangeCallData = new ExchangeCallData();
            exchangeCallData.continueCount = MissionTaskManager.Instance.continueCount;
            exchangeCallData.questType = exchangeData.questData.questType;
            exchangeCallData.calltype = ExchangeCallData.CallType.ResultWin;
            exchangeCallData.missionTaskList = exchangeData.questData.missionTaskList;
            exchangeCallData.skillFinishFlag = (MissionTaskManager.Instance.skillFinish?1:0);
            
            // On a raid win the boss's whole initial raid HP is reported as damage. With several
            // bosses, the last one in the list sets the value.
            if (exchangeData.questData.battleType == BattleExchangeData.QuestData.BattleType.Raid)
            {
                foreach (CharaActor actor in battleScene.GetEnemyList())
                {
                    if (actor.Chara.IsBoss)
                    {
                        exchangeCallData.damageAll = actor.Chara.InitialRaidHp;
                    }
                }
            }

            // isWin must be set before PlayCall, because OnResultUI reads it when the answer comes
            // back.
            isWin = true;
            tbcExchangeManager.PlayCall(exchangeCallData);
        }

        /// <summary>
        /// Turns off auto and 2x first, so the result runs at normal speed with sounds unmuted. A
        /// win with no result data skips the result screen. A result naming a raid boss (raidBossId
        /// above 0) marks the raid encounter before the screen plays, and a loss goes to the lose
        /// direction.
        /// </summary>
        public void OnResultUI(BattleExchangeResultData resultData)
        {
            IsAutoCombat(false);
            IsOn2X(false);
            //バトル演出終わり
            if (isWin)
            {
                if (resultData == null)
                {
                    OnBattleEnd();
                }
                else
                {
                    if (resultData.raidBossId > 0) { raidEncount = true; }
                    uiManager.PlayResult(OnBattleEnd, exchangeData, resultData);
                }
            }
            else
            {
                LoseString();
            }
        }

        /// <summary>
        /// フレンド申請
        /// </summary>
        public void OnFriendRequest()
        {
            tbcExchangeManager.PlayRequestFriend();
        }

        /// <summary>
        /// 申請結果が帰ってきた。。
        /// </summary>
        public void OnFriendResult(BattleExchangeFriendResultData friendResultData)
        {
            uiManager.OnFriendResult(friendResultData);
        }




        /// <summary>
        /// Closes the result UI and hands off to the end coroutine that the game-over path also
        /// uses.
        /// </summary>
        void OnBattleEnd()
        {
            uiManager.EndResult();

            StartCoroutine(BattleEndFixed());
        }

        /// <summary>
        /// Fades out and waits 0.5 seconds of scaled time, then forces timeScale back to 1 and
        /// stops the BGM. With a raid encounter pending, it waits another 0.5 seconds and plays the
        /// boss entry sound and encounter text, ending the battle only from that text's callback.
        /// Otherwise it ends at once.
        /// </summary>
        IEnumerator BattleEndFixed()
        {
            uiManager.EndFadeOut();
            yield return new WaitForSeconds(0.5f);
            Time.timeScale = 1.0f;
            Audio.SimpleAudioPlayer.Instance.StopBgm();

            if (raidEncount) {
                yield return new WaitForSeconds(0.5f);
				battleScene.seManager.PlaySeOneshot(BattleSeManager.SeType.OnBossEntry);
				battleScene.stringDirection.Play(StringDirectionManager.StringType.RaidEncount, RaidEncountEnd);
			}
            else {
                tbcExchangeManager.PlayBattleEnd();
            }
            yield return null;
        }

        /// <summary>
        /// Callback of the raid encounter text. It delays the battle end by a further 0.5 seconds
        /// through its own coroutine.
        /// </summary>
        void RaidEncountEnd()
        {
			StartCoroutine(BattleEndFixedRaidEncount());
		}

        IEnumerator BattleEndFixedRaidEncount()
        {
			yield return new WaitForSeconds(0.5f);
			tbcExchangeManager.PlayBattleEnd();
		}

        /// <summary>
        /// ウェーブ情報を設定する
        /// </summary>
        private void WaveCheck()
        {
            // Tells the scene the index of the next wave and whether it is the last. With maxWave
            // 3, waveCount 2 gives 2 + 1 == 3, so that wave is flagged as final.
            battleScene.SetWave((waveCount), (waveCount + 1) == exchangeData.questData.maxWave);
        }

        /// <summary>
        /// 次ウェーブを作る前の通信
        /// </summary>
        /// <param name="CreateWaveEnd"></param>
        public void OnCreateWave(System.Action CreateWaveEnd)
        {
            // Sends a WaveEnd call with a recovery blob of the whole battle state. recoveryData is
            // filled only for the save and nulled right after, so the coming CreateWave takes its
            // normal path. The callback is stored for PlayWave, which invokes it once the next
            // wave starts.
            ExchangeCallData exchangeCallData = new ExchangeCallData();
            exchangeCallData.calltype = ExchangeCallData.CallType.WaveEnd;
            exchangeCallData.continueCount = MissionTaskManager.Instance.continueCount;
            exchangeCallData.questType = exchangeData.questData.questType;

            recoveryData = new ExchangeRecoveryData();
            CreateSave(exchangeCallData.calltype);

            exchangeCallData.returnInfomationBlob = recoveryData.Save();
            recoveryData = null;

            tbcExchangeManager.PlayCall(exchangeCallData);
            this.CreateWaveEnd = CreateWaveEnd;
        }

        /// <summary>
        /// Fills recoveryData, which the caller must have just created, with a snapshot: wave
        /// index, mission counters, battle items and remaining turn limit, then user card, party,
        /// wave enemies and missions. Because OnWaveEnd increments waveCount first, the saved index
        /// already points to the next wave. A WaveEnd call marks the save as WaveStart, and any
        /// other call type marks it Continue.
        /// </summary>
        private void CreateSave(ExchangeCallData.CallType callType)
        {
            recoveryData.Init();

            //ステージ情報
            ExchangeRecoveryData.Stage stage = new ExchangeRecoveryData.Stage();
            stage.waveCount = waveCount;
            stage.continueCount = MissionTaskManager.Instance.continueCount;
            stage.turnCount = MissionTaskManager.Instance.turnCount;
            stage.enhancedArmorCount = MissionTaskManager.Instance.enhancedArmorCount;
            stage.specialAttackCount = MissionTaskManager.Instance.specialAttackCount;
            stage.battleItem = battleScene.battleItemManger.GetItemList();
            stage.limitTurnCount = battleScene.GetLimitTurnCount();
            recoveryData.SetStageRecoveryData(stage);

            //ユーザーカード情報
            recoveryData.SetUserRecoveryData(exchangeData.userData);

            //プレイヤー情報
            recoveryData.SetPlayerAndFriendRecoveryData(battleScene.GetParty());

            //敵情報。
            recoveryData.SetEnemyRecoveryData(battleScene.GetWaveEnemy());

            recoveryData.SetMissionRecoveryData(exchangeData.questData.missionTaskList);

            //ウェーブタイプ
            if (callType == ExchangeCallData.CallType.WaveEnd)
            {
                recoveryData.waveType = ExchangeRecoveryData.WaveType.WaveStart;
            }
            else
            {
                recoveryData.waveType = ExchangeRecoveryData.WaveType.Continue;
            }
        }
        /// <summary>
        /// コンティニューを選択した
        /// </summary>
        public void OnContinue()
        {
            // Same save as OnCreateWave but sent as a Continue call, so a restore from it takes
            // CreateWave's continue branch. No wave callback is stored here.
            ExchangeCallData exchangeCallData = new ExchangeCallData();
            exchangeCallData.calltype = ExchangeCallData.CallType.Continue;
            exchangeCallData.continueCount = MissionTaskManager.Instance.continueCount;
            exchangeCallData.questType = exchangeData.questData.questType;

            recoveryData = new ExchangeRecoveryData();
            CreateSave(exchangeCallData.calltype);

            exchangeCallData.returnInfomationBlob = recoveryData.Save();
            recoveryData = null;

            tbcExchangeManager.PlayCall(exchangeCallData);
        }

        /// <summary>
        /// 残機がなくて復活できない。
        /// </summary>
        public void OnContinueFaild()
        {
            // Runs the continue check again, which reopens the dialog or retires depending on the
            // quest.
            OnContinueCheck();
        }

        /// <summary>
        /// 復活が許された
        /// </summary>
        public void OnContinuePlay()
        {
            // Grants the continue in place. It closes the dialog, bumps the continue counter,
            // revives the party at full HP and SP with WP 0 and re-enables their signposts, then
            // restarts with StartBattle. Unlike the restore path in CreateWave, the turn limit is
            // left unchanged.
            uiManager.EndContinue();

            //復活確定！
            MissionTaskManager.Instance.continueCount++;
            //continueするたびにライフ状態にする。
            var partyActors = battleScene.GetPlayerList();
            foreach (CharaActor actor in partyActors)
            {
                actor.Chara.dead = false;
                actor.Chara.HP = actor.Chara.MaxHP;
                actor.Chara.SP = actor.Chara.MaxSP;
                timeline.EnablePlayerSignpost(actor.Chara.timelineId);
                actor.Chara.WP = 0;
            }
            if (battleScene.GetLastChara() != null)
            {
                battleScene.GetLastChara().Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.CONTINUE);
            }
            battleScene.ContinueInit();
            battleScene.ActionStart(MelnoZa.BattleScene.ActionType.StartBattle);
        }

        /// <summary>
        /// コンティニュー不許可
        /// </summary>
        public void OnRetire()
        {
            // Locks auto toggling, then sends a ResultLose call. For raids the damage is the
            // boss's initial raid HP minus its current HP truncated to int, floored at 0: 10000
            // and 6500 give 3500. isWin is cleared so OnResultUI follows the lose path.
            useGameOver = true;
            uiManager.EndContinue();

            ExchangeCallData exchangeCallData = new ExchangeCallData();
            exchangeCallData.calltype = ExchangeCallData.CallType.ResultLose;
            exchangeCallData.continueCount = MissionTaskManager.Instance.continueCount;
            exchangeCallData.questType = exchangeData.questData.questType;
            if (exchangeData.questData.battleType == BattleExchangeData.QuestData.BattleType.Raid)
            {
                foreach (CharaActor actor in battleScene.GetEnemyList())
                {
                    if (actor.Chara.IsBoss)
                    {
                        exchangeCallData.damageAll = Mathf.Max(0, actor.Chara.InitialRaidHp - (int)actor.Chara.HP);
                    }
                }
            }

            isWin = false;
            tbcExchangeManager.PlayCall(exchangeCallData);
        }
        
        /// <summary>
        /// コンティニュー不許可
        /// </summary>
        public void OnRetirePause()
        {
            // Same retire call as OnRetire, made from the pause panel, so it closes that panel
            // instead of the continue dialog.
            useGameOver = true;
            uiManager.ClosePausePanel();

            ExchangeCallData exchangeCallData = new ExchangeCallData();
            exchangeCallData.calltype = ExchangeCallData.CallType.ResultLose;
            exchangeCallData.continueCount = MissionTaskManager.Instance.continueCount;
            exchangeCallData.questType = exchangeData.questData.questType;
            if (exchangeData.questData.battleType == BattleExchangeData.QuestData.BattleType.Raid)
            {
                foreach (CharaActor actor in battleScene.GetEnemyList())
                {
                    if (actor.Chara.IsBoss)
                    {
                        exchangeCallData.damageAll = Mathf.Max(0, actor.Chara.InitialRaidHp - (int)actor.Chara.HP);
                    }
                }
            }

            isWin = false;
            tbcExchangeManager.PlayCall(exchangeCallData);
        }

        public void LoseString()
        {
            // Blocks input through the fade screen's raycast and plays the lose text with
            // OnGameOverEnd as its callback. If a last enemy exists it plays its win voice, and
            // the config button is disabled.
            uiManager.SetFadeScreenRaycast(true);
            battleScene.stringDirection.Play(StringDirectionManager.StringType.Lose, OnGameOverEnd);
            if (battleScene.GetLastEnemy() != null)
            {
                battleScene.GetLastEnemy().Chara.battleVoice.PlayVoiceOneshot(AudioCharacterHandler.CharSfx.WIN);
            }
            uiManager.EnableConfigButton(false);
        }

        //ゲームオーバー
        public void OnGameOverEnd()
        {
            // Reuses the win path's end coroutine. raidEncount is only set on a win result, so a
            // loss ends without the raid direction.
            StartCoroutine(BattleEndFixed());
        }


        /// <summary>
        /// 一時停止
        /// </summary>
        public void OnPausePush()
        {
            // Swaps the command menu for the pause panel; OnClosePausePush swaps them back.
            uiManager.CloseCommand();
            uiManager.OpenPausePanel();
        }

        /// <summary>
        /// 一時停止　戻る
        /// </summary>
        public void OnClosePausePush()
        {
            uiManager.OpenCommand();
            uiManager.ClosePausePanel();
        }

        /// <summary>
        /// 二倍速
        /// </summary>
        /// <param name="toggle"></param>
        public void Toggle2X(Toggle toggle)
        {
            IsOn2X(toggle.isOn);
        }

        /// <summary>
        /// 2倍速
        /// </summary>
        public void IsOn2X(bool isOn)
        {
            // 2x speed is done through Time.timeScale, which also shortens every WaitForSeconds.
            // Voices and SE are muted while fast, and turning it off unmutes them without
            // replaying sounds already stopped.
            Time.timeScale = isOn ? 2 : 1;
            isHiSpeed = isOn;
            SetMute(isHiSpeed);
        }

        /// <summary>
        /// 全ミュートにする
        /// </summary>
        /// <param name="isOn"></param>
        public void SetMute(bool isOn)
        {
            // Skipped when battleScene isn't assigned. Mutes or unmutes player and wave-enemy
            // voices and the scene SE. Only muting also stops the default SE and voice already
            // playing.
            if(battleScene != null)
            {
                foreach (var item in battleScene.GetPlayerList())
                {
                    item.Chara.battleVoice.SetMute(isOn);
                }
                foreach (var item in battleScene.GetWaveEnemy())
                {
                    item.Chara.battleVoice.SetMute(isOn);
                }
                battleScene.seManager.SetMute(isOn);
                if (isOn)
                {
                    Audio.SimpleAudioPlayer.Instance.StopDefaultSE();
                    Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE();
                }
            }
        }

        /// <summary>
        /// オート
        /// </summary>
        public void ToggleAutoCombat(Toggle toggle)
        {
            // Ignored once a retire has begun.
            if (useGameOver) { return; }
            IsAutoCombat(toggle.isOn);
        }

        /// <summary>
        /// オート
        /// </summary>
        public void IsAutoCombat(bool isOn)
        {
            battleScene.SetAuto(isOn);
        }

        /// <summary>
        /// debug
        /// </summary>
        public void OnDebug()
        {
            // Sets every party member's SP to 100.
            foreach(var item in battleScene.GetParty())
            {
                item.Chara.SP = 100;
            }
        }
    }
}
