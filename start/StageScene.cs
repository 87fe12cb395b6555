using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Battle;
using Battle.TBC;
using MelnoZa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// A battle's stage scene (each name of GameDefine.StageSceneName; the stages differ in art only) as the battle
    /// code finds it: "TBCExchangeManager" with its loading view and error dialog, and under it the battle, whose
    /// copy it runs: melnoZaManager with the timeline, the field (BattleScene, its managers, cameras, cut-scenes and
    /// the characters' slots) and the HUD (command buttons, party status, pause, continue and result menus). Also
    /// the prefabs that the battle loads from bundles: the managers of BattleConstData, the character model ("Model"
    /// in each avatar bundle) and the armament and ability effects. The components' serialized references are filled
    /// blank by the engine stand-in; the tables say what a prefab would have set beyond that.
    /// </summary>
    public static class StageScene
    {
        /// <summary>"path: components" of the scene's objects, made before the blank fill.</summary>
        private static readonly string[] Objects =
        {
            "TBCExchangeManager: MelnoZa.TBCExchangeManager MelnoZa.BattleData",
            "TBCExchangeManager/MelnoZa: Battle.TBC.melnoZaManager MelnoZa.MelnoZaDefaultLoadAsset",
            "TBCExchangeManager/MelnoZa/Field: MelnoZa.BattleScene MelnoZa.FieldFormat MelnoZa.NewCameraManager MelnoZa.EnemyStatusManager MelnoZa.BattleSeManager MelnoZa.BattleEnhancedSubArmor MelnoZa.BattleItemManager MelnoZa.GeneralParticles MelnoZa.ContiguousManager",
            "TBCExchangeManager/MelnoZa/Field/MainCamera: MelnoZa.NewCamera", "TBCExchangeManager/MelnoZa/Field/SkillCamera: MelnoZa.NewCamera",
            "TBCExchangeManager/MelnoZa/Field/MainCamera/Lens: Camera", "TBCExchangeManager/MelnoZa/Field/SkillCamera/Lens: Camera",
            "TBCExchangeManager/MelnoZa/Field/MainCamera/Lens/EnemySelector: Battle.TBC.EnemyTargetSelector BoxCollider",
            "TBCExchangeManager/MelnoZa/Field/PlayerBase/CameraLeft", "TBCExchangeManager/MelnoZa/Field/PlayerBase/CameraRight", "TBCExchangeManager/MelnoZa/Field/PlayerBase/CameraExtension",
            "TBCExchangeManager/MelnoZa/Field/Cutscenes: MelnoZa.CutsceneManager",
            "TBCExchangeManager/MelnoZa/Field/Cutscenes/Entry: MelnoZa.CutsceneEntry Animator MelnoZa.CutsceneEventsReceiver",
            "TBCExchangeManager/MelnoZa/Field/Cutscenes/NextWave: MelnoZa.CutsceneNextWave Animator MelnoZa.CutsceneEventsReceiver",
            "TBCExchangeManager/MelnoZa/Field/Cutscenes/BossBattle: MelnoZa.CutsceneBossBattle Animator MelnoZa.CutsceneEventsReceiver",
            "TBCExchangeManager/MelnoZa/Field/Cutscenes/BattleWin: MelnoZa.CutsceneBattleWin Animator MelnoZa.CutsceneEventsReceiver",
            "TBCExchangeManager/MelnoZa/Field/Cutscenes/BattleLose: MelnoZa.CutsceneBattleLose Animator MelnoZa.CutsceneEventsReceiver",
            "TBCExchangeManager/MelnoZa/Field/Cutscenes/WaveEnd: MelnoZa.CutsceneWaveEnd Animator MelnoZa.CutsceneEventsReceiver",
            "TBCExchangeManager/MelnoZa/Field/Stage: Kit.Scene.StaticBatchingHelper",
            "TBCExchangeManager/MelnoZa/UI: Canvas GraphicRaycaster MelnoZa.newBattleUIManager",
            "TBCExchangeManager/MelnoZa/UI/Timeline: Battle.TBC.TBCTimeline",
            "TBCExchangeManager/MelnoZa/UI/turnConnect: MelnoZa.TurnConnect", "TBCExchangeManager/MelnoZa/UI/turnConnect/limitRoot/limitText: Text",
            "TBCExchangeManager/MelnoZa/UI/Strings: MelnoZa.StringDirectionManager",
            "TBCExchangeManager/MelnoZa/UI/Damage: RectTransform DamageEffect.DamageNumberManager",
            "TBCExchangeManager/MelnoZa/UI/Config: RectTransform MelnoZa.BattleConfigSetting",
            "TBCExchangeManager/MelnoZa/UI/Config/Auto: Image Toggle", "TBCExchangeManager/MelnoZa/UI/Config/2x: Image Toggle",
            "TBCExchangeManager/MelnoZa/UI/CharaDetail: DetailControlManager", "TBCExchangeManager/MelnoZa/UI/EnemyDetail: DetailControlManager",
            "TBCExchangeManager/MelnoZa/UI/SpecialAttack: Animator MelnoZa.SpecialAttackPlayButton",
            "TBCExchangeManager/MelnoZa/UI/Cutin: MelnoZa.SpecialAttackCutin", "TBCExchangeManager/MelnoZa/UI/Cutin/Animation: Animator",
            "TBCExchangeManager/MelnoZa/UI/Pause: melnoZa.PauseControlManager", "TBCExchangeManager/MelnoZa/UI/Continue: MelnoZa.ContinueControlManager",
            "TBCExchangeManager/MelnoZa/UI/Continue/purchaseScene/purchaseText: Text", "TBCExchangeManager/MelnoZa/UI/Continue/purchaseScene/purchaseSubText: Text",
            "TBCExchangeManager/MelnoZa/UI/Continue/menuOkDialog/dialogText: Text",
            "TBCExchangeManager/MelnoZa/UI/Continue/mainText/mainObjectText/mainMessage: Text", "TBCExchangeManager/MelnoZa/UI/Continue/mainText/mainObjectText/subMessage: Text",
            "TBCExchangeManager/MelnoZa/UI/Continue/continueScene/continueObject",
            "TBCExchangeManager/MelnoZa/UI/Result: melnoZa.ResultControlManager", "TBCExchangeManager/MelnoZa/UI/Result/pageExpItem: melnoZa.ResultExpControl",
            "TBCExchangeManager/MelnoZa/UI/Result/pageExpItem/expPage/userExpGage: Slider", "TBCExchangeManager/MelnoZa/UI/Result/pageExpItem/expPage/userExpText: Text",
            "TBCExchangeManager/MelnoZa/UI/Result/pageExpItem/expPage/userLevelText: Text", "TBCExchangeManager/MelnoZa/UI/Result/pageExpItem/expPage/userNeedText: Text",
            "TBCExchangeManager/MelnoZa/UI/Result/pageExpItem/expPage/expBonus: Text", "TBCExchangeManager/MelnoZa/UI/Result/pageExpItem/itemPage/pageText: Text",
            "TBCExchangeManager/MelnoZa/UI/Result/pageExpItem/itemPage/upPage: Button", "TBCExchangeManager/MelnoZa/UI/Result/pageExpItem/itemPage/downPage: Button",
        };

        /// <summary>
        /// "Class.field = path": references that the blank fill would not make (a second one of a kind, a component on the
        /// owner itself: ".", or under it: "./path").
        /// </summary>
        private static readonly string[] Links =
        {
            "NewCameraManager.mainCamera = MelnoZa/Field/MainCamera", "NewCameraManager.skillCamera = MelnoZa/Field/SkillCamera", "NewCamera.camera = ./Lens",
            "ResultExpControl.secondCharacter = ./secondCharacter", "ResultExpControl.thirdCharacter = ./thirdCharacter",
            "FieldFormat.instancePlayerBase = MelnoZa/Field/PlayerBase", "newBattleUIManager.configButton = MelnoZa/UI/Config",
            "BattleConfigSetting.toggleAuto = MelnoZa/UI/Config/Auto", "BattleConfigSetting.toggle2X = MelnoZa/UI/Config/2x",
            "newBattleUIManager.charaDetailStatus = MelnoZa/UI/CharaDetail", "newBattleUIManager.enemyDetailStatus = MelnoZa/UI/EnemyDetail",
            "SpecialAttackPlayButton.animator = .", "SpecialAttackCutin.animator = MelnoZa/UI/Cutin/Animation",
            "CutsceneEntry.animator = .", "CutsceneNextWave.animator = .", "CutsceneBossBattle.animator = .", "CutsceneBattleWin.animator = .",
            "CutsceneBattleLose.animator = .", "CutsceneWaveEnd.animator = .",
            "ContinueControlManager.purchaseText = ./purchaseScene/purchaseText", "ContinueControlManager.purchaseSubText = ./purchaseScene/purchaseSubText",
            "ContinueControlManager.dialogText = ./menuOkDialog/dialogText", "TurnConnect.limitText = ./limitRoot/limitText",
            "ContinueControlManager.mainObjectText = ./mainText/mainObjectText", "ContinueControlManager.mainMessage = ./mainText/mainObjectText/mainMessage",
            "ContinueControlManager.subMessage = ./mainText/mainObjectText/subMessage", "ContinueControlManager.continueObject = ./continueScene/continueObject",
            "ResultExpControl.userExpGage = ./expPage/userExpGage", "ResultExpControl.userExpText = ./expPage/userExpText", "ResultExpControl.userLevelText = ./expPage/userLevelText",
            "ResultExpControl.userNeedText = ./expPage/userNeedText", "ResultExpControl.expBonus = ./expPage/expBonus", "ResultExpControl.pageText = ./itemPage/pageText",
            "ResultExpControl.upPage = ./itemPage/upPage", "ResultExpControl.downPage = ./itemPage/downPage",
        };

        /// <summary>"Class.field: count [part of the owner that holds them]" of the lists and arrays the code reads by index, a new object each item.</summary>
        private static readonly string[] Lists =
        {
            "newBattleUIManager.partyStatus: 4", "StringDirectionManager.strings: 7", "SelectSkillParty.charaList: 4", "EnemyTarget.targetImgAll: 5",
            "PauseControlManager.itemList: 4", "ContinueControlManager.itemList: 4", "ResultExpControl.itemList: 4 itemPage", "PlayerVisualEnhanced.iconList: 4",
            "EnemyVisualEnhanced.iconList: 4", "DamageObject.instanceNumber: 5",
        };

        /// <summary>Classes whose sprite fields (art the prefab sets, such as a digit's) get blank placeholders named after the field.</summary>
        private static readonly string[] Sprites =
        {
            "DamageObject",
        };

        /// <summary>"Class.field: components" added to the object that a filled reference made.</summary>
        private static readonly string[] Inside =
        {
            "newBattleUIManager.panelBottom: RectTransform Animator", "newBattleUIManager.party: RectTransform", "newBattleUIManager.attributeList: RectTransform",
            "newBattleUIManager.cutoutUpper: RectTransform", "newBattleUIManager.cutoutLower: RectTransform", "newBattleUIManager.enemyInfo: Battle.TBC.UICharacterStatus",
            "newBattleUIManager.skillSkip: Image Button", "newBattleUIManager.enemyDetailButton: RectTransform", "EnemyStatusManager.enemyStatusBase: Battle.Billboard Battle.HPBar",
            "DamageNumberManager.InstancePrefab: DamageEffect.DamageObject", "newBattleUIManager.simpleFadeScreen: CanvasGroup", "HPBar.alignment: MeshRenderer", "HPBar.hpBar: MeshRenderer", "HPBar.spBar: MeshRenderer",
        };

        /// <summary>
        /// "Class.field": lists with an entry for each value of the entries' enum (a kind of hit, armament, sound), or "Class.field: ids"
        /// for each id given (entries keyed by a number), the entry's art a blank object or placeholder of its kind.
        /// </summary>
        private static readonly string[] Kinds =
        {
            "GeneralParticles.hitParticles", "GeneralParticles.armorParticles", "GeneralParticles.abilityParticles", "BattleSeManager.seList",
            "ChainImage.chainDataList", "PlayerEnhancedAnimation.animationData: 0",
        };

        /// <summary>"Class.field": references that the code sets at run time, which the prefab leaves empty.</summary>
        private static readonly string[] Unset =
        {
            "UICharacterStatus.character_data", "HPBar.actor",
        };

        /// <summary>
        /// The animators that the code waits on, "Class.field: states" (field: the animator): an idle state, then each state
        /// "trigger&gt;State seconds [#clip id of a CutsceneStateBehaviour | a behaviour class] [Function@time[:int] clip events]",
        /// played by its trigger or, after ";", at the end of the one before; the last returns to idle at its end.
        /// </summary>
        private static readonly string[] Animators =
        {
            "CutsceneEntry.animator: Play>Play 1 #0 CharaEnable@.1:0 CharaEnable@.2:1 CharaEnable@.3:2 CharaEnable@.4:3",
            "CutsceneNextWave.animator: Play>Play .5 #0 TextAnimation@.2; >Play2 .5 #1 StartEvent@.1:0",
            "CutsceneBossBattle.animator: Play>Play .5 #0 StartEvent@.1:0; PlayLast>Last 1 #1 StartEvent@.1:1",
            "CutsceneBattleWin.animator: Play>Play .5 #0 StartEvent@.1:0; >Play2 1 #1", "CutsceneBattleLose.animator: Play>Play 1 #0",
            "CutsceneWaveEnd.animator: Play>Play .8 #0 StartEvent@.1:0 TextAnimation@.2",
            "SpecialAttackPlayButton.animator: End>End .3 SimpleAnimationSync", "SpecialAttackCutin.animator: Play>Play 1 SpecialAttackAnimationSync",
        };

        /// <summary>The HUD's buttons and toggles and what the prefab wires them to: "path: Class.Method" (a toggle passes itself).</summary>
        private static readonly string[] Clicks =
        {
            "UI/attackButton: BattleScene.OnNormalAttack", "UI/defenseButton: BattleScene.OnDifence", "UI/specialButton: BattleScene.OnSkill",
            "UI/addArmorButton: BattleScene.OnArmour", "UI/skillSkip: BattleScene.OnSkillSkip", "UI/pauseButton: melnoZaManager.OnPausePush",
            "UI/enemyDetailButton: newBattleUIManager.OnEnemyDetail", "UI/SpecialAttack/playButton: SpecialAttackPlayButton.OnPlay",
            "UI/SpecialAttack/cancelButton: SpecialAttackPlayButton.OnCancel", "UI/Config/Auto: melnoZaManager.ToggleAutoCombat", "UI/Config/2x: melnoZaManager.Toggle2X",
            "Pause/menuPage/Resume: PauseControlManager.Resume", "Pause/menuPage/Retire: PauseControlManager.PageChangeRetire",
            "Pause/retirePage/Yes: PauseControlManager.Retire", "Pause/retirePage/No: PauseControlManager.PageChangeMenu",
            "Continue/continueScene/continueObject/Continue: ContinueControlManager.SelectContinue", "Continue/continueScene/continueObject/Retire: ContinueControlManager.PageChangeRetire",
            "Continue/retireObject/Yes: ContinueControlManager.SelectRetire", "Continue/retireObject/No: ContinueControlManager.PageChangeContinue",
            "Continue/menuOkDialog/OK: ContinueControlManager.EndContenueScene", "Continue/menuOkDialog/Cancel: ContinueControlManager.ContinueShow",
            "Continue/purchaseScene/Back: ContinueControlManager.ContinueShow",
            "pageExpItem/expPage: ResultExpControl.ItemPageChange", "pageExpItem/itemPage: ResultControlManager.MoveFrendPage",
            "pageFriend/selectPage/Request: melnoZaManager.OnFriendRequest", "pageFriend/selectPage/No: ResultFriendControl.NotFriend",
            "pageFriend/errorPage: ResultFriendControl.ErrorTap", "CharaDetail/menuCanvas: DetailControlManager.DetailHide", "EnemyDetail/menuCanvas: DetailControlManager.DetailHide",
            "CharaDetail/menuCanvas: newBattleUIManager.CloseCharaDetail", "EnemyDetail/menuCanvas: newBattleUIManager.CloseEnemyDetail",
        };

        /// <summary>The texts a prefab's labels hold that the code reads as formats: "Class.field: text".</summary>
        private static readonly string[] Texts =
        {
            "ContinueControlManager.mainMessage: 星屑石を{0}個使ってコンティニューしますか？", "ContinueControlManager.subMessage: 所持数 {0} → {1}",
            "ContinueControlManager.dialogText: 所持数 {0} → {1}\nコンティニューします。", "ContinueControlManager.purchaseText: コンティニューには星屑石が{0}個必要です。",
            "ContinueControlManager.purchaseSubText: あと{0}個足りません。",
        };

        /// <summary>The UnityEvents that the prefab wires: "Class.event: Class.Method".</summary>
        private static readonly string[] Events =
        {
            "BattleScene.WaveEnd: melnoZaManager.OnWaveEnd", "BattleScene.OnResult: melnoZaManager.OnResult",
            "BattleScene.DeadPlayer: melnoZaManager.OnContinueDirection", "BattleScene.OnGameOver: melnoZaManager.OnContinueCheck",
            "PauseControlManager.resumeEvent: melnoZaManager.OnClosePausePush", "PauseControlManager.retireEvent: melnoZaManager.OnRetirePause",
        };

        /// <summary>The effect icons (EffectiveIconManager): "resource id: description", its icon and text art of the same number.</summary>
        private static readonly string[] Icons =
        {
            "1: 攻撃力アップ", "2: 防御力アップ", "3: 素早さアップ", "4: 攻撃力・防御力アップ", "5: 攻撃力ダウン", "6: 防御力ダウン", "7: 素早さダウン",
            "8: 特殊技封印", "9: 麻痺", "10: 継続ダメージ",
        };

        /// <summary>
        /// The kinds of skill (BattleSkillManager), ailment (BattleJamManager) and passive effect (E_ARMOR_n, E_ABILITY_n by
        /// effect type) with their icons: "prefab: effect id = icon ids".
        /// </summary>
        private static readonly string[] Effects =
        {
            "SkillManaager: 1 2 3 4 5 6", "SkillManaager: 7 = 1", "SkillManaager: 8 = 2", "SkillManaager: 9 = 3", "SkillManaager: 10 = 4",
            "JamManager: 1 = 5", "JamManager: 2 = 6", "JamManager: 3 = 7", "JamManager: 4 = 5 6", "JamManager: 5 = 5 7", "JamManager: 6 = 5 6 7",
            "JamManager: 7 = 8", "JamManager: 8 = 9", "JamManager: 15 = 10", "JamManager: 9 10 11 12 13 14 16 17 18 19",
        };

        /// <summary>
        /// The passive effects of armaments (E_ARMOR_n) and abilities (E_ABILITY_n), n the effect type: "prefab: parameter raised, icon",
        /// raised for the wearer by the effect's X value in percent while it is on.
        /// </summary>
        private static readonly string[] Passives =
        {
            "E_ARMOR_1: ATK 1", "E_ARMOR_2: DEF 2", "E_ABILITY_1: ATK 1", "E_ABILITY_2: DEF 2",
        };

        /// <summary>
        /// The layer name both ends of a tap use. Model puts each character's selection box on this
        /// layer, and Build sets the enemy selector's pointer mask to it, so the two must name the
        /// same layer.
        /// </summary>
        private const string SelectionLayer = "SelectionCollider";

        /// <summary>
        /// Only registers builders and fills Prefabs.LeftEmpty. The scene tree and each prefab are
        /// made later, when asked for by name.
        /// </summary>
        public static void Register()
        {
            // Empty names in StageSceneName are skipped here. The BGM list below still gives them
            // an entry, so its stageId stays the index into the full array.
            foreach (string name in AW_GameDefine.GameDefine.StageSceneName.Where(n => n.Length > 0))
            {
                Scenes.Register(name, Build);
            }
            // The Unset fields, resolved by FieldOf, are added to Prefabs.LeftEmpty. UnionWith
            // keeps a field that is already in the set only once.
            Prefabs.LeftEmpty.UnionWith(Unset.Select(FieldOf));
            Prefabs.Register("Model", Model);
            // One ResourceData per Icons line, so ten entries, all held by a single
            // EffectiveIconManager.
            Prefabs.Register("EffectiveIconManager", () =>
            {
                GameObject go = Prefabs.NewRoot("EffectiveIconManager");
                // resourceData is private, so it is read by reflection from the component just
                // added and appended to in place. The list must already exist on a new component
                // for the cast and AddRange to work.
                var list = (List<EffectiveIconManager.ResourceData>)typeof(EffectiveIconManager).GetField("resourceData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(go.AddComponent<EffectiveIconManager>());
                // Each line's number serves as resource, icon and text id alike. "3: 素早さアップ" gives
                // resourceId 3, iconId 3, stringId 3, and the trimmed text after the colon as its
                // description.
                list.AddRange(Icons.Select(l => l.Split(':')).Select(w => new EffectiveIconManager.ResourceData { resourceId = int.Parse(w[0]), iconId = int.Parse(w[0]), stringId = int.Parse(w[0]), description = w[1].Trim() }));
                return go;
            });
            // The prefab name must be spelled exactly as in the Effects table, because
            // EffectManager picks lines by that prefix followed by a colon.
            Prefabs.Register("SkillManaager", () => EffectManager<BattleSkillManager, BattleSkillData>("SkillManaager", (m, d, id, icons) =>
            {
                // The table's number becomes the skill enum value as it is, so table ids must
                // match the enum's numbers.
                d.effectId = (BattleSkillManager.EffectSkillID)id;
                d.spriteList.AddRange(icons.Select(i => new BattleSkillData.SpriteData { resourceId = i }));
                // Data components join the manager's list in table order, with ids in the order
                // each line gives them.
                m.skillDataList.Add(d);
            }));
            Prefabs.Register("JamManager", () => EffectManager<BattleJamManager, BattleJamData>("JamManager", (m, d, id, icons) =>
            {
                // Same steps as the skill builder, but for ailments. "JamManager: 6 = 5 6 7" gives
                // ailment 6 three sprite entries, with resource ids 5, 6 and 7.
                d.effectId = (BattleJamManager.EffectJamID)id;
                d.spriteList.AddRange(icons.Select(i => new BattleJamData.SpriteData { resourceId = i }));
                m.jamDataList.Add(d);
            }));
            // One BGM manager serves all stages: the boss and every stage are given bgm id 1.
            Prefabs.Register("BattleBGMManager", () =>
            {
                GameObject go = Prefabs.NewRoot("BattleBGMManager");
                BattleBGMManager bgm = go.AddComponent<BattleBGMManager>();
                bgm.baseBossBgmId = 1;
                // Select with an index gives each name of StageSceneName, empty ones included, a
                // StageBgm whose stageId is its position in the array.
                bgm.stageBgmList.AddRange(AW_GameDefine.GameDefine.StageSceneName.Select((n, i) => new BattleBGMManager.StageBgm { stageId = i, bgmId = 1 }));
                return go;
            });
            // Each Passives line becomes its own prefab, registered under its first word, such as
            // "E_ARMOR_1".
            foreach (string line in Passives)
            {
                // Splitting on both ':' and spaces turns "E_ARMOR_2: DEF 2" into "E_ARMOR_2",
                // "DEF" and "2": the prefab name, a ParamType member name and the icon id.
                string[] words = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // words is declared inside the loop, so each lambda keeps its own line's words.
                // Enum.Parse throws when the middle word is no ParamType name.
                Prefabs.Register(words[0], () => Passive(words[0], (BattleEnhancedEffectiveBase.ParamType)Enum.Parse(typeof(BattleEnhancedEffectiveBase.ParamType), words[1]), int.Parse(words[2])));
            }
        }

        /// <summary>
        /// Builds a manager prefab with one child per effect id listed for it in Effects, each
        /// child holding a TData component. The add callback sets the data's id and icons and
        /// stores the data in the manager's list, since that list field differs between manager
        /// types.
        /// </summary>
        private static GameObject EffectManager<TManager, TData>(string name, Action<TManager, TData, int, int[]> add) where TManager : Component where TData : Component
        {
            GameObject go = Prefabs.NewRoot(name);
            TManager manager = go.AddComponent<TManager>();
            // Only lines that start with the prefab name and a colon count. The rest of such a
            // line is split at '=', so "JamManager: 4 = 5 6" gives the sides " 4 " and " 5 6".
            foreach (string[] sides in Effects.Where(l => l.StartsWith(name + ":")).Select(l => l.Substring(name.Length + 1).Split('=')))
            {
                // A line without '=' has no icons, so "SkillManaager: 1 2 3 4 5 6" gives six
                // entries with empty sprite lists.
                int[] icons = sides.Length > 1 ? sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray() : new int[0];
                foreach (int id in sides[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse))
                {
                    // Each id gets a child named after the prefab and the id, such as "JamManager
                    // 4". Every id on one line shares the same icons array.
                    add(manager, SceneTables.Child(go, name + " " + id, typeof(TData)).GetComponent<TData>(), id, icons);
                }
            }
            return go;
        }

        // A passive effect: the parameter of its wearer raised by the effect's X value in percent while it is on.
        private static GameObject Passive(string name, BattleEnhancedEffectiveBase.ParamType param, int icon)
        {
            GameObject go = Prefabs.NewRoot(name);
            // The name's prefix picks the component: names starting with "E_ARMOR" get
            // BattleEnhancedArmorData, and all others get BattleEnhancedAbilityData. Both are then
            // set through BattleEnhancedEffectiveBase.
            BattleEnhancedEffectiveBase effect = (BattleEnhancedEffectiveBase)go.AddComponent(name.StartsWith("E_ARMOR") ? typeof(BattleEnhancedArmorData) : typeof(BattleEnhancedAbilityData));
            // The public field "id" is looked up on the runtime type and set to the number after
            // the last underscore, so "E_ABILITY_2" gets id 2.
            effect.GetType().GetField("id").SetValue(effect, int.Parse(name.Substring(name.LastIndexOf('_') + 1)));
            // The effect is worked out on trigger, and the only target it checks is its own
            // wearer.
            effect.calcPlace = BattleEnhancedEffectiveBase.CalcPlace.OnTrriger;
            effect.effectiveTargetsCheck = new List<BattleEnhancedEffectiveBase.EffectiveTarget> { BattleEnhancedEffectiveBase.EffectiveTarget.Self };
            // A single entry reads the given parameter on the wearer and raises that same
            // parameter on the wearer, drawn with the given icon id. Its other settings are
            // identical for every passive.
            effect.effectiveDataList.Add(new BattleEnhancedEffectiveBase.EnhancedData
            {
                target = BattleEnhancedEffectiveBase.EffectiveTarget.Self, calcTargetParam = param, calcTarget = BattleEnhancedEffectiveBase.CalcTarget.XEffective,
                calcValue = 1, enhancedTarget = BattleEnhancedEffectiveBase.EffectiveTarget.Self, enhancedParamTarget = param, enhancedRandomType = BattleEnhancedEffectiveBase.EnhancedRandom.Value,
                enhancedRandomValue = 100, enchancedApproach = BattleEnhancedEffectiveBase.EnhancedApproach.Add, drawTarget = BattleEnhancedEffectiveBase.DrawTarget.Enhanced, resourceId = icon,
            });
            return go;
        }

        /// <summary>
        /// The character model of every avatar (the art differs): the character with its parts (hit point, status and camera
        /// anchors, its attacks) and the rig whose animator plays the motions the battle waits on, with their clips' events.
        /// </summary>
        private static GameObject Model()
        {
            // The root is named "Model", the name under which the prefab was registered.
            GameObject go = Prefabs.NewRoot("Model");
            // BattleEnhancedArmor is resolved by its short name through Type, like the scene's
            // component names.
            foreach (Type type in new[] { typeof(BattleAbility), Type("BattleEnhancedArmor"), typeof(AudioCharacterHandler), typeof(ScriptTransform), typeof(NormalAttackHandler), typeof(SpecialAttackHandler) })
            {
                go.AddComponent(type);
            }
            // Each attack handler gets exactly one entry: a default normal attack, and a special
            // attack whose attackDistance is 2.
            go.GetComponent<NormalAttackHandler>().attackData.Add(new NormalAttackHandler.Data());
            go.GetComponent<SpecialAttackHandler>().specialAttackData.Add(new SpecialAttackHandler.Data { attackDistance = 2f });
            // Four anchors, as local offsets from the root: the hit point at height 1, the status
            // at height 2, the camera base 1.5 up and 3 back, and the look-at point at height 1.
            ScriptTransform anchors = go.GetComponent<ScriptTransform>();
            anchors.HitTarget = SceneTables.Child(go, "HitTarget").transform;
            anchors.HitTarget.localPosition = new Vector3(0f, 1f, 0f);
            anchors.Status = SceneTables.Child(go, "Status").transform;
            anchors.Status.localPosition = new Vector3(0f, 2f, 0f);
            anchors.CameraBaseTarget = SceneTables.Child(go, "CameraBaseTarget").transform;
            anchors.CameraBaseTarget.localPosition = new Vector3(0f, 1.5f, -3f);
            anchors.CameraLookAt = SceneTables.Child(go, "CameraLookAt").transform;
            anchors.CameraLookAt.localPosition = new Vector3(0f, 1f, 0f);
            // An empty skinned mesh stands for the body.
            SceneTables.Child(go, "Body", typeof(SkinnedMeshRenderer));
            // The box a tap selects the character by, two levels below it as the selector looks for it.
            GameObject selection = SceneTables.Child(SceneTables.Child(go, "Selection"), SelectionLayer, typeof(BoxCollider));
            selection.layer = LayerMask.NameToLayer(SelectionLayer);
            // The box is 1 by 2 by 1 and centred 1 up, so it spans from the model's origin to
            // height 2.
            selection.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
            selection.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            // The rig carries the animator and the receiver of its clips' events, apart from the
            // root that holds the handlers.
            GameObject rig = SceneTables.Child(go, "rig", typeof(Animator), typeof(Battle.AnimEventsReceiver));
            // Every model gets a controller of its own from Motions.
            rig.GetComponent<Animator>().runtimeAnimatorController = Motions();
            // BattleCharacter's anim and animEventReceiver point at the rig's components, so the
            // rig must exist before these assignments.
            BattleCharacter chara = go.AddComponent<BattleCharacter>();
            chara.anim = rig.GetComponent<Animator>();
            chara.animEventReceiver = rig.GetComponent<Battle.AnimEventsReceiver>();
            // The enhancement child gets four SpriteRenderer icons, "icon 0" to "icon 3". They are
            // made here because Wire's Lists table only reaches the scene tree.
            chara.enemyVisualEnhanced = SceneTables.Child(go, "VisualEnhanced", typeof(EnemyVisualEnhanced)).GetComponent<EnemyVisualEnhanced>();
            chara.enemyVisualEnhanced.iconList.AddRange(Enumerable.Range(0, 4).Select(i => SceneTables.Child(chara.enemyVisualEnhanced.gameObject, "icon " + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()));
            return go;
        }

        /// <summary>
        /// Builds a controller from one Animators entry. It starts with an Idle state of one
        /// second, then adds one state per ';'-separated part, and the last part returns to Idle at
        /// its end.
        /// </summary>
        private static RuntimeAnimatorController Controller(string states)
        {
            // Idle is the state every chain falls back to when it ends.
            var c = new RuntimeAnimatorController().AddState("Idle", 1f);
            // Holds the name of the state just added, so the next part and the final Idle
            // transition can chain from it.
            string previous = null;
            // Words are split with empty entries dropped, so the space after ';' or after the
            // entry's colon yields no empty word.
            foreach (string[] words in states.Split(';').Select(p => p.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
            {
                // Trigger before '>', state name after it. In ">Play2" the trigger is empty.
                string[] head = words[0].Split('>');
                StateMachineBehaviour behaviour = null;
                // A third word "#n" attaches a CutsceneStateBehaviour with clip id n, so "#1"
                // gives clipId 1.
                if (words.Length > 2 && words[2].StartsWith("#"))
                {
                    var cut = ScriptableObject.CreateInstance<CutsceneStateBehaviour>();
                    cut.clipId = int.Parse(words[2].Substring(1));
                    behaviour = cut;
                }
                else if (words.Length > 2 && !words[2].Contains("@"))
                {
                    // A third word without '@' is a behaviour class, looked up in the game's
                    // assembly by exactly that name. A word with '@' is a clip event, handled
                    // below.
                    behaviour = (StateMachineBehaviour)ScriptableObject.CreateInstance(typeof(UIScene).Assembly.GetType(words[2]));
                }
                // Seconds such as ".5" get a leading "0", so the invariant-culture parse reads
                // "0.5"; "1" becomes "01", which is still 1. With no behaviour, an empty array is
                // passed.
                c.AddState(head[1], float.Parse("0" + words[1], System.Globalization.CultureInfo.InvariantCulture), behaviour == null ? new StateMachineBehaviour[0] : new[] { behaviour });
                if (head[0].Length > 0)
                {
                    // A named trigger enters the state without a source state.
                    c.AddTransition(null, head[0], head[1]);
                }
                if (previous != null)
                {
                    // Every part after the first also starts when the one before ends, with no
                    // trigger. In BossBattle, Play's end leads to Last even though Last has its
                    // own trigger, PlayLast.
                    c.AddTransition(previous, null, head[1]);
                }
                // Events of the form "Function@time[:int]" are split on '@' and ':'.
                // "CharaEnable@.3:2" calls CharaEnable at 0.3 seconds with the int 2, while
                // "TextAnimation@.2" has no argument and passes null.
                foreach (string[] e in words.Where(w => w.Contains("@")).Select(w => w.Split('@', ':')))
                {
                    c.AddEvent(head[1], float.Parse("0" + e[1], System.Globalization.CultureInfo.InvariantCulture), e[0], e.Length > 2 ? (object)int.Parse(e[2]) : null);
                }
                previous = head[1];
            }
            // Only the last part returns to Idle. Each earlier part ends into the next one.
            return c.AddTransition(previous, null, "Idle");
        }

        // The motions: a trigger plays its state, whose end returns to the base motion; the states that the battle waits on
        // tell their character at their end (BusyAnimSetter), an attack hits at its clip's event.
        private static RuntimeAnimatorController Motions()
        {
            // Unlike Controller, there is no Idle here; the base state is named "Motion.Motion".
            var c = new RuntimeAnimatorController();
            c.AddState("Motion.Motion", 1f);
            // Each line reads "Trigger: State seconds [flag]". A trigger enters its state, and the
            // state's end returns to Motion.Motion.
            foreach (string line in new[] { "DoAtk: Attack 0.6 setAtkEnd", "SpecialAtk0: Special 5 setSkillEnd", "DoDamage: Damage 0.3 setHitEnd", "GuardOnly: Guard 0.4 setDefEnd",
                                             "Charge: Charge 0.5 setChargeEnd", "JumpBack: JumpBack 0.3", "Encount: Encount 0.5", "Victory: Victory 1" })
            {
                string[] w = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Every state gets a BusyAnimSetter. Only lines with a fourth word set a flag on
                // it: "DoAtk: Attack 0.6 setAtkEnd" sets setAtkEnd to true, while JumpBack,
                // Encount and Victory get a setter with no field set.
                var busy = ScriptableObject.CreateInstance<BusyAnimSetter>();
                if (w.Length > 3)
                {
                    // The flag is a public field found by the name given in the line. GetField
                    // yields null for a name the class lacks, and SetValue then throws.
                    typeof(BusyAnimSetter).GetField(w[3]).SetValue(busy, true);
                }
                c.AddState(w[1], float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture), busy).AddTransition(null, w[0], w[1]).AddTransition(w[1], null, "Motion.Motion");
            }
            // Dead is entered by the trigger Dead and has no way out, so a dead character stays in
            // it.
            c.AddState("Dead", 1f).AddTransition(null, "Dead", "Dead");
            // The hit events: Attack fires OnAtkHit at 0.5 s of its 0.6 s, and Special fires it at
            // 0.3 s of its 5 s, both passing 0.
            return c.AddEvent("Attack", 0.5f, "OnAtkHit", 0).AddEvent("Special", 0.3f, "OnAtkHit", 0);
        }

        public static void Build()
        {
            // Roots are kept by the first path segment. Objects only uses TBCExchangeManager, the
            // one root that is read below.
            var roots = new Dictionary<string, GameObject>();
            foreach (string line in Objects)
            {
                // The part before the first ':' is the path, and the rest, split on spaces, lists
                // the component names.
                string[] sides = line.Split(':');
                string[] path = sides[0].Trim().Split('/');
                if (!roots.ContainsKey(path[0]))
                {
                    roots[path[0]] = Scenes.NewRoot(path[0]);
                }
                Transform at = roots[path[0]].transform;
                foreach (string name in path.Skip(1))
                {
                    // Each segment reuses a child of that name if one exists. Lines sharing a
                    // prefix therefore share objects, and a parent that only appears inside a
                    // longer path, such as PlayerBase, is made on the way.
                    at = at.Find(name) ?? SceneTables.Child(at.gameObject, name).transform;
                }
                // A line without ':' only makes the object, as with the three PlayerBase camera
                // points.
                foreach (string type in sides.Length > 1 ? sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0])
                {
                    // Names go through Type, so full names and short engine names both work. A
                    // name that resolves nowhere throws.
                    at.gameObject.AddComponent(Type(type));
                }
            }
            GameObject root = roots["TBCExchangeManager"];
            // Wire runs once the whole tree exists, because Links and Clicks look up objects by
            // path anywhere in it.
            Wire(root);
            // The enemy selector is a screen-wide pane just before the main camera; its taps look through it for the enemies' selection boxes.
            EnemyTargetSelector selector = root.GetComponentInChildren<EnemyTargetSelector>(true);
            // Moved one unit along the forward axis of Lens, its parent.
            selector.transform.localPosition = Vector3.forward;
            // The collider is 100 by 100 across and 0.01 deep, so the pane covers the view while
            // staying thin.
            selector.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 0.01f);
            // The mask is the same layer that Model puts each character's selection box on.
            selector.pointerLayerMask = LayerMask.GetMask(SelectionLayer);
        }

        /// <summary>The prefab tables applied to a built tree: links, lists, the blank fill, the inside parts, clicks and events.</summary>
        private static void Wire(GameObject root)
        {
            // The first pass sets the references whose targets the tree already holds, so they are
            // already set when the fill runs.
            Link(root, false);
            Prefabs.FillBlankReferences(root);
            // The second pass reaches the owners the fill made, and creates any missing "./path"
            // targets.
            Link(root, true);
            // Inside lines run in order. HPBar.alignment, hpBar and spBar find HPBar owners only
            // because the EnemyStatusManager line before them added HPBar to enemyStatusBase.
            foreach (string line in Inside)
            {
                string[] sides = line.Split(':');
                FieldInfo field = FieldOf(sides[0].Trim());
                foreach (Component owner in root.GetComponentsInChildren(field.DeclaringType, true))
                {
                    // By now the field must hold a GameObject or a component, which the fill set.
                    // Its object receives the parts.
                    object value = field.GetValue(owner);
                    GameObject target = value is GameObject ? (GameObject)value : ((Component)value).gameObject;
                    // Components the target already has are skipped, so a line may name one that
                    // the fill put there.
                    foreach (string type in sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(t => target.GetComponent(Type(t)) == null))
                    {
                        target.AddComponent(Type(type));
                    }
                    // The new components' own references are filled at once, so later lines and
                    // tables see them set.
                    Prefabs.FillBlankReferences(target);
                }
            }
            // Lists run after Inside. DamageObject, added there on
            // DamageNumberManager.InstancePrefab, therefore already has owners for
            // "DamageObject.instanceNumber: 5".
            foreach (string line in Lists)
            {
                string[] sides = line.Split(':');
                string[] words = sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                FieldInfo field = FieldOf(sides[0].Trim());
                // The element type is an array's element type, or a list's first generic argument.
                Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                foreach (Component owner in root.GetComponentsInChildren(field.DeclaringType, true))
                {
                    // Each item is a copy of one part with its own parts.
                    GameObject holder = words.Length > 1 ? owner.transform.Find(words[1]).gameObject : owner.gameObject;
                    // "ResultExpControl.itemList: 4 itemPage" makes "itemList 0" to "itemList 3"
                    // under the owner's itemPage child. Each item holds the element component, or
                    // none when the elements are GameObjects. A holder path that is not found
                    // throws.
                    var items = Enumerable.Range(0, int.Parse(words[0])).Select(i => SceneTables.Child(holder, field.Name + " " + i, element == typeof(GameObject) ? null : element))
                                          .Select(go => { Prefabs.FillBlankReferences(go); return element == typeof(GameObject) ? (object)go : go.GetComponent(element); }).ToList();
                    // A typed array is needed because items holds plain objects. For a list field,
                    // the list's constructor that takes a collection copies the array in.
                    Array array = Array.CreateInstance(element, items.Count);
                    Array.Copy(items.ToArray(), array, items.Count);
                    field.SetValue(owner, field.FieldType.IsArray ? array : Activator.CreateInstance(field.FieldType, new object[] { array }));
                }
            }
            // A further fill over the whole tree, after Inside and Lists have added components.
            Prefabs.FillBlankReferences(root);
            // Each of the four attribute lists gets one entry per AttributeType value, with the
            // sprite resource named after the list and the value's number; value 2 of
            // attributeIcon loads "attributeIcon_2".
            foreach (MelnoZaDefaultLoadAsset art in root.GetComponentsInChildren<MelnoZaDefaultLoadAsset>(true))
            {
                foreach (string list in new[] { "attributeIcon", "attributeStatusBg", "attributeTimelinePlayerBg", "attributeTimelineEnemyBg" })
                {
                    ((List<MelnoZaDefaultLoadAsset.AttributeData>)typeof(MelnoZaDefaultLoadAsset).GetField(list).GetValue(art)).AddRange(Enum.GetValues(typeof(GameUtils.AttributeType)).Cast<GameUtils.AttributeType>()
                        .Select(a => new MelnoZaDefaultLoadAsset.AttributeData { type = a, sprite = Resources.Load<Sprite>(list + "_" + (int)a) }));
                }
            }
            // Every Sprite field of each Sprites class, private ones included, is loaded from a
            // resource with the field's own name.
            foreach (Type type in Sprites.Select(Type))
            {
                foreach (Component owner in root.GetComponentsInChildren(type, true))
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Sprite)))
                    {
                        field.SetValue(owner, Resources.Load<Sprite>(field.Name));
                    }
                }
            }
            // A line with ':' keys its entries by the ids listed after it; a line without keys
            // them by every value of the entry's enum.
            foreach (string[] line in Kinds.Select(l => l.Split(':')))
            {
                FieldInfo field = FieldOf(line[0]);
                // Entries come from the field's first generic argument, so every Kinds field is a
                // generic list.
                Type entry = field.FieldType.GetGenericArguments()[0];
                // The key field is the entry's first public int field when ids are given,
                // otherwise its first public enum field. First throws if there is none.
                FieldInfo kind = entry.GetFields().First(f => line.Length > 1 ? f.FieldType == typeof(int) : f.FieldType.IsEnum);
                foreach (Component owner in root.GetComponentsInChildren(field.DeclaringType, true))
                {
                    // Entries are appended to the list the owner already holds, and anything
                    // already in it is kept.
                    var list = (System.Collections.IList)field.GetValue(owner);
                    // "PlayerEnhancedAnimation.animationData: 0" yields a single entry with key 0.
                    foreach (object value in line.Length > 1 ? line[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(id => (object)int.Parse(id))
                                                             : Enum.GetValues(kind.FieldType).Cast<object>())
                    {
                        object item = Activator.CreateInstance(entry);
                        kind.SetValue(item, value);
                        // Each Unity object field of the entry is filled. A GameObject field gets
                        // a new child of the owner named after the field and key, such as
                        // hitParticles plus the enum member's name. Any other field gets the
                        // resource "field_key" of the field's type.
                        foreach (FieldInfo art in entry.GetFields().Where(f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
                        {
                            art.SetValue(item, art.FieldType == typeof(GameObject) ? SceneTables.Child(owner.gameObject, field.Name + " " + value) : Resources.Load(field.Name + "_" + value, art.FieldType));
                        }
                        // A list of art (the steps of a chain, an animation's frames) has four.
                        foreach (FieldInfo art in entry.GetFields().Where(f => f.FieldType == typeof(List<Sprite>)))
                        {
                            // A null sprite list is created first; then the sprites "field_key_1"
                            // to "field_key_4" are appended.
                            art.SetValue(item, art.GetValue(item) ?? new List<Sprite>());
                            ((List<Sprite>)art.GetValue(item)).AddRange(Enumerable.Range(1, 4).Select(i => Resources.Load<Sprite>(field.Name + "_" + value + "_" + i)));
                        }
                        list.Add(item);
                    }
                }
            }
            // Whatever sits on a canvas, and any graphic, is placed by a RectTransform.
            foreach (Transform t in root.GetComponentsInChildren<Canvas>(true).SelectMany(c => c.GetComponentsInChildren<Transform>(true))
                                        .Concat(root.GetComponentsInChildren<Graphic>(true).Select(g => g.transform)).Where(t => !(t is RectTransform)).Distinct().ToList())
            {
                // The transforms are collected into a list before any are added to. Distinct drops
                // a graphic found both under a canvas and on its own, so each object gets one
                // RectTransform.
                t.gameObject.AddComponent<RectTransform>();
            }
            foreach (string line in Animators)
            {
                // Only the first ':' splits the line; the state list follows it.
                int colon = line.IndexOf(':');
                FieldInfo field = FieldOf(line.Substring(0, colon));
                // Every owner gets its own new controller, placed on the animator its field holds,
                // which Links set. For CutsceneEntry.animator = "." that is the Animator on the
                // cut-scene object itself.
                foreach (Component owner in root.GetComponentsInChildren(field.DeclaringType, true))
                {
                    ((Animator)field.GetValue(owner)).runtimeAnimatorController = Controller(line.Substring(colon + 1));
                }
            }
            // A path may appear on several lines. "CharaDetail/menuCanvas" gets both DetailHide
            // and CloseCharaDetail: the second line finds the button the first one made and adds
            // to the same onClick.
            foreach (string line in Clicks)
            {
                // "UI/Config/Auto: melnoZaManager.ToggleAutoCombat" splits into the path and
                // "melnoZaManager.ToggleAutoCombat".
                string[] words = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Find matches by the end of the path, so "UI/attackButton" is found wherever it
                // sits under the root. When it is absent it is made under its parent path, which
                // must then be found.
                Transform button = Find(root, words[0]);
                if (button == null)
                {
                    // A button the code names no field for: a child of the object that holds it.
                    button = SceneTables.Child(Find(root, words[0].Substring(0, words[0].LastIndexOf('/'))).gameObject, words[0].Substring(words[0].LastIndexOf('/') + 1), typeof(RectTransform), typeof(Image)).transform;
                }
                // The method follows the last dot, and the class precedes it.
                int dot = words[1].LastIndexOf('.');
                // The target is searched for up the button's parents first, so CharaDetail's click
                // calls the DetailControlManager on CharaDetail and not EnemyDetail's. Without
                // such a parent, the first one in the whole tree is used.
                Component target = button.GetComponentInParent(Type(words[1].Substring(0, dot))) ?? root.GetComponentInChildren(Type(words[1].Substring(0, dot)), true);
                // A toggle gets an onValueChanged listener with itself as the argument, and no
                // Button. Any other object uses its Button, or gets a new one, for onClick.
                Toggle toggle = button.GetComponent<Toggle>();
                if (toggle != null)
                {
                    toggle.onValueChanged.AddPersistentListener(target, words[1].Substring(dot + 1), toggle);
                    continue;
                }
                (button.GetComponent<Button>() ?? button.gameObject.AddComponent<Button>()).onClick.AddPersistentListener(target, words[1].Substring(dot + 1));
            }
            // Only the first ':' splits the line, so a text may contain colons. Literal "\n"
            // sequences become line breaks, and the field must hold a Text, which Links set.
            foreach (string line in Texts)
            {
                int colon = line.IndexOf(':');
                FieldInfo field = FieldOf(line.Substring(0, colon));
                foreach (Component owner in root.GetComponentsInChildren(field.DeclaringType, true))
                {
                    ((Text)field.GetValue(owner)).text = line.Substring(colon + 1).Trim().Replace("\\n", "\n");
                }
            }
            foreach (string line in Events)
            {
                // "BattleScene.WaveEnd: melnoZaManager.OnWaveEnd" gives the event field and the
                // listener.
                string[] words = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                FieldInfo field = FieldOf(words[0]);
                int dot = words[1].LastIndexOf('.');
                // A single target, the first of its class in the tree, is wired to the event of
                // every owner.
                Component target = root.GetComponentInChildren(Type(words[1].Substring(0, dot)), true);
                foreach (Component owner in root.GetComponentsInChildren(field.DeclaringType, true))
                {
                    ((UnityEventBase)field.GetValue(owner)).AddPersistentListener(target, words[1].Substring(dot + 1));
                }
            }
        }

        // The Links; after the blank fill also for the owners it made, with a missing "./path" made as a new part of the owner.
        private static void Link(GameObject root, bool afterFill)
        {
            foreach (string line in Links)
            {
                // The left side is Class.field, and the right side is a path.
                string[] sides = line.Split('=');
                FieldInfo field = FieldOf(sides[0].Trim());
                string path = sides[1].Trim();
                foreach (Component owner in root.GetComponentsInChildren(field.DeclaringType, true))
                {
                    // "." means the owner itself and "./x" a child under the owner. Any other path
                    // starts at the root's transform, so "MelnoZa/Field/MainCamera" is looked up
                    // under TBCExchangeManager.
                    Transform target = path == "." ? owner.transform : path.StartsWith("./") ? owner.transform.Find(path.Substring(2)) : root.transform.Find(path);
                    // Before the fill a missing target is left alone. After it, a "./path" target
                    // is made under the owner with the field's type as its component, then filled;
                    // ResultExpControl.secondCharacter gets the child "secondCharacter".
                    if (target == null && afterFill)
                    {
                        target = SceneTables.Child(owner.gameObject, path.Substring(2), field.FieldType).transform;
                        Prefabs.FillBlankReferences(target.gameObject);
                    }
                    if (target != null)
                    {
                        // GameObject and Transform fields take the object or its transform; any
                        // other field takes the component of the field's type. NewCamera.camera =
                        // ./Lens takes the Camera on Lens.
                        field.SetValue(owner, field.FieldType == typeof(GameObject) ? (object)target.gameObject : field.FieldType == typeof(Transform) ? target : target.GetComponent(field.FieldType));
                    }
                }
            }
        }

        // The object whose path ends with the given one.
        private static Transform Find(GameObject root, string path)
        {
            // The match on "/" plus the path needs whole segments, so "Config/2x" does not match
            // "MyConfig/2x". The root itself never matches, and among several matches the first in
            // GetComponentsInChildren order wins.
            return root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => PathOf(t).EndsWith("/" + path));
        }

        private static FieldInfo FieldOf(string classField)
        {
            // The last dot splits class from field, so "NewCameraManager.mainCamera" gives the
            // class NewCameraManager and the field mainCamera. The field may be public or not, and
            // GetField yields null when the class has none of that name.
            int dot = classField.LastIndexOf('.');
            return Type(classField.Substring(0, dot)).GetField(classField.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>A type by its full name, or by its short name among the game's and the engine's.</summary>
        private static Type Type(string name)
        {
            // The name is tried in order: as a full name in the game's assembly, then with
            // "UnityEngine.UI." and "UnityEngine." prefixes in the assembly of Image.
            // "Battle.TBC.TBCTimeline" is thus found by its full name.
            Type type = typeof(UIScene).Assembly.GetType(name) ?? typeof(Image).Assembly.GetType("UnityEngine.UI." + name) ?? typeof(Image).Assembly.GetType("UnityEngine." + name);
            // Last, any Component type in either assembly with that short name, so
            // "DetailControlManager" resolves without a namespace. First throws when none matches,
            // and with two of the same name the first found wins.
            return type ?? typeof(UIScene).Assembly.GetTypes().Concat(typeof(Image).Assembly.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        private static string PathOf(Transform t)
        {
            // Joins the names from the scene root down with '/', as in
            // "TBCExchangeManager/MelnoZa/UI/Config/Auto".
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
