/*
 * Runs the battle screen's UI as a Unity MonoBehaviour. Awake puts every panel into a hidden or
 * off-screen starting layout, and the command methods then slide the command panel, party strip
 * and attribute list in and out with DOTween anchor tweens and Animator parameters. The flags
 * commandIsOpen, isFirst and commandIsSpecialClose carry state between these calls:
 * FirstOpenCommand has to run once before OpenCommand and CloseCommand give the expected layout,
 * and OpenCommand reads what the last CloseCommand stored. Modal views such as pause, continue,
 * result and the detail screens are filled from battleScene data and tied to its command lock
 * through OnCommandOn and OnCommandOff. Party status slots are found by timelineId or by the
 * actor's Chara, and a non-null TutorialStartup.Instance switches several buttons to tutorial
 * rules.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using Battle.TBC;
using melnoZa;

namespace MelnoZa
{
    /// <summary>
    /// Awake dereferences most of these inspector references without null checks; enemyDetailButton
    /// is the only one it tests for null.
    /// </summary>
    public class newBattleUIManager : MonoBehaviour
    {
        /// <summary>
        /// Supplies the wait state, the command lock, the player and enemy lists, the sound manager
        /// and the item manager that most methods here read.
        /// </summary>
        public BattleScene battleScene;
        /// <summary>
        /// Together with cutoutLower, Awake enables it and Show slides it off screen vertically.
        /// </summary>
        public GameObject cutoutUpper;
        public GameObject cutoutLower;
        /// <summary>
        /// Must carry both an Animator and a RectTransform. Its anchored Y is 35 when the command
        /// panel is open, -50 when it is closed and -500 when it is pushed fully away.
        /// </summary>
        public GameObject panelBottom;
        /// <summary>
        /// Its anchored Y is -215 when shown and 500 when pushed away; Awake parks it at 300.
        /// </summary>
        public GameObject party;
        public GameObject enemyInfo;
        /// <summary>
        /// Drives target selection and the enemy-side skill select mode; FirstOpenCommand enables
        /// it.
        /// </summary>
        public EnemyTarget selectorEnabler;
        /// <summary>
        /// Slides on X only: -78.5 when shown, 500 when pushed away, Screen.width + 150 at start.
        /// </summary>
        public GameObject attributeList;
        public Button attackButton;
        public Button defenseButton;
        public Button specialButton;
        public Image specialButtonCharaIcon;
        public Button addArmorButton;
        public Image addArmorButtonIcon;

        // プレイ中コントロール
        public Button pauseButton;
        public Button enemyDetailButton;
        public PauseControlManager pauseControlManager;
        public Text waveCounter;
        public Text turnCounter;
        public SpecialAttackPlayButton specialAttackPlayButton;
        public SelectSkillParty selectSkillParty;
        public SpecialAttackCutin specialAttackCutin;
        /// <summary>
        /// One UI slot per party member. SetCharacterStatus fills it in playerList order, and later
        /// lookups go by timelineId or by Chara.
        /// </summary>
        public UICharacterStatus[] partyStatus;
        public SimpleFadeScreen simpleFadeScreen;
        public ContinueControlManager continueMenu;
        /// <summary>
        /// Shown and hidden only through PlayBossAppeared and StopBossAppeared.
        /// </summary>
        public Transform bosasAppeared;
        public ChainAnimation chainAnimation;
        public ChainImage chainImage;
        public ResultControlManager resultMenu;
        public SkillNameManager skillNameManager;
        public DetailControlManager charaDetailStatus;
        public RectTransform configButton;
        public EnemyTargetSelector enemyTargetSelector;
        public TBCTimeline timeline;
        public TurnConnect turnConnect;
        public RectTransform skillSkip;
        public DropItemCounter dropItemCounter;
        public TutorialCommandArrow tutorialCommandArrow;
        public DetailControlManager enemyDetailStatus;

        /// <summary>
        /// Both cutout tweens started by Show call tCallback on completion, so after one Show the
        /// counter reaches 2.
        /// </summary>
        int cutoutCounter = 0;
        /// <summary>
        /// True while the command panel is at its open position. Update reads it to gate the pause
        /// button, and ActivePartyStatusFilter reads it to decide whether to filter.
        /// </summary>
        bool commandIsOpen = false;
        /// <summary>
        /// Set by the first FirstOpenCommand so that every later call returns immediately.
        /// </summary>
        bool isFirst = false;
        /// <summary>
        /// Remembers that the last CloseCommand was for a special attack. OpenCommand and the next
        /// CloseCommand use it to bring the party strip and attribute list back.
        /// </summary>
        bool commandIsSpecialClose = false;

        /// <summary>
        /// Both tutorial flags are cleared by TutorialAttachi and set again only for the commands
        /// it frees. While a tutorial is running, they decide whether the Set...Interactable
        /// methods may touch their button.
        /// </summary>
        private bool tutorialSpCommandEnable = true;
        private bool tutorialArmorCommandEnable = true;

        /// <summary>
        /// Passed through to the party status icon methods. The detail screens compare it with each
        /// stacked resource's iconType, and only EnhancedArmor and EnhancedAbility are tested
        /// there.
        /// </summary>
        public enum IconRecieveType
        {
            EnhancedAbility,
            EnhancedArmor,
            Jam,
            Skill,
            MAX,
        }

        /// <summary>
        /// Builds the starting layout: panels are off screen or inactive, the fade is transparent
        /// and not blocking raycasts, and every party slot has its filter on.
        /// </summary>
        public void Awake()
        {
            dropItemCounter.gameObject.SetActive(true);

            cutoutUpper.SetActive(true);
            cutoutLower.SetActive(true);
            gameObject.SetActive(true);
            // Parks the command panel four screen widths to the left; on a 1080-pixel-wide screen
            // that is X = -4320. FirstOpenCommand later tweens it to X 0.
            panelBottom.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width * 4, 35.0F);
            party.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 300);
            // Keeps the current Y and moves the list 150 pixels past the right screen edge.
            attributeList.GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.width + 150, attributeList.GetComponent<RectTransform>().anchoredPosition.y);
            pauseControlManager.gameObject.SetActive(false);
            enemyInfo.gameObject.SetActive(false);
            specialAttackCutin.gameObject.SetActive(false);
            continueMenu.gameObject.SetActive(false);
            simpleFadeScreen.SetAlpha(0);
            bosasAppeared.gameObject.SetActive(false);
            resultMenu.gameObject.SetActive(false);
            specialAttackPlayButton.gameObject.SetActive(false);
            selectSkillParty.gameObject.SetActive(false);

            charaDetailStatus.gameObject.SetActive(false);
            enemyDetailStatus.gameObject.SetActive(false);

            configButton.gameObject.SetActive(true);
            skillSkip.gameObject.SetActive(false);

            // With the default timelineId of -1, every slot gets ActiveFilter(true).
            ActivePartyStatusFilterStatus();
            SetFadeScreenRaycast(false);

            // During a tutorial the enemy detail button stays hidden. Otherwise it is parked at X
            // -500, and OpenCommand slides it to 0.
            if (enemyDetailButton != null)
            {
                if (Tutorial.Battle.TutorialStartup.Instance != null)
                {
                    enemyDetailButton.gameObject.SetActive(false);
                }
                else
                {
                    enemyDetailButton.gameObject.SetActive(true);
                    Vector2 anchor = enemyDetailButton.GetComponent<RectTransform>().anchoredPosition;
                    anchor.x = -500;
                    enemyDetailButton.GetComponent<RectTransform>().anchoredPosition = anchor;
                }
            }
        }

        /// <summary>
        /// Each cutout travels twice the screen height over one second, so it clears the screen
        /// from any starting position inside it.
        /// </summary>
        public void Show()
        {
            cutoutLower.GetComponent<RectTransform>().DOAnchorPosY(-Screen.height * 2, 1.0F).OnComplete(tCallback);
            cutoutUpper.GetComponent<RectTransform>().DOAnchorPosY(Screen.height * 2, 1.0F).OnComplete(tCallback);
        }

        void tCallback()
        {
            cutoutCounter++;
            if (cutoutCounter > 1)
            {
            }
        }

        void OnEnable()
        {

        }

        /// <summary>
        /// Recomputed every frame, so any interactable value set on pauseButton elsewhere is
        /// overwritten. The button is usable only while the scene is waiting, the command panel is
        /// open and no tutorial is running.
        /// </summary>
        void Update()
        {
            if (battleScene.IsWait() && commandIsOpen && Tutorial.Battle.TutorialStartup.Instance == null)
            {
                pauseButton.interactable = true;
            }
            else
            {
                pauseButton.interactable = false;
            }
        }

        /// <summary>
        /// Binds playerList[i] to partyStatus[i] and skips empty slots. playerList must not be
        /// longer than partyStatus, because index is used on the array directly.
        /// </summary>
        public void SetCharacterStatus(CharaActor[] playerList)
        {
            int index = 0;
            foreach (CharaActor actor in playerList)
            {
                if (partyStatus[index] != null)
                {
                    partyStatus[index].SetCharacter(actor.Chara);
                }
                index++;
            }
            // Refreshes the first UICharacterStatus found under enemyInfo, so the enemy display is
            // updated whenever the party is rebound.
            enemyInfo.GetComponentInChildren<UICharacterStatus>().UpdateStatus();
        }

        public void SetWaveText(int waveCount, int maxWaveCount)
        {
            // For example, wave 2 of 5 shows "2/5".
            waveCounter.text = waveCount + "/" + (maxWaveCount).ToString();
        }

        public void SetTurnText(int turnCount, int maxTurnCount)
        {
            // Only turnCount is displayed, as a plain number.
            turnCounter.text = (turnCount).ToString();
        }

        /// <summary>
        /// Runs only once. With isOpen, the entry animation is started but frozen at speed 0 while
        /// the panel tweens to X 0 over one second, and the animator resumes when the tween
        /// completes. Without isOpen, the panel snaps to the closed Y and is sent through its close
        /// state. Both paths then bring in the party and attribute list and enable target
        /// selection.
        /// </summary>
        public void FirstOpenCommand(bool isOpen)
        {
            if (isFirst)
            {
                return;
            }
            if (isOpen)
            {
                battleScene.seManager.PlaySeOneshot(BattleSeManager.SeType.OpenMenu);
                commandIsOpen = true;
                panelBottom.GetComponent<Animator>().Play("PanelBottomEntry");
                // Freezing the animator keeps the entry animation from playing before the
                // horizontal slide has finished.
                panelBottom.GetComponent<Animator>().speed = 0.0F;
                panelBottom.GetComponent<RectTransform>().DOAnchorPosX(0, 1.0F, true).OnComplete(() =>
                {
                    panelBottom.GetComponent<Animator>().speed = 1.0F;
                });
            }
            else
            {
                commandIsOpen = false;
                panelBottom.GetComponent<RectTransform>().DOAnchorPosY(-50, 0);
                // Speed 20 pushes the close state through almost instantly, so the panel arrives
                // already closed.
                panelBottom.GetComponent<Animator>().speed = 20.0F;
                panelBottom.GetComponent<Animator>().SetTrigger("Close");
                panelBottom.GetComponent<Animator>().SetBool("CloseReverseB", true);
                if (Tutorial.Battle.TutorialStartup.Instance == null && enemyDetailButton != null)
                {
                    enemyDetailButton.GetComponent<RectTransform>().DOAnchorPosX(-500, 0);
                }
                panelBottom.GetComponent<RectTransform>().DOAnchorPosX(0, 1.0F, true);
            }
            isFirst = true;
            BringPanels();
            selectorEnabler.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reopens the panel only when it is closed, which makes repeated calls cheap. The
        /// special-close restore runs regardless, and commandIsSpecialClose is always cleared
        /// afterwards.
        /// </summary>
        public void OpenCommand()
        {
            if (!commandIsOpen)
            {
                battleScene.seManager.PlaySeOneshot(BattleSeManager.SeType.OpenMenu);
                panelBottom.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5F, true);
                if (Tutorial.Battle.TutorialStartup.Instance == null && enemyDetailButton != null)
                {
                    enemyDetailButton.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5F);
                }
                // Setting CloseReverseB back to false undoes the closed state that CloseCommand
                // and FirstOpenCommand set on the animator.
                panelBottom.GetComponent<Animator>().speed = 1.5F;
                panelBottom.GetComponent<Animator>().SetBool("CloseReverseB", false);
                commandIsOpen = true;
            }

            // After a special-attack close, the party strip and attribute list were pushed off
            // screen by CloseCommand, so they are tweened back and the chain special-move look is
            // switched off.
            if (commandIsSpecialClose)
            {
                party.GetComponent<RectTransform>().DOAnchorPosY(-215, 1.0F, true);
                attributeList.GetComponent<RectTransform>().DOAnchorPosX(-78.5F, 1.0F, true);
                chainImage.SpecialMoveOff();
            }
            commandIsSpecialClose = false;
        }

        /// <summary>
        /// Brings the party strip and attribute list back quickly (0.2 s) but leaves the command
        /// panel closed at Y -50. It does not change commandIsOpen.
        /// </summary>
        public void OpenCommandSpecialAttackOnly()
        {
            // Runs before commandIsSpecialClose is cleared below. When reached from CloseCommand's
            // special-close branch, the flag is still true, so this filter call returns without
            // changing anything.
            ActivePartyStatusFilter();
            party.GetComponent<RectTransform>().DOAnchorPosY(-215, 0.2F, true);
            attributeList.GetComponent<RectTransform>().DOAnchorPosX(-78.5F, 0.2F, true);
            panelBottom.GetComponent<RectTransform>().DOAnchorPosY(-50, 0.5F);
            panelBottom.GetComponent<Animator>().speed = 1.5F;
            panelBottom.GetComponent<Animator>().SetTrigger("Close");
            panelBottom.GetComponent<Animator>().SetBool("CloseReverseB", true);
            chainImage.SpecialMoveOff();
            commandIsSpecialClose = false;
        }

        /// <summary>
        /// Pushes all three panels away and closes the chain image without changing any of the open
        /// or special flags.
        /// </summary>
        public void CloseAll()
        {
            ActivePartyStatusFilter();
            panelBottom.GetComponent<RectTransform>().DOAnchorPosY(-500, 0.5F);
            party.GetComponent<RectTransform>().DOAnchorPosY(500, 1.0F);
            attributeList.GetComponent<RectTransform>().DOAnchorPosX(500, 1.0F);
            chainImage.Close();
        }

        /// <summary>
        /// Closes the command panel when it is open. With isSpecialAttack, it also pushes every
        /// panel off screen for the attack. Otherwise, if the previous close was a special one, it
        /// brings the party strip back through OpenCommandSpecialAttackOnly.
        /// </summary>
        public void CloseCommand(bool isSpecialAttack = false)
        {
            // Runs before commandIsOpen is cleared, so the filter still sees the panel as open.
            ActivePartyStatusFilter();
            if (commandIsOpen)
            {
                commandIsOpen = false;
                if (Tutorial.Battle.TutorialStartup.Instance == null && enemyDetailButton != null)
                {
                    enemyDetailButton.GetComponent<RectTransform>().DOAnchorPosX(-500, 0.5F);
                }
                panelBottom.GetComponent<RectTransform>().DOAnchorPosY(-50, 0.5F);
                panelBottom.GetComponent<Animator>().speed = 1.5F;
                panelBottom.GetComponent<Animator>().SetTrigger("Close");
                panelBottom.GetComponent<Animator>().SetBool("CloseReverseB", true);
            }

            // This branch runs even when the panel was already closed. It hides the detail button
            // without the tutorial check used elsewhere.
            if (isSpecialAttack)
            {
                if (enemyDetailButton != null)
                {
                    enemyDetailButton.GetComponent<RectTransform>().DOAnchorPosX(-500, 0.5F);
                }
                panelBottom.GetComponent<RectTransform>().DOAnchorPosY(-500, 0.5F);
                party.GetComponent<RectTransform>().DOAnchorPosY(500, 1.0F);
                attributeList.GetComponent<RectTransform>().DOAnchorPosX(500, 1.0F);
                chainImage.SpecialMoveOn();
            }
            else
            {
                // The previous close was for a special attack and this one is not, so the party
                // view is restored while the command panel stays down.
                if (commandIsSpecialClose)
                {
                    if (Tutorial.Battle.TutorialStartup.Instance == null && enemyDetailButton != null)
                    {
                        enemyDetailButton.GetComponent<RectTransform>().DOAnchorPosX(-500, 0.5F);
                    }
                    panelBottom.GetComponent<RectTransform>().DOAnchorPosY(-50, 0.5F);

                    OpenCommandSpecialAttackOnly();
                }
            }

            // Stored last, so the next OpenCommand or CloseCommand knows whether the panels were
            // pushed away for a special attack.
            commandIsSpecialClose = isSpecialAttack;
        }

        /// <summary>
        /// Moves the party strip and attribute list to their shown positions over one second; the
        /// final true argument snaps values to whole pixels.
        /// </summary>
        public void BringPanels()
        {
            party.GetComponent<RectTransform>().DOAnchorPosY(-215, 1.0F, true);
            attributeList.GetComponent<RectTransform>().DOAnchorPosX(-78.5F, 1.0F, true);
        }

        /// <summary>
        /// Closes the command panel as a normal close before showing the confirm button. That
        /// leaves commandIsSpecialClose false, and the visible button keeps ActivePartyStatusFilter
        /// working.
        /// </summary>
        public void PlaySpecialAttackButton()
        {
            CloseCommand(false);
            specialAttackPlayButton.transform.gameObject.SetActive(true);
        }

        /// <summary>
        /// Does nothing unless the play button is visible, so a second cancel is harmless.
        /// Otherwise it reopens the command panel and tears down both party and enemy skill
        /// selection.
        /// </summary>
        public void CancelSpecialAttackButton()
        {
            if (specialAttackPlayButton.transform.gameObject.activeInHierarchy == false)
            {
                return;
            }
            OpenCommand();
            specialAttackPlayButton.transform.gameObject.SetActive(false);
            CloseSelectSkillParty();
            selectorEnabler.EndSkillSelectMode();
        }

        /// <summary>
        /// The selector is activated before Play so that its components are live when Play runs.
        /// </summary>
        public void PlaySelectSkillParty(bool onlyTrigger, bool isSelectAll, CharaActor trigger, List<CharaActor> actorList)
        {
            selectSkillParty.gameObject.SetActive(true);
            selectSkillParty.Play(onlyTrigger, isSelectAll, trigger, actorList);
        }

        /// <summary>
        /// Only isSelectAll is forwarded to the enemy selector.
        /// </summary>
        public void PlaySelectSkillEnemy(bool isSelectAll, CharaActor trigger, List<CharaActor> actorList)
        {
            selectorEnabler.PlaySkillSelectMode(isSelectAll);
        }

        public void CloseSelectSkillParty()
        {
            selectSkillParty.gameObject.SetActive(false);
        }

        /// <summary>
        /// Takes the selection from End and leaves the selector GameObject active;
        /// CloseSelectSkillParty is the method that hides it.
        /// </summary>
        public List<CharaActor> EndSelectSkillParty()
        {
            var result = selectSkillParty.End();
            selectSkillParty.gameObject.SetActive(true);
            return result;
        }

        public List<CharaActor> EndSelectSkillEnemy()
        {
            return selectorEnabler.End();
        }

        /// <summary>
        /// Activates the cut-in, assigns the character sprite, then starts it.
        /// </summary>
        public void PlaySpecialAttackCutin(Sprite charaSprite)
        {
            specialAttackCutin.gameObject.SetActive(true);
            specialAttackCutin.SetCuinSprite(charaSprite);
            specialAttackCutin.Play();
        }

        /// <summary>
        /// Filters only while the command panel is open or the special-attack play button is
        /// visible, and not after a special-attack close. In every other state the slot filters are
        /// left as they are.
        /// </summary>
        public void ActivePartyStatusFilter(int timelineId = -1)
        {
            if (!commandIsOpen && !specialAttackPlayButton.transform.gameObject.activeInHierarchy)
            {
                return;
            }

            if (commandIsSpecialClose)
            {
                return;
            }
            ActivePartyStatusFilterStatus(timelineId);
        }

        /// <summary>
        /// Gives the SP slider value to the first slot whose character has this timelineId. Empty
        /// slots are skipped, and no match leaves every slot unchanged.
        /// </summary>
        public void SetRecieveSp(int timelineId, float recieveSp)
        {
            for (int index = 0; index < partyStatus.Length; index++)
            {
                if (partyStatus[index].character_data == null)
                {
                    continue;
                }
                if (timelineId == partyStatus[index].character_data.timelineId)
                {
                    partyStatus[index].SetSpRecieveSlider(recieveSp);
                    break;
                }
            }
        }

        /// <summary>
        /// Empty slots always get ActiveFilter(true). For characters with timelineIds 10, 11 and 12
        /// and an argument of 11, the slots get false, true and false; any negative argument gives
        /// all true.
        /// </summary>
        public void ActivePartyStatusFilterStatus(int timelineId = -1)
        {
            for (int index = 0; index < partyStatus.Length; index++)
            {
                if (partyStatus[index].character_data == null)
                {
                    partyStatus[index].ActiveFilter(true);
                    continue;
                }

                if (timelineId < 0 || timelineId == partyStatus[index].character_data.timelineId)
                {
                    partyStatus[index].ActiveFilter(true);
                }
                else
                {
                    partyStatus[index].ActiveFilter(false);
                }
            }
        }

        /// <summary>
        /// Decides whether the fade screen takes raycasts; Awake turns this off so the full-screen
        /// image does not block input.
        /// </summary>
        public void SetFadeScreenRaycast(bool use)
        {
            simpleFadeScreen.SetRaycast(use);
        }

        /// <summary>
        /// fadeIn picks SetFadeIn and anything else picks SetFadeOut, with 0.5 seconds unless a
        /// time is given.
        /// </summary>
        public void SetFadeScreen(bool fadeIn, float time = 0.5f)
        {
            if (fadeIn)
            {
                simpleFadeScreen.SetFadeIn(time);
            }
            else
            {
                simpleFadeScreen.SetFadeOut(time);
            }
        }

        /// <summary>
        /// Shows the continue menu with whatever data it already holds; the arguments are not read.
        /// </summary>
        public void PlayContinue(BattleExchangeData exchangeMainData, int nowWave)
        {
            continueMenu.gameObject.SetActive(true);
            continueMenu.ContinueShow();
        }

        /// <summary>
        /// The menu is deactivated first and then reactivated. Callbacks and quest info are set
        /// before ContinueShow, and the item textures are reset before the current item list is
        /// added.
        /// </summary>
        public void PlayContinue(System.Action con, System.Action reti, BattleExchangeData exchangeMainData, int nowWave)
        {
            EndContinue();
            continueMenu.gameObject.SetActive(true);
            continueMenu.SetContinueSuccessCallback(con);
            continueMenu.SetRetireCallback(reti);
            continueMenu.SetInfomationData(exchangeMainData.questData.questName, exchangeMainData.questData.chapterName, nowWave, exchangeMainData.questData.maxWave);
            continueMenu.ResetItemTexture();
            List<BattleItemData> battleItemList = battleScene.battleItemManger.GetItemList();
            foreach (BattleItemData battleItemData in battleItemList)
            {
                continueMenu.AddItemTexture(battleItemData.Icon, battleItemData.Count);
            }
            continueMenu.ContinueShow();
        }

        /// <summary>
        /// Both limit methods forward straight to turnConnect.
        /// </summary>
        public void SetLimitActive(bool isActive)
        {
            turnConnect.SetLimitActive(isActive);
        }

        public void SetLimit(int limitTurn)
        {
            turnConnect.SetLimitTurn(limitTurn);
        }

        public void EndContinue()
        {
            continueMenu.gameObject.SetActive(false);
        }

        /// <summary>
        /// The config button is also hidden by PlayResult, so it has to be re-enabled here after a
        /// result.
        /// </summary>
        public void EnableConfigButton(bool isEnable)
        {
            configButton.gameObject.SetActive(isEnable);
        }

        /// <summary>
        /// Fills the result menu in order: quest info, money, event points, user experience, up to
        /// three deck characters, the friend helper, then items. The completion callback is set and
        /// ResultShow is called last. GetPlayerList must list the deck characters in the same order
        /// as playerDeckChara, because the same index is used on both.
        /// </summary>
        public void PlayResult(System.Action endCall, BattleExchangeData exchangeMainData, BattleExchangeResultData exchangeResultData)
        {
            configButton.gameObject.SetActive(false);
            resultMenu.gameObject.SetActive(true);

            resultMenu.Init();

            resultMenu.SetInfomationData(exchangeMainData.questData.questName, exchangeMainData.questData.chapterName);

            resultMenu.SetLC(exchangeResultData.getMoney);
            // The event point row is flagged visible only for a positive amount; 0 passes false.
            resultMenu.SetEventPoint(exchangeResultData.getEventPoint > 0, exchangeResultData.getEventPoint);
            resultMenu.SetExp(exchangeMainData.userData.userLevel, exchangeMainData.userData.userExp, exchangeResultData.userData.userExp,MissionTaskManager.Instance.skillFinish,0);

            // Finds the server result entry for the first player actor by matching characterCardId
            // to that actor's userCardId.
            BattleExchangeResultData.ResultChara resultFirstChara = exchangeResultData.resultChara.Find(data => data.characterCardId == battleScene.GetPlayerList()[0].Chara.GetCharaAsset().PlayerDataAsset.userCardId);
            ResultCharacterData firstData = new ResultCharacterData();
            firstData.icon = battleScene.GetPlayerList()[0].Chara.GetSprite(CharaAsset.TypeSprite.CharaIcon);
            firstData.linkPoint = resultFirstChara.fixFriendShip;
            // The gain is the final friendship minus the friendship the deck entry started with;
            // for example 120 - 100 gives 20.
            firstData.linkPlusPoint = resultFirstChara.fixFriendShip - exchangeMainData.playerDeckChara[0].friendShip;
            firstData.currentLevel = battleScene.GetPlayerList()[0].Chara.GetCharaAsset().CharaDataAsset.level;
            firstData.currentExp = battleScene.GetPlayerList()[0].Chara.GetCharaAsset().CharaDataAsset.exp;
            firstData.fixExp = resultFirstChara.fixExp;
            resultMenu.SetCaraDataFirst(firstData);
            // The second and third characters are filled only when the deck is big enough, so a
            // one-character deck sets only the first slot.
            if (exchangeMainData.playerDeckChara.Count > 1)
            {
                BattleExchangeResultData.ResultChara resultSecondChara = exchangeResultData.resultChara.Find(data => data.characterCardId == battleScene.GetPlayerList()[1].Chara.GetCharaAsset().PlayerDataAsset.userCardId);
                ResultCharacterData secondData = new ResultCharacterData();
                secondData.icon = battleScene.GetPlayerList()[1].Chara.GetSprite(CharaAsset.TypeSprite.CharaIcon);
                secondData.linkPoint = resultSecondChara.fixFriendShip;
                secondData.linkPlusPoint = resultSecondChara.fixFriendShip - exchangeMainData.playerDeckChara[1].friendShip;
                secondData.currentLevel = battleScene.GetPlayerList()[1].Chara.GetCharaAsset().CharaDataAsset.level;
                secondData.currentExp = battleScene.GetPlayerList()[1].Chara.GetCharaAsset().CharaDataAsset.exp;
                secondData.fixExp = resultSecondChara.fixExp;
                resultMenu.SetCaraDataSecond(secondData);
            }
            if (exchangeMainData.playerDeckChara.Count > 2)
            {
                BattleExchangeResultData.ResultChara resultThirdChara = exchangeResultData.resultChara.Find(data => data.characterCardId == battleScene.GetPlayerList()[2].Chara.GetCharaAsset().PlayerDataAsset.userCardId);
                ResultCharacterData thirdData = new ResultCharacterData();
                thirdData.icon = battleScene.GetPlayerList()[2].Chara.GetSprite(CharaAsset.TypeSprite.CharaIcon);
                thirdData.linkPoint = resultThirdChara.fixFriendShip;
                thirdData.linkPlusPoint = resultThirdChara.fixFriendShip - exchangeMainData.playerDeckChara[2].friendShip;
                thirdData.currentLevel = battleScene.GetPlayerList()[2].Chara.GetCharaAsset().CharaDataAsset.level;
                thirdData.currentExp = battleScene.GetPlayerList()[2].Chara.GetCharaAsset().CharaDataAsset.exp;
                thirdData.fixExp = resultThirdChara.fixExp;
                resultMenu.SetCaraDataThird(thirdData);
            }

            // A friend entry is shown only when friend data exists and friendUserId is positive.
            if (exchangeMainData.friendChara != null && exchangeMainData.friendChara.friendUserId > 0)
            {
                // The friend actor comes right after the deck characters in the player list; with
                // three deck characters it is at index 3.
                Sprite friendIcon = battleScene.GetPlayerList()[exchangeMainData.playerDeckChara.Count].Chara.GetSprite(CharaAsset.TypeSprite.CharaIcon);
                string friendSkillName = string.Empty;
                if (exchangeMainData.friendChara.charaData.skillData != null)
                {
                    friendSkillName = exchangeMainData.friendChara.charaData.skillData.skillName;
                }
                // Each status string is a level line and a name line, for example "Lv. 42"
                // followed by a newline and the name.
                string friendUserStatus = string.Format("Lv. {0}\n{1}", exchangeMainData.friendChara.friendUserLevel, exchangeMainData.friendChara.friendUserName);
                string friendCharaStatus = string.Format("Lv. {0}\n{1}", exchangeMainData.friendChara.charaData.level, exchangeMainData.friendChara.characterCardName);
                resultMenu.SetFriendData(friendIcon, friendUserStatus, friendCharaStatus, string.Empty, exchangeMainData.friendChara.friendFlag, exchangeResultData.userFriendMax);
            }

            List<BattleItemData> battleItemList = battleScene.battleItemManger.GetItemList();
            foreach (BattleItemData battleItemData in battleItemList)
            {
                resultMenu.AddItemTexture(battleItemData.Icon, battleItemData.Count);
            }

            // リザルトメニューだけ使用するCallを持つ
            resultMenu.SetEventCompCallback(endCall);
            // Called after the callback and all data are in place, so the menu opens with complete
            // information.
            resultMenu.ResultShow();
        }

        /// <summary>
        /// Friend request results are passed straight to the result menu, which must already be set
        /// up by PlayResult.
        /// </summary>
        public void OnFriendResult(BattleExchangeFriendResultData friendResult)
        {
            resultMenu.OnFriendResult(friendResult);
        }

        public void EndResult()
        {
            resultMenu.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fades to black over 0.3 seconds.
        /// </summary>
        public void EndFadeOut()
        {
            simpleFadeScreen.SetEndFadeOut(0.3f, Color.black);
        }

        public void PlayBossAppeared()
        {
            // Shows the boss-appeared display, which Awake hid and StopBossAppeared hides again.
            bosasAppeared.gameObject.SetActive(true);
        }

        public void StopBossAppeared()
        {
            bosasAppeared.gameObject.SetActive(false);
        }

        /// <summary>
        /// The skip button appears at once but stays unclickable until the coroutine below
        /// re-enables it after two seconds.
        /// </summary>
        public void OpenSkillSkipButton()
        {
            skillSkip.gameObject.SetActive(true);
            skillSkip.GetComponent<Button>().interactable = false;
            StartCoroutine(OpenSkillSkipButtonWait());
        }

        /// <summary>
        /// Two seconds after starting, it makes the skip button clickable, even if
        /// CloseSkillSkipButton has hidden it in the meantime.
        /// </summary>
        IEnumerator OpenSkillSkipButtonWait()
        {
            yield return new WaitForSeconds(2.0F);
            skillSkip.GetComponent<Button>().interactable = true;
        }

        public void CloseSkillSkipButton()
        {
            skillSkip.gameObject.SetActive(false);
        }

        public void SetSpecialAttackIcon(Sprite image)
        {
            specialButtonCharaIcon.sprite = image;
        }

        /// <summary>
        /// A null sprite hides the icon by zeroing its alpha and keeps the old sprite. A real
        /// sprite restores alpha 1 and replaces it.
        /// </summary>
        public void SetAddArmorButtonIcon(Sprite image)
        {
            if (image == null)
            {
                Color c = addArmorButtonIcon.color;
                c.a = 0;
                addArmorButtonIcon.color = c;
            }
            else
            {
                Color c = addArmorButtonIcon.color;
                c.a = 1;
                addArmorButtonIcon.color = c;
                addArmorButtonIcon.sprite = image;
            }
        }

        /// <summary>
        /// During a tutorial the button is changed only while the tutorial has freed the special
        /// command, so battle logic cannot re-enable a locked button; outside a tutorial the value
        /// always applies.
        /// </summary>
        public void SetSpecialButtonInteractable(bool interactable)
        {
            if (Tutorial.Battle.TutorialStartup.Instance != null)
            {
                if (tutorialSpCommandEnable)
                {
                    specialButton.interactable = interactable;
                }
            }
            else
            {
                specialButton.interactable = interactable;
            }
        }

        /// <summary>
        /// Works the same way as the special button, but uses tutorialArmorCommandEnable.
        /// </summary>
        public void SetAddArmorInteractable(bool interactable)
        {
            if (Tutorial.Battle.TutorialStartup.Instance != null)
            {
                if (tutorialArmorCommandEnable)
                {
                    addArmorButton.interactable = interactable;
                }
            }
            else
            {
                addArmorButton.interactable = interactable;
            }
        }

        /// <summary>
        /// Plays the cut-in sound and animation every time, then either shows the chain image with
        /// its attribute and count or closes it.
        /// </summary>
        public void OpenChainAnimation(bool isChain, ContiguousManager.Attribute attribute, int chainCount, Sprite chara, Sprite bg)
        {
            battleScene.seManager.PlaySeOneshot(BattleSeManager.SeType.ContiguousCutin);
            chainAnimation.Play(chara, bg);
            if (isChain)
            {
                chainImage.Open(attribute, chainCount);
            }
            else
            {
                chainImage.Close();
            }
        }

        public void CloseChainAnimation()
        {
            chainImage.Close();
        }

        /// <summary>
        /// Updates only the first slot whose character_data matches the actor's Chara by ==; an
        /// actor that is not in the party changes nothing.
        /// </summary>
        public void AddEnhancedSprite(CharaActor actor, int animationId, Sprite iconSprite, Sprite spriteSprite, IconRecieveType iconRecieveType)
        {
            foreach (var chara in partyStatus)
            {
                if (chara.character_data == actor.Chara)
                {
                    chara.AddEnhancedSprite(animationId, iconSprite, spriteSprite, iconRecieveType);
                    break;
                }
            }

        }
        //これは削除しない
        public void RemoveEnhancedSprite(CharaActor actor, Sprite iconSprite)
        {
            // Removes the sprite from the first matching slot only; no match does nothing.
            foreach (var chara in partyStatus)
            {
                if (chara.character_data == actor.Chara)
                {
                    chara.RemoveEnhancedSprite(iconSprite);
                    break;
                }
            }
        }

        /// <summary>
        /// Matches slots the same way as the two methods above, first match only.
        /// </summary>
        public void SetActiveIconType(CharaActor actor, bool isActive, IconRecieveType iconRecieveType)
        {
            foreach (var chara in partyStatus)
            {
                if (chara.character_data == actor.Chara)
                {
                    chara.SetActiveIconType(isActive, iconRecieveType);
                    break;
                }
            }
        }


        /// <summary>
        /// Activates the manager before opening the name image.
        /// </summary>
        public void OpenSkillName(Sprite skillName)
        {
            skillNameManager.gameObject.SetActive(true);
            skillNameManager.Open(skillName);
        }

        /// <summary>
        /// Takes the command lock first, then fills quest info and item icons and shows the first
        /// item page. The panel is activated last, once its content is in place.
        /// </summary>
        public void OpenPausePanel()
        {
            battleScene.OnCommandOn();
            BattleExchangeData battleExchangeData = battleScene.GetExchangeData();
            pauseControlManager.SetInfomation(battleExchangeData.questData.questName, battleExchangeData.questData.chapterName);
            List<BattleItemData> battleItemList = battleScene.battleItemManger.GetItemList();
            foreach (BattleItemData battleItemData in battleItemList)
            {
                pauseControlManager.AddItemTexture(battleItemData.Icon, battleItemData.Count);
            }
            pauseControlManager.ItemPageChange(0);
            pauseControlManager.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the panel, then releases the command lock taken by OpenPausePanel.
        /// </summary>
        public void ClosePausePanel()
        {
            pauseControlManager.gameObject.SetActive(false);
            battleScene.OnCommandOff();
        }

        /// <summary>
        /// Ignored unless the scene is waiting and commands are not locked, and an index past the
        /// player list is ignored too. Otherwise it takes the command lock before opening the
        /// detail view.
        /// </summary>
        public void OnCharaDetail(int charaIndex)
        {
            if (!battleScene.IsWait() || battleScene.IsCommandOff())
            {
                return;
            }
            List<CharaActor> playerList = battleScene.GetPlayerList();
            if (playerList.Count <= charaIndex)
            {
                return;
            }
            Debug.Log("Ondetail!!");
            battleScene.OnCommandOn();
            OpenCharaDetail(playerList[charaIndex]);
        }

        /// <summary>
        /// Only releases the command lock; hiding the detail view is not done here.
        /// </summary>
        public void CloseCharaDetail()
        {
            battleScene.OnCommandOff();
        }

        /// <summary>
        /// Fills the character detail view: name sprites, whole-number HP and SP, skill, armor and
        /// ability, each with a fallback text when absent, then one line per active stacked effect.
        /// </summary>
        public void OpenCharaDetail(CharaActor actor)
        {
            charaDetailStatus.DetailShow();

            charaDetailStatus.SetName(actor.Chara.GetSprite(CharaAsset.TypeSprite.StatusAttribute), actor.Chara.GetSprite(CharaAsset.TypeSprite.CharaName));

            // The casts truncate toward zero, so an HP of 99.7 is shown as 99.
            charaDetailStatus.SetHP((int)actor.Chara.HP, (int)actor.Chara.MaxHP);
            charaDetailStatus.SetSP((int)actor.Chara.SP, (int)actor.Chara.MaxSP);

            BattleExchangeData.SkillData tskill = actor.Chara.GetCharaAsset().CharaDataAsset.skillData;
            if (tskill != null)
            {
                charaDetailStatus.SetSkill(tskill.skillName, tskill.skillLevel, tskill.skillEffectiveDescription);
            }
            else
            {
                charaDetailStatus.SetSkill("なし", 0, "特殊技はありません。");
            }

            BattleExchangeData.ArmorData armor = actor.Chara.GetCharaAsset().CharaDataAsset.armorData;
            bool IsExistArmor = false;
            // Armor counts as equipped only when its master id is positive; null data and id 0
            // both give the fallback row.
            if (armor != null && armor.enhancedArmorMasterId > 0)
            {
                IsExistArmor = true;
                charaDetailStatus.SetItem(armor.enhancedArmorName, armor.enhancedArmorLevel, armor.enhancedArmorDescription);
            }
            if (!IsExistArmor)
            {
                charaDetailStatus.SetItem("なし", 0, "装備していません。");
            }
            BattleExchangeData.AbilityData ability = actor.Chara.GetCharaAsset().CharaDataAsset.abilityData;
            bool IsExistAbility = false;
            if (ability != null && ability.enhancedAbilityMasterId > 0)
            {
                IsExistAbility = true;
                charaDetailStatus.SetAbility(ability.enhancedAbilityName, ability.enhancedAbilityDescription);
            }
            if (!IsExistAbility)
            {
                charaDetailStatus.SetAbility("なし", "アビリティはありません。");
            }

            string descriptions = string.Empty;

            // Armor-type effects are skipped while ArmorEffectBlock is set, and ability-type
            // effects while AbilityEffectBlock is set. For three entries with one blocked armor
            // entry, two lines are shown, each ending in a newline.
            foreach (CharaAsset.StackEnhancedResource t in actor.Chara.GetCharaAsset().StackResourceData)
            {
                if (t.iconType == IconRecieveType.EnhancedArmor && actor.Chara.ArmorEffectBlock == true)
                {
                    continue;
                }
                if (t.iconType == IconRecieveType.EnhancedAbility && actor.Chara.AbilityEffectBlock == true)
                {
                    continue;
                }
                descriptions += t.resourceData.description + "\n";
            }
            charaDetailStatus.SetInfomation(descriptions);
        }

        /// <summary>
        /// Opens the enemy detail for the current target under the same wait and lock checks as
        /// OnCharaDetail, and labels the enemy by its position in the enemy list.
        /// </summary>
        public void OnEnemyDetail()
        {
            if (!battleScene.IsWait() || battleScene.IsCommandOff())
            {
                return;
            }
            CharaActor targetActor = battleScene.GetTarget();
            if (targetActor == null)
            {
                return;
            }
            List<CharaActor> actorList = battleScene.GetEnemyList();
            int index = 0;
            // The index is that of the first enemy with the same Chara.name, so two enemies
            // sharing a name get the same label. If none matches, the index ends at the list
            // length.
            foreach (CharaActor actor in actorList)
            {
                if (actor.Chara.name == targetActor.Chara.name)
                {
                    break;
                }
                index++;
            }

            Debug.Log("Ondetail!!");
            battleScene.OnCommandOn();
            // Index 0 to 5 maps to full-width A to F, and any other index maps to G; for example
            // index 2 gives "Ｃ".
            string characterNumber = (index == 0) ? ("Ａ") :
                                  (index == 1) ? ("Ｂ") :
                                  (index == 2) ? ("Ｃ") :
                                  (index == 3) ? ("Ｄ") :
                                  (index == 4) ? ("Ｅ") :
                                  (index == 5) ? ("Ｆ") :
                                  ("Ｇ");
            // The label is a fixed prefix followed by that letter.
            OpeEnemyDetail(targetActor, string.Format("エネミー{0}", characterNumber));

        }

        /// <summary>
        /// Like CloseCharaDetail, this only releases the command lock.
        /// </summary>
        public void CloseEnemyDetail()
        {
            battleScene.OnCommandOff();
        }

        /// <summary>
        /// Fills the enemy detail view like OpenCharaDetail, but takes the display name as a string
        /// and has no armor row.
        /// </summary>
        public void OpeEnemyDetail(CharaActor actor, string charaName)
        {
            enemyDetailStatus.DetailShow();

            enemyDetailStatus.SetName(actor.Chara.GetSprite(CharaAsset.TypeSprite.StatusAttribute), charaName);

            enemyDetailStatus.SetHP((int)actor.Chara.HP, (int)actor.Chara.MaxHP);
            enemyDetailStatus.SetSP((int)actor.Chara.SP, (int)actor.Chara.MaxSP);

            BattleExchangeData.SkillData tskill = actor.Chara.GetCharaAsset().CharaDataAsset.skillData;
            if (tskill != null)
            {
                enemyDetailStatus.SetSkill(tskill.skillName, tskill.skillLevel, tskill.skillEffectiveDescription);
            }
            else
            {
                enemyDetailStatus.SetSkill("なし", 0, "特殊技はありません。");
            }

            BattleExchangeData.AbilityData ability = actor.Chara.GetCharaAsset().CharaDataAsset.abilityData;
            bool IsExistAbility = false;
            // An ability is shown only when its master id is positive.
            if (ability != null && ability.enhancedAbilityMasterId > 0)
            {
                IsExistAbility = true;
                enemyDetailStatus.SetAbility(ability.enhancedAbilityName, ability.enhancedAbilityDescription);
            }
            if (!IsExistAbility)
            {
                enemyDetailStatus.SetAbility("なし", "アビリティはありません。");
            }

            string descriptions = string.Empty;

            // Uses the same effect-block filtering as the character detail view.
            foreach (CharaAsset.StackEnhancedResource t in actor.Chara.GetCharaAsset().StackResourceData)
            {
                if (t.iconType == IconRecieveType.EnhancedArmor && actor.Chara.ArmorEffectBlock == true)
                {
                    continue;
                }
                if (t.iconType == IconRecieveType.EnhancedAbility && actor.Chara.AbilityEffectBlock == true)
                {
                    continue;
                }
                descriptions += t.resourceData.description + "\n";
            }
            enemyDetailStatus.SetInfomation(descriptions);
        }

        /// <summary>
        /// Puts the command bar into tutorial mode. Every command and targeting is locked first,
        /// then only the commands in freeCommands are unlocked, and the guide arrows are reset to
        /// show just arrowCommands. Duplicate entries in either list do no harm.
        /// </summary>
        public void TutorialAttachi(List<Tutorial.Battle.TutorialScript.ActionId> freeCommands, List<Tutorial.Battle.TutorialScript.ActionId> arrowCommands)
        {
            attackButton.interactable = false;
            defenseButton.interactable = false;
            specialButton.interactable = false;
            addArmorButton.interactable = false;

            // Clearing these flags makes SetSpecialButtonInteractable and SetAddArmorInteractable
            // do nothing during the tutorial until the loop below frees the command again.
            tutorialArmorCommandEnable = false;
            tutorialSpCommandEnable = false;

            //0のときは全部無効なので敵ボタンも無効にしておく
            enemyTargetSelector.gameObject.SetActive(false);
            // Timeline selection is locked together with the enemy selector, and the Target
            // command unlocks both together.
            timeline.SetSelectActive(false);

            //リストで入れるのと同時に有効にしていく
            for (int i = 0; i < freeCommands.Count; i++)
            {
                // Each entry is checked against every command independently, so one list can free
                // any mix of them.
                if (freeCommands[i] == Tutorial.Battle.TutorialScript.ActionId.Attack)
                {
                    attackButton.interactable = true;
                }
                if (freeCommands[i] == Tutorial.Battle.TutorialScript.ActionId.Defence)
                {
                    defenseButton.interactable = true;
                }
                if (freeCommands[i] == Tutorial.Battle.TutorialScript.ActionId.Special)
                {
                    tutorialSpCommandEnable = true;
                    specialButton.interactable = true;
                }
                if (freeCommands[i] == Tutorial.Battle.TutorialScript.ActionId.Armor)
                {
                    tutorialArmorCommandEnable = true;
                    addArmorButton.interactable = true;
                }
                if (freeCommands[i] == Tutorial.Battle.TutorialScript.ActionId.Target)
                {
                    enemyTargetSelector.gameObject.SetActive(true);
                    timeline.SetSelectActive(true);
                }
            }

            // All arrows are hidden first so arrows from an earlier tutorial step do not remain.
            tutorialCommandArrow.SetActiveAll(false);

            //矢印を表示
            for (int i = 0; i < arrowCommands.Count; i++)
            {
                // Only the commands listed in arrowCommands get their arrow shown.
                tutorialCommandArrow.SetArrowEnable(arrowCommands[i], true);
            }
        }

        /// <summary>
        /// Returns the numberTarget of the first filled slot whose character has this timelineId.
        /// Null slots and slots without a character are skipped, and null is returned when nothing
        /// matches.
        /// </summary>
        public Transform GetPlayerPartyStatusDamagePosition(int timelineId)
        {
            for (int index = 0; index < partyStatus.Length; index++)
            {
                if (partyStatus[index] == null)
                {
                    continue;
                }

                if (partyStatus[index].character_data == null)
                {
                    continue;
                }

                if (partyStatus[index].character_data.timelineId != timelineId)
                {
                    continue;
                }

                return partyStatus[index].numberTarget;
            }
            return null;
        }


    }
}
