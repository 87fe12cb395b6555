/*
 * Loads one battle step by step, frame by frame, then passes server results on to the battle
 * controller. DoBattleStart stores the exchange data and callbacks and enters LoadConst. Each
 * Update then checks whether the shared BattleLoadManager has finished its queue. If so, it
 * finishes the current step, which may instantiate managers, characters or enhancement objects,
 * and SetLoadData queues the next step. Finished steps count toward maxLoadCount on the slider;
 * after the last step and a short timer the wave is created. DoNextWave re-runs only the enemy
 * steps, the other Do methods forward results or show the error dialog, and RemoveAll destroys
 * everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ELMERIA.Util;
using DG.Tweening;
using AssetBundles;
using Audio;

namespace MelnoZa
{
    /// <summary>
    /// データリクエスとして、外部パラメータを持つため、TBCのInitの初期化と交換を行うクラス
    /// </summary>
    public class TBCExchangeManager : MonoBehaviour
    {
        //============================================================================
        //				fields
        //============================================================================

        private const int DefaultMaxLoadCount = 11;	// 最初の値

        /// <summary>
        /// Used as the duration for timer.Set, and only on the first load; the End step waits on
        /// that timer before CreateWave is called.
        /// </summary>
        private const float DEFAULT_TIME         = 0.3f;    // ロード完了からウェーブ生成までの時間

        /// <summary>
        /// Steps in the order UpdateLoadStatus walks them. The player steps run once per
        /// DoBattleStart, while DoNextWave re-enters at LoadWaveModel and runs only the enemy
        /// steps. LoadBGMBoss is entered only when the wave holds a boss.
        /// </summary>
        private enum LoadStatus
        {
            /// <summary>
            /// Idle: UpdateLoadStatus returns at once, without asking the load manager anything.
            /// </summary>
            Wait,
            LoadConst,
            LoadBGMStage,
            /// <summary>
            /// Repeated once per party slot; each pass queues one avatar bundle.
            /// </summary>
            LoadPlayerModel,
            /// <summary>
            /// Repeated once per party slot; each pass initialises one loaded model and queues its
            /// character bundle.
            /// </summary>
            LoadPlayerChara,
            LoadPlayerArmor,
            LoadPlayerAbility,
            LoadPlayerArmorIcon,
            LoadPlayerResource,
            LoadPlayerIcon,
            /// <summary>
            /// Repeated once per enemy of the current wave.
            /// </summary>
            LoadWaveModel,
            LoadEnemyChara,
            LoadEnemyArmor,
            LoadEnemyAbility,
            LoadEnemyArmorIcon,
            LoadWaveResource,
            LoadWaveIcon,
            LoadBGMBoss,
            /// <summary>
            /// All loads done; waits on the timer, then creates the wave and returns to Wait.
            /// </summary>
            End,
        }

        /// <summary>
        /// DoBattleStart stores the exchange data into battleData as well. The jam master data,
        /// quest battle type and stage ID used while loading are read back through battleData
        /// rather than through exchangeData.
        /// </summary>
        [Header("- Fixed inspectoer")]
        public BattleData     battleData;
        /// <summary>
        /// Stays active while loading, is turned off once the wave has been created and is turned
        /// back on by RemoveAll.
        /// </summary>
        public GameObject     camera;
        /// <summary>
        /// Hidden in Start; DoNextWave, DoContinue, DoFriendResult and DoResult show it when they
        /// receive a non-zero error code.
        /// </summary>
        public TBCErrorDialog errorDialog;

        /// <summary>
        /// When assigned, Awake hides it and LoadConst clones its GameObject instead of loading the
        /// battle prefab; the clone, not this instance, becomes tbcManager.
        /// </summary>
        public Battle.TBC.melnoZaManager melnoZaManager;   //!<  シーンに設置されたインスタンス

        /// <summary>
        /// Tweened by SetLoadEndCount; Update copies its value into text as a whole percentage.
        /// </summary>
        [Header("- NowLoading")]
        public Slider         slider;
        public Text           text;
        /// <summary>
        /// Filled from the quest data in DoBattleStart.
        /// </summary>
        public Text           questName;
        public Text           chapterName;
        /// <summary>
        /// Shown by Awake and PlayBattleEnd, hidden when DoBattleStart begins loading.
        /// </summary>
        public UnityEngine.UI.Image fillImage;

        [Header("- Stage const data")]
        public string sceneName;
        /// <summary>
        /// World position given to the cloned battle controller when LoadConst completes.
        /// </summary>
        public Vector3 tbcPosition;

        /// <summary>
        /// Current battle input. DoNextWave replaces only its battleWave, which every enemy step
        /// and the BGM checks read.
        /// </summary>
        private BattleExchangeData              exchangeData;

        /// <summary>
        /// Live battle controller cloned when LoadConst completes; null before that and after
        /// RemoveAll.
        /// </summary>
        private Battle.TBC.melnoZaManager        tbcManager;

        /// <summary>
        /// Running index passed to BattleCharacter.SetData for each party member and each enemy in
        /// turn. Only RemoveAll resets it, so it keeps rising across waves. Example: 3 party
        /// members take 0 to 2, and a 2-enemy wave then takes 3 and 4.
        /// </summary>
        private int avaterCount;

        /// <summary>
        /// Callbacks kept from DoBattleStart. onWaveEnd receives every ExchangeCallData,
        /// onRequestFriend is run by PlayRequestFriend and onBattleEnd by PlayBattleEnd.
        /// </summary>
        private OnWaveEnd            onWaveEnd;
        private Action               onRequestFriend;
        private Action               onBattleEnd;

        /// <summary>
        /// Set by DoBattleStart; a second call is refused until RemoveAll clears it.
        /// </summary>
        private bool startOnece = false;

        /// <summary>
        /// Slots that the load manager fills with the loaded prefabs. LoadConst creates them, its
        /// completion branch instantiates from their values, and RemoveAll drops them.
        /// </summary>
        private Reference<GameObject> tbcObject;
        private Reference<GameObject> jamManagerObject;
        private Reference<GameObject> skillManagerObject;
        private Reference<GameObject> bgmManagerObject;
        private Reference<GameObject> effectiveIconManagerObject;

        /// <summary>
        /// Instantiated copies of the prefabs above, parented under this object and destroyed by
        /// RemoveAll.
        /// </summary>
        private BattleJamManager         jamManager;
        private BattleSkillManager       skillManager;
        private BattleBGMManager         bgmManager;
        private EffectiveIconManager     effectiveIconManager;

        /// <summary>
        /// Player party slots: one per deck character, plus a last slot for the friend when there
        /// is one. Each Reference is created by LoadAvaterAssetCallback when its bundle arrives, so
        /// an entry stays null until then.
        /// </summary>
        private Reference<Battle.TBC.BattleCharacter>[] refParty;
        /// <summary>
        /// Enemy slots for the current wave, sized to battleWave.enemies and filled the same way;
        /// DoNextWave destroys the models and LoadWaveModel reallocates the array.
        /// </summary>
        private Reference<Battle.TBC.BattleCharacter>[] refWaveEnemy;

        /// <summary>
        /// Filled by the load manager; stageBgm can also be set directly to fixedBgm.
        /// </summary>
        private Reference<AudioClip> stageBgm;
        private Reference<AudioClip>    bossBgm;
        /// <summary>
        /// Set through SetFixedBgm and never cleared by this class; when present it replaces the
        /// stage BGM lookup.
        /// </summary>
        private AudioClip fixedBgm;

        /// <summary>
        /// Optional recovery state from DoBattleStart; its battle items become drop items during
        /// LoadPlayerResource.
        /// </summary>
        private ExchangeRecoveryData recoverData;

        /// <summary>
        /// True while the stage BGM is the clip playing, so CheckAndPlayBGM does not restart it on
        /// each normal wave; a boss wave clears it.
        /// </summary>
        private bool isStageBgm;

        /// <summary>
        /// One queue serves every step. Each step adds requests and calls Start, and the next step
        /// begins only after IsLoadEnd reports the queue finished.
        /// </summary>
        private BattleLoadManager loadManager = new BattleLoadManager();  //!<  ロード管理クラス

        /// <summary>
        /// Progress denominator computed in DoBattleStart.
        /// </summary>
        private int      maxLoadCount;
        /// <summary>
        /// Number of finished steps. AddLoadEndCount raises it; DoBattleStart and RemoveAll set it
        /// back to 0.
        /// </summary>
        private int      loadCount;
        /// <summary>
        /// Pass counter for the repeated steps. It picks the next slot to load and is reset to 0
        /// when a repeated step finishes. LoadPlayerModel and LoadWaveModel reallocate their arrays
        /// when it is 0.
        /// </summary>
        private int      loadStepCount;
        /// <summary>
        /// Current step; changed through SetLoadData, except for the two direct moves to End.
        /// </summary>
        private LoadStatus loadStatus;

        // タイマー関係
        private ELMERIA.Util.DeltaTimer timer = new DeltaTimer();

        /// <summary>
        /// True from DoBattleStart until the first wave is created; only while it is true does
        /// finishing a load start the delay timer.
        /// </summary>
        private bool firstLoading = true;

        //============================================================================
        //				unity event
        //============================================================================

        void Start()
        {
            // The dialog stays hidden until an error code arrives.
            errorDialog.gameObject.SetActive(false);
        }

        void Awake()
        {
            // Only the clone made during LoadConst is ever activated; the scene instance serves as
            // its template.
            if (melnoZaManager != null)
            {
                melnoZaManager.gameObject.SetActive(false);
            }
            // The fill image covers the screen until DoBattleStart hides it.
            fillImage.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
        }

        void OnDestroy()
        {
            // Battle objects and their material instances are destroyed first, so the asset unload
            // and garbage collection that follow can reclaim what they held.
            RemoveAll();
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        void Update()
        {
            // Advances the load; the label is derived from the slider, e.g. a value of 0.456 shows
            // 45％ because the cast truncates.
            UpdateLoadStatus();
            text.text = string.Format("{0}％", (int)(this.slider.value * 100f));
        }

        /// <summary>
        /// Tears down everything a load created and resets the counters so DoBattleStart can run
        /// again. Each group is destroyed in its own try block, so an exception in one group does
        /// not stop the rest from being cleaned up. exchangeData, the callbacks, fixedBgm and
        /// loadStatus are left unchanged.
        /// </summary>
        public void RemoveAll()
        {
            if (tbcManager != null)
            {
                try
                {
                    // The prefab reference is dropped together with the clone.
                    tbcObject = null;

                    // Material instances obtained through Renderer.materials are destroyed
                    // explicitly before the object that owns the renderers.
                    Renderer[] ren = tbcManager.gameObject.GetComponentsInChildren<Renderer>();
                    foreach (var r in ren)
                    {
                        if (r != null && r.materials != null)
                        {
                            foreach (var mat in r.materials)
                            {
                                DestroyImmediate(mat);
                            }
                        }
                    }

                    DestroyImmediate(tbcManager.gameObject);
                }
                catch (Exception)
                {

                }
                tbcManager = null;
            }

            // A slot can be null if its bundle never arrived. Each existing Reference is emptied,
            // so any other holder of the same Reference sees null.
            if (refParty != null)
            {
                try
                {
                    foreach (var battleChara in refParty)
                    {
                        if (battleChara != null)
                        {
                            if (battleChara.value != null)
                            {
                                Renderer[] ren = battleChara.value.gameObject.GetComponentsInChildren<Renderer>();
                                foreach (var r in ren)
                                {
                                    if (r != null && r.materials != null)
                                    {
                                        foreach (var mat in r.materials)
                                        {
                                            DestroyImmediate(mat);
                                        }
                                    }
                                }

                                DestroyImmediate(battleChara.value.gameObject);
                            }
                            battleChara.value = null;
                        }
                    }
                }
                catch (Exception)
                {
                }
                refParty = null;
            }

            // Enemy models are torn down the same way as the party.
            if (refWaveEnemy != null)
            {
                try
                {
                    foreach (var battleChara in refWaveEnemy)
                    {
                        if (battleChara != null)
                        {
                            if (battleChara.value != null)
                            {
                                Renderer[] ren = battleChara.value.gameObject.GetComponentsInChildren<Renderer>();
                                foreach (var r in ren)
                                {
                                    if (r != null && r.materials != null)
                                    {
                                        foreach (var mat in r.materials)
                                        {
                                            DestroyImmediate(mat);
                                        }
                                    }
                                }

                                DestroyImmediate(battleChara.value.gameObject);
                            }
                            battleChara.value = null;
                        }
                    }
                }
                catch (Exception)
                {

                }
                refWaveEnemy = null;
            }

            // Each manager's prefab reference is dropped along with its instance.
            if (jamManager != null)
            {
                try
                {
                    jamManagerObject = null;
                    DestroyImmediate(jamManager.gameObject);
                    jamManager = null;
                }
                catch (Exception)
                {

                }
            }
            if (skillManager != null)
            {
                try
                {
                    skillManagerObject = null;
                    DestroyImmediate(skillManager.gameObject);
                    skillManager = null;
                }
                catch (Exception)
                {
                }
            }
            if (bgmManager != null)
            {
                try
                {
                    bgmManagerObject = null;
                    DestroyImmediate(bgmManager.gameObject);
                    bgmManager = null;
                }
                catch (Exception)
                {

                }
            }
            if (effectiveIconManager != null)
            {
                try
                {
                    effectiveIconManagerObject = null;
                    DestroyImmediate(effectiveIconManager.gameObject);
                    effectiveIconManager = null;
                }
                catch (Exception)
                {
                }
            }

            // Cleared again outside the try blocks, so these are null even if a destroy above
            // threw.
            jamManager = null;
            skillManager = null;
            bgmManager = null;
            effectiveIconManager = null;

            // Dropping the clips makes the next LoadStageBgm queue a fresh stage BGM.
            stageBgm = null;
            bossBgm  = null;
            isStageBgm = false;
            // Counters return to zero so the next load starts its repeated steps at slot 0 and
            // avatar index 0.
            loadStepCount = 0;
            avaterCount = 0;

            loadCount = 0;
            // Allows DoBattleStart to be accepted again.
            startOnece = false;

            try
            {
                // The loading camera is restored, since the End step turned it off.
                camera.gameObject.SetActive(true);
            }
            catch (Exception)
            {
            }
        }

        //============================================================================
        //				updata
        //============================================================================

        private void UpdateLoadStatus()
        {
            // Runs every frame. Each branch finishes the step named by loadStatus once the queue
            // is done, records progress with AddLoadEndCount and starts the next step with
            // SetLoadData. The LoadBGMBoss and End checks are separate ifs, so they can run in the
            // same frame as a branch above, using the endFlag computed here.
            if( this.loadStatus == LoadStatus.Wait )
            {
                return;
            }

            // Computed once per frame, before any step changes the queue.
            bool endFlag = false;
            if (loadManager.IsLoadEnd(false))
            {
                endFlag = true;
            }

            // The five prefabs are loaded at this point. The creation order matters:
            // effectiveIconManager must exist before the jam and skill managers receive it, and
            // both of those before SetConstBattleData.
            if (this.loadStatus == LoadStatus.LoadConst && endFlag)
            {
                Debug.Log("LoadEnd : LoadStatus.LoadConst ");

                // newTBCの生成
                tbcManager = GameObject.Instantiate( tbcObject.value ).GetComponent<Battle.TBC.melnoZaManager>();
                
                // Kept inactive until every wave asset is loaded; the LoadWaveIcon completion
                // branch activates it.
                tbcManager.gameObject.SetActive(false);
                tbcManager.transform.position = tbcPosition;
                tbcManager.transform.SetParent(this.transform);

                // EffectiveIconManagerの生成
                effectiveIconManager = GameObject.Instantiate(effectiveIconManagerObject.value).GetComponent<EffectiveIconManager>();
                effectiveIconManager.transform.SetParent(this.transform);

                // JamManagerの生成
                var jamObj = GameObject.Instantiate(jamManagerObject.value);
                jamManager = jamObj.GetComponent<BattleJamManager>();
                
                // The jam master data comes from battleData.exchangeData, which DoBattleStart set
                // to the same object as exchangeData.
                foreach (BattleJamManager.JamBaseData jam in battleData.exchangeData.jamMasterData)
                {
                    jamManager.AddJamBaseData(jam);
                }
                
                jamManager.SetEffectiveIconManager(effectiveIconManager);
                jamManager.transform.SetParent(this.transform);

                // SkillManagerの生成
                skillManager = GameObject.Instantiate(skillManagerObject.value).GetComponent<BattleSkillManager>();
                skillManager.SetEffectiveIconManager(effectiveIconManager);
                skillManager.transform.SetParent(this.transform);

                // BgmControllerの生成
                bgmManager = GameObject.Instantiate(bgmManagerObject.value).GetComponent<BattleBGMManager>();
                bgmManager.transform.SetParent(this.transform);

                // TBCの生成コンポーネント持ちにマスタデータをセットする
                tbcManager.Initialize(this, exchangeData, recoverData);
                tbcManager.SetConstBattleData( jamManager, skillManager );

                this.AddLoadEndCount();

                // LoadStageBgm, which runs when this next step starts, reads the bgmManager
                // created just above. The stage BGM step therefore has to come after manager
                // creation.
                this.SetLoadData( LoadStatus.LoadBGMStage );
            }
            else if (this.loadStatus == LoadStatus.LoadBGMStage && endFlag)
            {
                Debug.Log("LoadEnd : LoadStatus.LoadBGMStage ");

                // The stage clip is loaded now. CheckAndPlayBGM plays it unless the first wave has
                // a boss; in that case it queues the boss clip, which then loads together with the
                // first player model queued next.
                this.CheckAndPlayBGM();

                this.SetLoadData( LoadStatus.LoadPlayerModel );
                // KillAll(true) completes every running tween, so the slider jumps to its target.
                // AddLoadEndCount runs after this, so the new progress tween is not killed.
                DOTween.KillAll(true);

                Resources.UnloadUnusedAssets();
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadPlayerModel && endFlag)
            {
                bool friendFlag = false;
                if( this.exchangeData.friendChara != null && this.exchangeData.friendChara.friendUserId > 0 )
                {
                    friendFlag = true;
                }

                // The step repeats until one pass has run per party slot. Example: 3 deck
                // characters and a friend make 4 slots. Passes load slots 0 to 3 and leave
                // loadStepCount at 4, which equals 3 + 1, so the step moves on.
                if (this.loadStepCount >= this.exchangeData.playerDeckChara.Count + (friendFlag?1:0))
                {
                    this.loadStepCount = 0;
                    Debug.Log("LoadEnd : LoadStatus.LoadPlayerModel ");
                    this.SetLoadData( LoadStatus.LoadPlayerChara );
                }
                else
                {
                    this.SetLoadData(LoadStatus.LoadPlayerModel);
                }

                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadPlayerChara && endFlag)
            {
                // Same repetition over refParty.Length. The counter is reset on leaving so the
                // later repeated step starts at 0.
                if (this.refParty.Length <= this.loadStepCount)
                {
                    this.loadStepCount = 0;
                    this.SetLoadData( LoadStatus.LoadPlayerArmor );
                }
                else
                {
                    this.SetLoadData(LoadStatus.LoadPlayerChara);
                }

                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadPlayerArmor && endFlag)
            {
                // Armor prefabs are only loaded here. They are instantiated after the icon step,
                // once the ability prefabs and icon sprites have loaded too.
                this.SetLoadData(LoadStatus.LoadPlayerAbility);
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadPlayerAbility && endFlag)
            {
                this.SetLoadData(LoadStatus.LoadPlayerArmorIcon);
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadPlayerArmorIcon && endFlag)
            {
                // Creates the enhancement objects from the prefabs loaded in the two earlier
                // steps, parents each under its character and registers it on the CharaAsset. The
                // same ID checks as in the load steps guard each Instantiate, so only characters
                // whose prefab was queued are touched. This must happen before LoadPlayerIcon,
                // which reads EnhancedArmorData and EnhancedAbilityData to find the icons to load.
                Debug.Log("LoadEnd : LoadStatus.LoadPlayerResource ");
                for (int i = 0; i < refParty.Length; ++i)
                {
                    CharaAsset charaAsset = refParty[i].value.GetCharaAsset();

                    if (charaAsset.CharaDataAsset.armorData != null && charaAsset.CharaDataAsset.armorData.enhancedArmorId > 0)
                    {
                        var obj = GameObject.Instantiate(charaAsset.tempEnhancedArmorObject.value).GetComponent<BattleEnhancedArmorData>();
                        obj.transform.SetParent(refParty[i].value.transform);
                        obj.Init(charaAsset.CharaDataAsset.armorData.enhancedArmorType, charaAsset.CharaDataAsset.armorData.enhancedArmorValueX, charaAsset.CharaDataAsset.armorData.enhancedArmorValueY, charaAsset.CharaDataAsset.armorData.enhancedArmorJamId);
                        charaAsset.SetEnhancedArmorData(obj);
                    }

                    if (charaAsset.CharaDataAsset.abilityData != null && charaAsset.CharaDataAsset.abilityData.enhancedAbilityId > 0)
                    {
                        var obj = GameObject.Instantiate(charaAsset.tempEnhancedAbilityObject.value).GetComponent<BattleEnhancedAbilityData>();
                        obj.transform.SetParent(refParty[i].value.transform);
                        obj.Init(charaAsset.CharaDataAsset.abilityData.enhancedAbilityType, charaAsset.CharaDataAsset.abilityData.enhancedAbilityValueX, charaAsset.CharaDataAsset.abilityData.enhancedAbilityValueY, charaAsset.CharaDataAsset.abilityData.enhancedAbilityJamId);
                        obj.playId = charaAsset.CharaDataAsset.abilityData.enhancedAbilityPlayId;
                        obj.playValue = charaAsset.CharaDataAsset.abilityData.enhancedAbilityPlayValue;
                        charaAsset.SetEnhancedAbilityData(obj);
                    }
                }

                // プレイヤーパーティセット(エンチャリソース生成後)
                tbcManager.SetPlayerParty( this.refParty );

                this.SetLoadData(LoadStatus.LoadPlayerResource);
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadPlayerResource && endFlag)
            {
                // Recovery drop-item sprites are loaded; nothing more needs building from them.
                this.SetLoadData(LoadStatus.LoadPlayerIcon);
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadPlayerIcon )
            {
                // The end check sits inside the branch instead of the condition; either way
                // nothing happens until the icon sprites are loaded.
                if( endFlag )
                {
                    Debug.Log("LoadEnd : LoadStatus.LoadPlayerIcon ");
                    this.SetLoadData(LoadStatus.LoadWaveModel);
                    this.AddLoadEndCount();
                }
            }
            else if (this.loadStatus == LoadStatus.LoadWaveModel && endFlag)
            {
                // One enemy per pass, as with the party. A 2-enemy wave needs passes 0 and 1,
                // after which loadStepCount is 2 and is reset to 0.
                if (this.loadStepCount >= this.exchangeData.battleWave.enemies.Count)
                {
                    this.loadStepCount = 0;
                    Debug.Log("LoadEnd : LoadStatus.LoadWaveModel ");
                    this.SetLoadData(LoadStatus.LoadEnemyChara);
                }
                else
                {
                    this.SetLoadData(LoadStatus.LoadWaveModel);
                }
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadEnemyChara && endFlag)
            {
                // Enemy characters were initialised when this step started; only their queue had
                // to drain.
                this.SetLoadData(LoadStatus.LoadEnemyArmor);
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadEnemyArmor && endFlag)
            {
                this.SetLoadData(LoadStatus.LoadEnemyAbility);
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadEnemyAbility && endFlag)
            {
                this.SetLoadData(LoadStatus.LoadEnemyArmorIcon);
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadEnemyArmorIcon && endFlag)
            {
                Debug.Log("LoadEnd : LoadStatus.LoadWaveResource ");
                // Enemy enhancement objects are built the same way as the party's. Enemies reach
                // the controller only later, through CreateWave.
                for (int i = 0; i < this.refWaveEnemy.Length; ++i)
                {
                    CharaAsset charaAsset = this.refWaveEnemy[i].value.GetCharaAsset();

                    if (charaAsset.CharaDataAsset.armorData != null && charaAsset.CharaDataAsset.armorData.enhancedArmorId > 0)
                    {
                        var obj = GameObject.Instantiate(charaAsset.tempEnhancedArmorObject.value).GetComponent<BattleEnhancedArmorData>();
                        obj.transform.SetParent(refWaveEnemy[i].value.transform);
                        obj.Init(charaAsset.CharaDataAsset.armorData.enhancedArmorType, charaAsset.CharaDataAsset.armorData.enhancedArmorValueX, charaAsset.CharaDataAsset.armorData.enhancedArmorValueY, charaAsset.CharaDataAsset.armorData.enhancedArmorJamId);
                        charaAsset.SetEnhancedArmorData(obj);
                    }

                    if (charaAsset.CharaDataAsset.abilityData != null && charaAsset.CharaDataAsset.abilityData.enhancedAbilityId > 0)
                    {
                        var obj = GameObject.Instantiate(charaAsset.tempEnhancedAbilityObject.value).GetComponent<BattleEnhancedAbilityData>();
                        obj.transform.SetParent(refWaveEnemy[i].value.transform);
                        obj.Init(charaAsset.CharaDataAsset.abilityData.enhancedAbilityType, charaAsset.CharaDataAsset.abilityData.enhancedAbilityValueX, charaAsset.CharaDataAsset.abilityData.enhancedAbilityValueY, charaAsset.CharaDataAsset.abilityData.enhancedAbilityJamId);
                        obj.playId = charaAsset.CharaDataAsset.abilityData.enhancedAbilityPlayId;
                        obj.playValue = charaAsset.CharaDataAsset.abilityData.enhancedAbilityPlayValue;
                        charaAsset.SetEnhancedAbilityData(obj);
                    }
                }
                this.AddLoadEndCount();

                this.SetLoadData(LoadStatus.LoadWaveResource);
            }
            else if (this.loadStatus == LoadStatus.LoadWaveResource && endFlag)
            {
                this.SetLoadData( LoadStatus.LoadWaveIcon );
                this.AddLoadEndCount();
            }
            else if (this.loadStatus == LoadStatus.LoadWaveIcon && endFlag)
            {
                Debug.Log("LoadEnd : LoadStatus.LoadWaveIcon ");

                // Activated now that every asset of the wave has loaded.
                this.tbcManager.gameObject.SetActive(true);

                // A boss wave cannot finish yet. CheckAndPlayBGM has just queued the boss clip, so
                // the step moves to LoadBGMBoss to start that queue. The return skips the checks
                // below for this frame.
                bool isBossWave = this.CheckAndPlayBGM();
                if (isBossWave)
                {
                    this.SetLoadData(LoadStatus.LoadBGMBoss);
                    return;
                }
                else
                {
                    // Without a boss the step goes straight to End. The End check below runs in
                    // this same frame with the endFlag already computed.
                    this.loadStatus = LoadStatus.End;
                    if (firstLoading)
                    {
                        // Only the first load starts the delay before wave creation.
                        timer.Set(0.0f, 100.0f, DEFAULT_TIME, true);
                    }
                    this.AddLoadEndCount();
                }
            }
            // Reached the frame after the boss clip was queued, once the queue reports done.
            if (this.loadStatus == LoadStatus.LoadBGMBoss && endFlag)
            {
                // bossBgm was set by the CheckAndPlayBGM call that led into this step.
                this.tbcManager.PlayBgm( bossBgm.value );

                this.AddLoadEndCount();
                this.loadStatus = LoadStatus.End;
                if (firstLoading)
                {
                    timer.Set(0.0f, 100.0f, DEFAULT_TIME, true);
                }
            }
            // Waits for the timer, then hands the loaded enemies to the controller, hides the
            // loading camera and goes idle. Only the first load starts the timer; later waves
            // reach this point without calling Set again.
            if (this.loadStatus == LoadStatus.End && endFlag )
            {
                timer.Update(Time.deltaTime);
                if (timer.IsEnd())
                {
                    firstLoading = false;
                    this.tbcManager.CreateWave( this.refWaveEnemy );

                    this.camera.gameObject.SetActive(false);
                    this.SetLoadData(LoadStatus.Wait);
                }
            }
        }

        /// <summary>
        /// Sets the step, queues its requests and calls Start on the load manager. The matching
        /// branch of UpdateLoadStatus uses the results once IsLoadEnd is true. Steps that repeat
        /// per character queue one slot per call and advance loadStepCount.
        /// </summary>
        void SetLoadData(LoadStatus loadStatus)
        {
            this.loadStatus = loadStatus;

            if (loadStatus == LoadStatus.LoadConst)
            {
                Debug.Log("LoadStart : LoadStatus.LoadConst ");

                // New Reference objects on every start, so prefab values from an earlier battle
                // are not carried over.
                tbcObject            = new Reference<GameObject>();
                jamManagerObject = new Reference<GameObject>();
                skillManagerObject   = new Reference<GameObject>();
                bgmManagerObject     = new Reference<GameObject>();
                effectiveIconManagerObject = new Reference<GameObject>();

                // With a scene instance, its GameObject is used as the clone template and no
                // battle prefab is queued.
                if (melnoZaManager != null)
                {
                    tbcObject.value = this.melnoZaManager.gameObject;
                }
                else
                {
                    this.loadManager.AddGameObject(this.tbcObject, BattlePrefabPaths.BattleMain());
                }

                this.loadManager.AddGameObject(this.effectiveIconManagerObject, BattlePrefabPaths.EffectiveIconManager());
                this.loadManager.AddGameObject(this.jamManagerObject, BattlePrefabPaths.BattleJamManager());
                this.loadManager.AddGameObject(this.skillManagerObject, BattlePrefabPaths.BattleSkillManager());
                this.loadManager.AddGameObject(this.bgmManagerObject, BattlePrefabPaths.BattleBgmManager());

                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadBGMStage )
            {
                Debug.Log("LoadStart : LoadStatus.LoadBGMStage ");
                // LoadStageBgm may queue the stage clip, the boss clip, both, or nothing when
                // fixedBgm is set.
                this.LoadStageBgm();
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadPlayerModel)
            {
                Debug.Log("LoadStart : LoadStatus.LoadPlayerModel ");
                bool friendFlag = false;
                if( this.exchangeData.friendChara != null && this.exchangeData.friendChara.friendUserId > 0 )
                {
                    friendFlag = true;
                }

                // The array is created on the first pass only; later passes fill further slots in
                // it.
                if (loadStepCount == 0)
                {
                    refParty = new Reference<Battle.TBC.BattleCharacter>[this.exchangeData.playerDeckChara.Count + (friendFlag ? 1 : 0)];
                }

                // Deck characters take slots 0 to Count-1. The friend is loaded on the pass after
                // them, into the last slot.
                if (this.loadStepCount < this.exchangeData.playerDeckChara.Count)
                {
                    int avaterId = this.exchangeData.playerDeckChara[loadStepCount].charaData.avaterId;
                    // -1 is passed when the character has no skill data.
                    int skillIndex = -1;
                    if (this.exchangeData.playerDeckChara[loadStepCount].charaData.skillData != null)
                    {
                        skillIndex = this.exchangeData.playerDeckChara[loadStepCount].charaData.skillData.skillIndex;
                    }

                    ChildrenAssetLoader resources = BattleAvaterSetPath.AvaterResourceSet(avaterId, skillIndex);
                    // The slot index travels with the bundle so LoadAvaterAssetCallback knows
                    // where to store the model; the avatar ID string becomes the object's name.
                    loadManager.AddBundle(resources, LoadAvaterAssetCallback , this.loadStepCount, avaterId.ToString() );
                }
                else if( friendFlag )
                {
                    int avaterId = this.exchangeData.friendChara.charaData.avaterId;
                    int skillIndex = -1;
                    if (this.exchangeData.friendChara.charaData.skillData != null)
                    {
                        skillIndex = this.exchangeData.friendChara.charaData.skillData.skillIndex;
                    }
                    
                    ChildrenAssetLoader resources = BattleAvaterSetPath.AvaterResourceSet(avaterId, skillIndex);
                    // The friend always goes into the last slot, which the array size reserves for
                    // it.
                    loadManager.AddBundle(resources, LoadAvaterAssetCallback, this.refParty.Length - 1, avaterId.ToString() );
                }

                // Incremented after queueing, so the completion branch compares the number of
                // passes with the slot count.
                this.loadStepCount++;
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadPlayerChara)
            {                
                Debug.Log("LoadStart : LoadStatus.LoadPlayerChara ");
                // Each pass initialises a character created by the model step before queueing its
                // character bundle, so the model step must have completed for every slot.
                if (this.loadStepCount < this.exchangeData.playerDeckChara.Count)
                {
                    int index = this.loadStepCount;

                    this.refParty[index].value.GetCharaAsset().InitStageData(this.exchangeData.stageData);
                    this.refParty[index].value.GetCharaAsset().InitPlayer(this.exchangeData.playerDeckChara[index]);
                    this.refParty[index].value.SetData( this.refParty[index].value.GetCharaAsset(), avaterCount);
                    avaterCount++;  // インデックスを進めないとスプライトが取れなくなる

                    // The character bundle is chosen by characterCardId rather than by avatar ID.
                    // LoadCharaAssetCallback adds its sprites to the CharaAsset of this slot.
                    int charaId = this.exchangeData.playerDeckChara[index].characterCardId;
                    ChildrenAssetLoader resources = BattleAvaterSetPath.CharaResourceSet(charaId);
                    loadManager.AddBundle(resources, LoadCharaAssetCallback, index, string.Empty);
                }
                else if( this.exchangeData.friendChara != null && this.exchangeData.friendChara.friendUserId > 0 )
                {
                    this.refParty[this.refParty.Length - 1].value.GetCharaAsset().InitStageData(this.exchangeData.stageData);
                    this.refParty[this.refParty.Length - 1].value.GetCharaAsset().InitFriend(this.exchangeData.friendChara);
                    this.refParty[this.refParty.Length - 1].value.SetData( this.refParty[this.refParty.Length - 1].value.GetCharaAsset(), avaterCount );
                    avaterCount++;  // インデックスを進めないとスプライトが取れなくなる

                    int charaId = this.exchangeData.friendChara.characterCardId;
                    ChildrenAssetLoader resources = BattleAvaterSetPath.CharaResourceSet(charaId);
                    loadManager.AddBundle(resources, LoadCharaAssetCallback, this.refParty.Length - 1, string.Empty);
                }
                this.loadStepCount++;
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadPlayerArmor)
            {
                Debug.Log("LoadStart : LoadStatus.LoadPlayerArmor ");
                // Queues the enhanced-armor prefab for each party member whose armor data has a
                // positive enhancedArmorId.
                for (int i = 0; i < refParty.Length; ++i)
                {
                    CharaAsset charaAsset = refParty[i].value.GetCharaAsset();

                    if (charaAsset.CharaDataAsset.armorData != null && charaAsset.CharaDataAsset.armorData.enhancedArmorId > 0)
                    {
                        // The loaded prefab stays on the CharaAsset until the ArmorIcon completion
                        // branch instantiates it.
                        charaAsset.tempEnhancedArmorObject = new Reference<GameObject>();
                        this.loadManager.AddGameObject(charaAsset.tempEnhancedArmorObject, BattlePrefabPaths.EnhancedArmorPrefab(charaAsset.CharaDataAsset.armorData.enhancedArmorId));
                    }
                }
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadPlayerAbility )
            {
                Debug.Log("LoadStart : LoadStatus.LoadPlayerAbility ");
                for (int i = 0; i < refParty.Length; ++i)
                {
                    CharaAsset charaAsset = refParty[i].value.GetCharaAsset();

                    if (charaAsset.CharaDataAsset.abilityData != null && charaAsset.CharaDataAsset.abilityData.enhancedAbilityId > 0)
                    {
                        charaAsset.tempEnhancedAbilityObject = new Reference<GameObject>();
                        this.loadManager.AddGameObject(charaAsset.tempEnhancedAbilityObject, BattlePrefabPaths.EnhancedAbilityPrefab(charaAsset.CharaDataAsset.abilityData.enhancedAbilityId));
                    }
                }
                this.loadManager.Start(false);
            }
            else if( loadStatus == LoadStatus.LoadPlayerArmorIcon )
            {
                Debug.Log("LoadStart : LoadStatus.LoadPlayerArmorIcon ");
                // Two sprites per enhanced armor, the on and off icons. Both are registered on the
                // CharaAsset before loading, so the References receive their values in place.
                for (int i = 0; i < refParty.Length; ++i)
                {
                    CharaAsset charaAsset = refParty[i].value.GetCharaAsset();

                    if (charaAsset.CharaDataAsset.armorData != null && charaAsset.CharaDataAsset.armorData.enhancedArmorId > 0)
                    {
                        Reference<Sprite> tempSpriteOn = new Reference<Sprite>();
                        charaAsset.AddSprite(CharaAsset.TypeSprite.EnhancedArmorIconON, tempSpriteOn);
                        this.loadManager.AddSprite(tempSpriteOn, BattlePaths.BattleEnhancedArmorIcon(charaAsset.CharaDataAsset.armorData.enhancedArmorMasterId, true), false);

                        Reference<Sprite> tempSpriteOff = new Reference<Sprite>();
                        charaAsset.AddSprite(CharaAsset.TypeSprite.EnhancedArmorIconOFF, tempSpriteOff);
                        this.loadManager.AddSprite(tempSpriteOff, BattlePaths.BattleEnhancedArmorIcon(charaAsset.CharaDataAsset.armorData.enhancedArmorMasterId, false), false);
                    }
                }
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadPlayerResource )
            {
                Debug.Log("LoadStart : LoadStatus.LoadPlayerResource ");
                // Without recovery data this step starts an empty queue and only counts as
                // progress.
                if (this.recoverData != null)
                {
                    var dropData = this.recoverData.stageRecovery.battleItem;
                    if (dropData != null)
                    {
                        foreach(var d in dropData)
                        {
                            Reference<Sprite> sprite = new Reference<Sprite>();
                            loadManager.AddSprite(sprite, BattlePaths.DropItem(d.ItemTypeId, d.ItemId));
                            // The sprite Reference is attached before loading and gets its value
                            // when the queue finishes; each item is also handed to the controller.
                            d.SetIcon(sprite);
                            tbcManager.AddDropItem(d);
                        }
                    }
                }
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadPlayerIcon )
            {
                Debug.Log("LoadStart : LoadStatus.LoadPlayerIcon ");
                // Needs the enhancement objects created by the ArmorIcon completion branch.
                for (int i = 0; i < refParty.Length; ++i)
                {
                    LoadEffectiveIcon(refParty[i].value);
                }
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadWaveModel)
            {
                Debug.Log("LoadStart : LoadStatus.LoadWaveModel ");
                // DoNextWave relies on this check too: loadStepCount is 0 on entry, so the array
                // is rebuilt for the new wave.
                if (this.loadStepCount == 0)
                {
                    this.refWaveEnemy = new Reference<Battle.TBC.BattleCharacter>[this.exchangeData.battleWave.enemies.Count];
                }

                // モデルアセットバンドルの取得
                int index    = this.loadStepCount;
                int avaterId = this.exchangeData.battleWave.enemies[index].charaData.avaterId;
                int skillIndex = -1;
                if (this.exchangeData.battleWave.enemies[index].charaData.skillData != null)
                {
                    skillIndex = this.exchangeData.battleWave.enemies[index].charaData.skillData.skillIndex;
                }
                ChildrenAssetLoader resources = BattleAvaterSetPath.AvaterResourceSet(avaterId, skillIndex);
                // The final true marks the bundle as an enemy, so the callback stores it in
                // refWaveEnemy.
                loadManager.AddBundle(resources, LoadAvaterAssetCallback, index, avaterId.ToString() , true);

                this.loadStepCount++;
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadEnemyChara)
            {
                Debug.Log("LoadStart : LoadStatus.LoadEnemyChara ");
                // All enemies are initialised in one pass, unlike the per-slot player character
                // step.
                for (int i = 0; i < this.exchangeData.battleWave.enemies.Count; ++i)
                {
                    var cAsset = this.refWaveEnemy[i].value.GetCharaAsset();
                    cAsset.InitStageData(this.exchangeData.stageData);
                    cAsset.InitEnemy(this.exchangeData.battleWave.enemies[i]);
                    this.refWaveEnemy[i].value.SetData(cAsset, avaterCount);

                    // A raid boss gets the raid HP from the quest data instead of its normal
                    // initial HP.
                    if( this.refWaveEnemy[i].value.IsBoss && this.exchangeData.questData.battleType == BattleExchangeData.QuestData.BattleType.Raid)
                    {
                        this.refWaveEnemy[i].value.SetRaidBossInitialHp( this.exchangeData.questData.raidBossHp );
                    }

                    // The running avatar index continues from the party, e.g. 4 party members
                    // leave it at 4 for the first enemy.
                    this.avaterCount++;
                }
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadEnemyArmor)
            {
                Debug.Log("LoadStart : LoadStatus.LoadEnemyArmor ");
                for (int i = 0; i < refWaveEnemy.Length; ++i)
                {
                    CharaAsset charaAsset = refWaveEnemy[i].value.GetCharaAsset();

                    if (charaAsset.CharaDataAsset.armorData != null && charaAsset.CharaDataAsset.armorData.enhancedArmorId > 0)
                    {
                        charaAsset.tempEnhancedArmorObject = new Reference<GameObject>();
                        this.loadManager.AddGameObject(charaAsset.tempEnhancedArmorObject, BattlePrefabPaths.EnhancedArmorPrefab(charaAsset.CharaDataAsset.armorData.enhancedArmorId));
                    }
                }
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadEnemyAbility )
            {
                Debug.Log("LoadStart : LoadStatus.LoadEnemyAbility ");
                for (int i = 0; i < refWaveEnemy.Length; ++i)
                {
                    CharaAsset charaAsset = refWaveEnemy[i].value.GetCharaAsset();

                    if (charaAsset.CharaDataAsset.abilityData != null && charaAsset.CharaDataAsset.abilityData.enhancedAbilityId > 0)
                    {
                        charaAsset.tempEnhancedAbilityObject = new Reference<GameObject>();
                        this.loadManager.AddGameObject(charaAsset.tempEnhancedAbilityObject, BattlePrefabPaths.EnhancedAbilityPrefab(charaAsset.CharaDataAsset.abilityData.enhancedAbilityId));
                    }
                }
                this.loadManager.Start(false);
            }
            else if( loadStatus == LoadStatus.LoadEnemyArmorIcon )
            {
                Debug.Log("LoadStart : LoadStatus.LoadEnemyArmorIcon ");
                for (int i = 0; i < refWaveEnemy.Length; ++i)
                {
                    CharaAsset charaAsset = refWaveEnemy[i].value.GetCharaAsset();

                    if (charaAsset.CharaDataAsset.armorData != null && charaAsset.CharaDataAsset.armorData.enhancedArmorId > 0)
                    {
                        Reference<Sprite> tempSpriteOn = new Reference<Sprite>();
                        charaAsset.AddSprite(CharaAsset.TypeSprite.EnhancedArmorIconON, tempSpriteOn);
                        this.loadManager.AddSprite(tempSpriteOn, BattlePaths.BattleEnhancedArmorIcon(charaAsset.CharaDataAsset.armorData.enhancedArmorMasterId, true), false);

                        Reference<Sprite> tempSpriteOff = new Reference<Sprite>();
                        charaAsset.AddSprite(CharaAsset.TypeSprite.EnhancedArmorIconOFF, tempSpriteOff);
                        this.loadManager.AddSprite(tempSpriteOff, BattlePaths.BattleEnhancedArmorIcon(charaAsset.CharaDataAsset.armorData.enhancedArmorMasterId, false), false);
                    }
                }
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadWaveResource)
            {
                Debug.Log("LoadStart : LoadStatus.LoadWaveResource ");
                // Queues a drop-item icon only for enemies whose dropFlag is set.
                for (int i = 0; i < this.exchangeData.battleWave.enemies.Count; ++i)
                {
                    var refModel      = this.refWaveEnemy[i];
                    var charaAsset    = refModel.value.GetCharaAsset();
                    var battleEnemy   = this.exchangeData.battleWave.enemies[i];
                    ResourceLoad(refModel, charaAsset, battleEnemy);
                    Debug.Log("Load Enemy party : " + refWaveEnemy[i].value.name);
                }
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadWaveIcon )
            {
                Debug.Log("LoadStart : LoadStatus.LoadWaveIcon ");
                // Needs the enemy enhancement objects created when LoadEnemyArmorIcon completed.
                for (int i = 0; i < refWaveEnemy.Length; ++i)
                {
                    LoadEffectiveIcon(refWaveEnemy[i].value);
                }
                this.loadManager.Start(false);
            }
            else if (loadStatus == LoadStatus.LoadBGMBoss )
            {
                // The boss clip was queued by CheckAndPlayBGM just before this step was entered;
                // this only starts the queue.
                Debug.Log("LoadStart : LoadStatus.LoadBGMBoss ");
                this.loadManager.Start(false);
            }
        }

        /// <summary>
        /// Takes effect the next time LoadStageBgm runs, and stays set for every later load.
        /// </summary>
        public void SetFixedBgm( AudioClip bgm)
        {
            fixedBgm = bgm;
        }

        /// <summary>
        /// Dos the battle start.
        /// </summary>
        /// <returns><c>true</c>, if battle start was done, <c>false</c> otherwise.</returns>
        /// <param name="exchangeData">Exchange data.</param>
        /// <param name="onWaveEnd">On wave end.</param>
        /// <param name="onBattleEnd">On battle end.</param>
        public bool DoBattleStart(
            BattleExchangeData exchangeData,
            OnWaveEnd onWaveEnd,
            System.Action onBattleEnd,
            System.Action onRequestFriend = null,
            ExchangeRecoveryData recoverData = null)
        {
            // The return value reports whether loading began; false means a battle is already
            // running.
            if (this.startOnece)
            {
                //ログ表示
                Debug.LogWarning("DoBattleStart : is start onece");
                return false;
            }

            DebugLogTBC.Instance.AddFormat(DebugLogTBC.LogType.Message, string.Format(
                "□クエスト情報\n　クエストタイプ：{0}\n　バトルタイプ：{1}\n　クエスト名：{2}\n　チャプター名：{3}",
                exchangeData.questData.questType,
                exchangeData.questData.battleType,
                exchangeData.questData.questName,
                exchangeData.questData.chapterName));

            // The audio player is rebuilt here and again in PlayBattleEnd.
            SimpleAudioPlayer.Instance.Remake();

            // Resets the per-battle flags; the slider restarts at 0.
            this.firstLoading = true;
            this.startOnece = true;
            this.slider.value = 0;
            this.recoverData = recoverData;

            //ログ表示
            Debug.Log("DoBattleStart");

            //クエストの名前とチャプターを設置
            this.questName.text   = exchangeData.questData.questName;
            this.chapterName.text = exchangeData.questData.chapterName;

            // パーティリソース確認
            this.battleData.exchangeData = exchangeData;
            this.exchangeData = exchangeData;
            this.onWaveEnd = onWaveEnd;
            this.onRequestFriend = onRequestFriend;
            this.onBattleEnd = onBattleEnd;
            Debug.Log("Load MelnoZa start");

            bool friendFlag = false;
            if( this.exchangeData.friendChara != null && this.exchangeData.friendChara.friendUserId > 0 )
            {
                friendFlag = true;
            }

            // Example: 3 deck characters, a friend and 2 enemies give 11 + 2 × (3 + 1 + 2) = 23.
            maxLoadCount = DefaultMaxLoadCount + (2 * (this.exchangeData.playerDeckChara.Count + (friendFlag ? 1 : 0) + this.exchangeData.battleWave.enemies.Count));

            this.fillImage.gameObject.SetActive(false);

            // Sets loadCount to 0 and tweens the slider to 0 before the first step is queued.
            SetLoadEndCount(0);
            // ロードスタート
            SetLoadData(LoadStatus.LoadConst);

            return true;
        }

        /// <summary>
        /// 
        /// 次のWAVEの呼び出し
        /// 
        /// </summary>
        /// <returns></returns>
        public bool DoNextWave( BattleExchangeData.BattleWaveData waveData , int errorCode = 0)
        {
            // On a non-zero error code the wave is not loaded. The time scale is set back to 1,
            // the dialog is shown, and closing it runs PlayBattleEnd. True is returned in both
            // cases.
            if (errorCode != 0)
            {
                Time.timeScale = 1.0f;
                this.errorDialog.gameObject.SetActive(true);
                errorDialog.PlayErrorDialog(errorCode, PlayBattleEnd);
                return true;
            }

            //ログ表示
            Debug.Log("DoNextWave");

            // A null wave is only logged; the previous battleWave stays and its enemies are loaded
            // again.
            if (waveData == null)
            {
                Debug.LogError("BattleWaveData is null");
            }
            else
            {
                this.exchangeData.battleWave = waveData;
            }

            // TBCアセットを破棄
            this.tbcManager.ClearWave();

            // 前模型破棄
            if (refWaveEnemy != null)
            {
                // The previous wave's enemy models and their material instances are destroyed
                // before the new ones load.
                foreach (var battleChara in refWaveEnemy)
                {
                    if (battleChara != null)
                    {
                        if (battleChara.value == null)
                        {
                            continue;
                        }
                        Renderer[] ren = battleChara.value.gameObject.GetComponentsInChildren<Renderer>();
                        foreach (var r in ren)
                        {
                            if (r != null && r.materials != null)
                            {
                                foreach (var mat in r.materials)
                                {
                                    DestroyImmediate(mat);
                                }
                            }
                        }
                    }

                    DestroyImmediate(battleChara.value.gameObject);
                    battleChara.value = null;
                }
                refWaveEnemy = null;
            }
            // Lets the unload reclaim assets held only by the destroyed models.
            Resources.UnloadUnusedAssets();

            // Queues the boss clip now if the new wave has a boss, or replays the stage BGM if the
            // previous wave was a boss wave.
            this.CheckAndPlayBGM();
            // The player steps are not repeated; loading restarts at the enemy models, and
            // loadStepCount is still 0 from the last enemy load.
            SetLoadData(LoadStatus.LoadWaveModel);

            return true;
        }

        private bool CheckAndPlayBGM()
        {
            // Returns whether the current wave holds a boss. Enemies without charaData are
            // skipped; when several enemies are bosses, the last one's avatar ID picks the BGM.
            int bossBgmId = -1;
            bool isBossBattle = false;
            foreach (var e in this.exchangeData.battleWave.enemies)
            {
                if (e.charaData == null)
                {
                }
                else if (e.bossFlag)
                {
                    isBossBattle = true;
                    bossBgmId = e.charaData.avaterId;
                }
            }

            // ★ﾎﾞｽBGmを適用
            if (isBossBattle )
            {
                // Clearing the flag makes the next normal wave play the stage clip again.
                this.isStageBgm = false;
                LoadBossBgm(bossBgmId);
            }
            else
            {
                // ステージBGMを適用
                if (this.isStageBgm == false)
                {
                    // The stage clip is played only when switching from a boss wave or on first
                    // use; consecutive normal waves leave it running.
                    this.isStageBgm = true;
                    this.tbcManager.PlayBgm(this.stageBgm.value);
                }
            }
            return isBossBattle;
        }

        /// <summary>
        /// Dos the continue.
        /// </summary>
        /// <returns>The continue.</returns>
        /// <param name="faild">If set to <c>true</c> faild.</param>
        public bool DoContinue(bool faild = false, int errorCode = 0)
        {
            // Same error handling as DoNextWave; otherwise it tells the controller whether the
            // continue failed. Always returns true.
            if (errorCode != 0)
            {
                Time.timeScale = 1.0f;
                this.errorDialog.gameObject.SetActive(true);
                errorDialog.PlayErrorDialog(errorCode, PlayBattleEnd);
            }
            else if (faild)
            {
                this.tbcManager.OnContinueFaild();
            }
            else
            {
                this.tbcManager.OnContinuePlay();
            }

            return true;
        }

        /// <summary>
        /// Dos the friend result.
        /// </summary>
        /// <returns>The friend result.</returns>
        /// <param name="friendResult">Friend result.</param>
        public bool DoFriendResult(BattleExchangeFriendResultData friendResult, int errorCode = 0)
        {
            // Error code first, otherwise the friend result is passed to the controller; always
            // returns true.
            if (errorCode != 0)
            {
                Time.timeScale = 1.0f;
                this.errorDialog.gameObject.SetActive(true);
                errorDialog.PlayErrorDialog(errorCode, PlayBattleEnd);
            }
            else
            {
                this.tbcManager.OnFriendResult(friendResult);
            }
            return true;
        }

        /// <summary>
        /// Dos the result.
        /// </summary>
        /// <returns>The result.</returns>
        /// <param name="resultData">Result data.</param>
        public bool DoResult(BattleExchangeResultData resultData, int errorCode = 0)
        {
            // Error code first, otherwise the result data goes to the controller's result UI;
            // always returns true.
            if (errorCode != 0)
            {
                Time.timeScale = 1.0f;
                this.errorDialog.gameObject.SetActive(true);
                errorDialog.PlayErrorDialog(errorCode, PlayBattleEnd);
            }
            else
            {
                this.tbcManager.OnResultUI(resultData);
            }
            return true;
        }

        /// <summary>
        /// フレンド申請コール
        /// </summary>
        public void PlayRequestFriend()
        {
            // Runs the callback given to DoBattleStart, whose parameter defaults to null.
            this.onRequestFriend();
        }

        /// <summary>
        /// コールデータ送信
        /// </summary>
        /// <param name="exchangeCallData">Exchange call data.</param>
        public void PlayCall(ExchangeCallData exchangeCallData)
        {
            // Every call data, whether built by the controller or by the overload below, goes
            // through onWaveEnd.
            this.onWaveEnd.Invoke(exchangeCallData);
        }

        /// <summary>
        /// call data
        /// </summary>
        /// <param name="callType"></param>
        public void PlayCall(ExchangeCallData.CallType callType)
        {
            if (this.onWaveEnd == null)
            {
                Debug.LogError("none set onWaveEnd callback");
                return;
            }

            // Builds call data with only the call type set; the blob is logged as it comes from
            // the constructor.
            ExchangeCallData preData = new ExchangeCallData();
            Debug.Log(string.Format("CallType:{0}\nBlob={1}", callType, preData.returnInfomationBlob));
            preData.calltype = callType;
            this.PlayCall(preData);
        }


        /// <summary>
        /// バトル終了
        /// </summary>
        public void PlayBattleEnd()
        {
            // Without a callback it only logs and returns, without rebuilding the audio or showing
            // the fill image.
            if (this.onBattleEnd == null)
            {
                Debug.LogError("none set onBattleEnd callback");
                return;
            }

            SimpleAudioPlayer.Instance.Remake();

            this.fillImage.gameObject.SetActive(true);
            this.onBattleEnd.Invoke();
        }

        /// <summary>
        /// リソースロード
        /// </summary>
        /// <param name="refBattleChara">Battle chara.</param>
        /// <param name="charaAsset">Chara asset.</param>
        /// <param name="enemyData">Enemy data.</param>
        void ResourceLoad(Reference<Battle.TBC.BattleCharacter> refBattleChara, CharaAsset charaAsset, BattleExchangeData.EnemyData enemyData )
        {
            // Only an enemy whose dropFlag is set gets an icon. The sprite is registered on its
            // CharaAsset and queued by drop item type and ID.
            if (enemyData.dropFlag)
            {
                Reference<Sprite> sprite = new Reference<Sprite>();
                charaAsset.AddSprite(CharaAsset.TypeSprite.ItemIcon, sprite);
                loadManager.AddSprite(sprite, BattlePaths.DropItem(enemyData.dropItemTypeId,enemyData.dropItemId) );
            }
        }

        /// <summary>
        /// ステージBGMのロード
        /// </summary>
        void LoadStageBgm()
        {
            // A fixed clip replaces the lookup entirely, and this early return also skips the boss
            // clip queueing below.
            if (this.fixedBgm != null)
            {
                stageBgm = new Reference<AudioClip>();
                stageBgm.value = fixedBgm;
                return;
            }

            // The stage BGM ID is chosen in this order: an event BGM for a non-Normal battle type,
            // then the stage's own BGM, then ID 1. Example: a Raid battle with no eventBgmList
            // entry falls through to stageBgmList by stageId.
            int stageBgmId = -1;

            int bossBgmId = -1;
            bool isBossBattle = false;
            foreach (var e in this.exchangeData.battleWave.enemies)
            {
                // Unlike CheckAndPlayBGM, this loop reads charaData without skipping enemies whose
                // charaData is null.
                if (e.bossFlag)
                {
                    isBossBattle = true;
                    bossBgmId = e.charaData.avaterId;
                }
            }

            // ★ﾎﾞｽBGmを適用
            if (isBossBattle)
            {
                LoadBossBgm(bossBgmId);
            }
            // stageBgm is kept from an earlier load unless RemoveAll cleared it; a clip is queued
            // only when it is missing.
            if (this.stageBgm == null)
            {
                // バトルタイプのBGMがあれば、フォースBGM
                if (this.battleData.exchangeData.questData.battleType != BattleExchangeData.QuestData.BattleType.Normal)
                {
                    // The battle type's integer value is matched against eventId.
                    var bgmEvent = this.bgmManager.eventBgmList.Find(data => data.eventId == (int)this.battleData.exchangeData.questData.battleType);
                    if (bgmEvent == null)
                    {
                        Debug.LogWarning(string.Format("battleType bgm is null : type={0}", this.battleData.exchangeData.questData.battleType));
                    }
                    else
                    {
                        Debug.Log(string.Format("create bgm battleType : stageId={0}", this.battleData.exchangeData.questData.battleType));
                        stageBgmId = bgmEvent.bgmId;
                    }
                }

                if (stageBgmId < 0)
                {
                    var bgmEvent = this.bgmManager.stageBgmList.Find(data => data.stageId == this.battleData.exchangeData.stageData.stageId);
                    if (bgmEvent == null)
                    {
                        Debug.LogWarning(string.Format("stageId bgm is null : stageId={0}", this.battleData.exchangeData.stageData.stageId));
                    }
                    else
                    {
                        Debug.Log(string.Format("create bgm stageBgmId : stageId={0}", this.battleData.exchangeData.stageData.stageId));
                        stageBgmId = bgmEvent.bgmId;
                    }
                }

                if (stageBgmId < 0)
                {
                    Debug.LogError(string.Format("none bgm"));
                    // Falls back to ID 1 after logging the error, so a stage clip is always queued
                    // on this path.
                    stageBgmId = 1;
                }

                stageBgm = new Reference<AudioClip>();
                // Queued but not started; the calling step starts the load manager.
                this.loadManager.AddAudioClip(stageBgm, BattlePaths.GetNormalBgm(stageBgmId), false);
            }
        }

        /// <summary>
        /// ボスBGMのロード
        /// </summary>
        void LoadBossBgm( int avaterID )
        {
            // The boss BGM ID is looked up by avatar ID in normalBossBgmList, then
            // bgmManager.baseBossBgmId is used, then 1.
            int bossBgmId = -1;
            var bossBgmMaster = this.bgmManager.normalBossBgmList.Find(data => data.avaterId == avaterID );
            if (bossBgmMaster == null)
            {
                Debug.Log(string.Format("avaterID bgm is null : type={0}", avaterID ));
            }
            else
            {
                bossBgmId = bossBgmMaster.bgmId;
            }

            // アバターが見つからなかった場合はデフォルに
            if (bossBgmId < 0)
            {
                Debug.Log(string.Format("default boss bgm", avaterID));
                bossBgmId = this.bgmManager.baseBossBgmId;
            }

            // Example: an avatar with no list entry and a baseBossBgmId of 0 ends with ID 1.
            if (bossBgmId <= 0)
            {
                bossBgmId = 1;
            }

            // Each call makes a new Reference, replacing any clip queued by an earlier call.
            bossBgm = new Reference<AudioClip>();
            this.loadManager.AddAudioClip(bossBgm, BattlePaths.GetBossBgm(bossBgmId), false);
        }

        /// <summary>
        /// エフェクティブアイコンの取得
        /// </summary>
        /// <param name="chara"></param>
        private void LoadEffectiveIcon(Battle.TBC.BattleCharacter chara)
        {
            // Gathers every effective-icon resource ID a character can show: from its enhanced
            // armor and ability, the jams those reference, and its skill and the skill's jam. Each
            // ID is queued through the overload below. The enhancement data exists only after the
            // ArmorIcon completion branches, so this must run later. SetResource then gives the
            // enhancement data the effectiveIconManager.
            List<int> resourceIdList = new List<int>();

            // 強化アーマーの取得
            if (chara.GetCharaAsset().EnhancedArmorData != null && chara.GetCharaAsset().EnhancedArmorData.id > 0)
            {
                chara.GetCharaAsset().EnhancedArmorData.GetResourceIdList(ref resourceIdList);
                foreach (int resource in resourceIdList)
                {
                    LoadEffectiveIcon(resource);
                }

                // The same list is passed in again to collect jam IDs.
                chara.GetCharaAsset().EnhancedArmorData.GetJamIdList(ref resourceIdList);
                foreach (int jamId in resourceIdList)
                {
                    // Jam IDs with no master data are skipped.
                    var jamBase = this.jamManager.GetBattleJamDataBase(jamId);
                    if (jamBase == null)
                    {
                        continue;
                    }
                    foreach (var spr in jamBase.spriteList)
                    {
                        LoadEffectiveIcon(spr.resourceId);
                    }
                }
                chara.GetCharaAsset().EnhancedArmorData.SetResource(effectiveIconManager);
            }

            // 強化アビリティの取得
            if (chara.GetCharaAsset().EnhancedAbilityData != null && chara.GetCharaAsset().EnhancedAbilityData.id > 0)
            {
                chara.GetCharaAsset().EnhancedAbilityData.GetResourceIdList(ref resourceIdList);
                foreach (int resource in resourceIdList)
                {
                    LoadEffectiveIcon(resource);
                }

                chara.GetCharaAsset().EnhancedAbilityData.GetJamIdList(ref resourceIdList);
                foreach (int jamId in resourceIdList)
                {
                    var jamBase = this.jamManager.GetBattleJamDataBase(jamId);
                    if (jamBase == null)
                    {
                        continue;
                    }
                    foreach (var spr in jamBase.spriteList)
                    {
                        LoadEffectiveIcon(spr.resourceId);
                    }
                }
                chara.GetCharaAsset().EnhancedAbilityData.SetResource(effectiveIconManager);
            }

            // エフェクティブアイコンの設定
            if (this.skillManager != null && chara.SkillEffectiveId > 0)
            {
                // A skill ID of 0 or less, or no skill manager, skips the skill icons entirely.
                var skillBase = this.skillManager.GetBattleSkillDataBase(chara.SkillEffectiveId);
                if( skillBase != null)
                {
                    if( skillBase.spriteList != null )
                    {
                        foreach (var spr in skillBase.spriteList)
                        {
                            LoadEffectiveIcon(spr.resourceId);
                        }
                    }

                    // ジャムがスキルに張ってある場合
                    int jamId = chara.SkillEffectiveJamId;
                    // A jam attached to the skill adds that jam's sprites as well.
                    if (jamId > 0)
                    {
                        var jamBase = this.jamManager.GetBattleJamDataBase(jamId);
                        if (jamBase != null)
                        {
                            foreach (var spr in jamBase.spriteList)
                            {
                                LoadEffectiveIcon(spr.resourceId);
                            }
                        }
                    }
                }
            }
        }

        private void LoadEffectiveIcon( int resourceId )
        {
            // Queues the icon and text sprites for one resource ID, unless effectiveIconManager
            // already marks it loaded. An unknown ID is logged and skipped. Both References go to
            // SetSprite before the queue starts, so they receive their values when it finishes.
            var data = this.effectiveIconManager.GetResourceData( resourceId );
            if( data == null )
            {
                Debug.LogError("None effectiveIconManager [effective icon data] : resourceId = " + resourceId);
                return;
            }

            // アイコンが読込済みでないかチェック
            if (data.isLoad)
            {
                return ;
            }

            Reference<Sprite> icon = new Reference<Sprite>();
            Reference<Sprite> txt = new Reference<Sprite>();

            this.loadManager.AddSprite(icon, BattlePaths.GetEnhancedIconPath(data.iconId), false);
            this.loadManager.AddSprite(txt, BattlePaths.GetEnhancedTxtPath(data.stringId), false);

            this.effectiveIconManager.SetSprite(resourceId, icon, txt);
        }

        //! アバタのアセットバンドルロードコールバック
        public void LoadAvaterAssetCallback(BattleLoadManager.AssetBundleStack bundleStack)
        {
            // Called by the load manager when an avatar bundle finishes. bundleStack.id is the
            // slot index chosen in SetLoadData and isEnemy picks the array, so the slot's
            // Reference is created here. The model is instantiated hidden, named after the avatar
            // ID string and parented to this object; the optional sprites found in the bundle go
            // into a fresh CharaAsset.
            Battle.TBC.BattleCharacter bChara;
            if (bundleStack.isEnemy)
            {
                this.refWaveEnemy[bundleStack.id] = new Reference<Battle.TBC.BattleCharacter>();
                GameObject obj = (GameObject)bundleStack.bundleOperation.LoadAsset("Model");
                this.refWaveEnemy[bundleStack.id].value = GameObject.Instantiate(obj).GetComponent<Battle.TBC.BattleCharacter>();
                bChara = this.refWaveEnemy[bundleStack.id].value;
            }
            else
            {
                this.refParty[bundleStack.id] = new Reference<Battle.TBC.BattleCharacter>();
                GameObject obj = (GameObject)bundleStack.bundleOperation.LoadAsset("Model");
                this.refParty[bundleStack.id].value = GameObject.Instantiate(obj).GetComponent<Battle.TBC.BattleCharacter>();
                bChara = this.refParty[bundleStack.id].value;
            }

            bChara.ToggleRendering(false);
            bChara.name = bundleStack.name;
            bChara.transform.SetParent(this.transform);

            CharaAsset asset = new CharaAsset();
            // A sprite missing from the bundle is simply not added; the names must match the
            // bundle's asset names.
            Sprite skillName = bundleStack.bundleOperation.LoadSprite( "SKillName" );
            if( skillName != null )
            {
                asset.AddSprite( CharaAsset.TypeSprite.SkillName, new Reference<Sprite>(skillName));
            }
            Sprite smallCutinBg = bundleStack.bundleOperation.LoadSprite("SmallCutinBg");
            if (smallCutinBg != null)
            {
                asset.AddSprite(CharaAsset.TypeSprite.SmallCutinBg, new Reference<Sprite>(smallCutinBg));
            }
            Sprite smallCutinChara = bundleStack.bundleOperation.LoadSprite("SmallCutinChara");
            if (smallCutinChara != null)
            {
                asset.AddSprite(CharaAsset.TypeSprite.SmallCutinChara, new Reference<Sprite>(smallCutinChara));
            }
            Sprite atbIcon = bundleStack.bundleOperation.LoadSprite("StatusIcon");
            if (atbIcon != null)
            {
                asset.AddSprite(CharaAsset.TypeSprite.StatusAvater, new Reference<Sprite>(atbIcon));
            }
            Sprite atbName = bundleStack.bundleOperation.LoadSprite("StatusName");
            if (atbName != null)
            {
                asset.AddSprite(CharaAsset.TypeSprite.CharaName, new Reference<Sprite>(atbName));
            }
            Sprite tlIcon = bundleStack.bundleOperation.LoadSprite("TimelineIcon");
            if (tlIcon != null)
            {
                asset.AddSprite(CharaAsset.TypeSprite.TimeLineIcon, new Reference<Sprite>(tlIcon));
            }

            bChara.SetCharaAsset(asset);
        }

        //! キャラのアセットバンドルロードコールバック
        public void LoadCharaAssetCallback(BattleLoadManager.AssetBundleStack bundleStack)
        {
            // Adds the character bundle's sprites to the CharaAsset that LoadAvaterAssetCallback
            // made for the same slot, so the model step must have finished for that slot.
            Reference<Battle.TBC.BattleCharacter> bChara;
            if (bundleStack.isEnemy)
            {
                bChara = this.refWaveEnemy[bundleStack.id];
            }
            else
            {
                bChara = this.refParty[bundleStack.id];
            }

            CharaAsset asset = bChara.value.GetCharaAsset();
            Sprite cutinChara = bundleStack.bundleOperation.LoadSprite("CutinChara");
            if(cutinChara != null)
            {
                asset.AddSprite(CharaAsset.TypeSprite.CutinChara, new Reference<Sprite>(cutinChara));
            }
            Sprite charaIcon = bundleStack.bundleOperation.LoadSprite("CardIcon");
            if (charaIcon != null)
            {
                asset.AddSprite(CharaAsset.TypeSprite.CharaIcon, new Reference<Sprite>(charaIcon));
            }
            Sprite specialAttackIcon = bundleStack.bundleOperation.LoadSprite("SpecialAttackChara");
            if (specialAttackIcon != null)
            {
                asset.AddSprite(CharaAsset.TypeSprite.SpecialAttackIcon, new Reference<Sprite>(specialAttackIcon));
            }
        }

        //! ロード終了カウント
        private void AddLoadEndCount()
        {
            // Each finished step adds one to the count and retargets the slider.
            this.loadCount++;
            SetLoadEndCount(this.loadCount);
        }

        private void SetLoadEndCount(int count)
        {
            this.loadCount = count;
            Debug.Log("loadCount = " + this.loadCount);

            // Guards the division; before DoBattleStart computes the total, the slider is set
            // straight to 0.
            if (this.maxLoadCount == 0)
            {
                this.slider.value = 0;
            }
            else
            {
                // Example: 7 finished steps of 23 give about 0.30.
                float value = (float)this.loadCount / (float)this.maxLoadCount;
                // Tweened over 0.15 seconds instead of being set directly.
                this.slider.DOValue(value, 0.15f);
            }
        }

        /// <summary>
        /// テスト用
        /// 
        /// TBCを返す
        /// </summary>
        /// <returns>The TBC manager.</returns>
        public Battle.TBC.melnoZaManager GetTBCManager()
        {
            // Returns the controller clone, which is null until LoadConst completes and after
            // RemoveAll.
            return this.tbcManager;
        }
    }
}
