/*
 * Holds scene references for the battle screen's panels, party status widgets, command buttons,
 * wave and turn counters, and the fight, win and wave animation objects. Awake hides the four
 * animation objects. The other methods in the class have empty bodies, and the two coroutines
 * yield once and then end.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
namespace Battle.TBC {


  public class BattleUIManager : MonoBehaviour {
    public GameObject cutoutUpper;
    public GameObject cutoutLower;

    public GameObject panelBottom;
    public GameObject party;
    public GameObject enemyInfo;
    public EnemyTarget selectorEnabler;
    public GameObject attributeList;
    int cutoutCounter = 0;
    public Button attackButton;
    public Button defenseButton;
    public Button specialButton;
    public Button addArmorButton;
    public PartyDetailPanel partyDetail;
    public GameObject pausePanel;
    public Text waveCounter;
    public Text turnCounter;
    public UICharacterStatus[] partyStatus;
    public GameObject fight3dAnim;
    public GameObject win3dAnim;
    public GameObject wave1Anim;
    public GameObject wave2Anim;

    void OnEnable() {
    }

    float previousTimeScale = 1.0f;

    /// <summary>
    /// Awake runs before Start on the same object, so the fight, win and both wave animations start
    /// inactive. Each of the four references must be assigned in the scene, because calling
    /// SetActive on an unassigned field throws.
    /// </summary>
    public void Awake() {
      fight3dAnim.SetActive(false);
      win3dAnim.SetActive(false);
      wave1Anim.SetActive(false);
      wave2Anim.SetActive(false);
    }

    internal void DisplayEnemyInfo(BattleCharacter value) {
    }

    public void Start() {
    }

    void FillCharacterData() {
    }

    public void StartNextWave(int waveNumber) {
    }

    public void Show() {
    }

    private void tCallback() {
    }

    /// <summary>
    /// Yielding a plain value makes Unity resume the coroutine on the next frame, so a caller
    /// waiting on this coroutine continues one frame later.
    /// </summary>
    public IEnumerator BringPanels() {
      yield return -1;
    }

    public IEnumerator PlayWonAnimation(Action callback) {
      yield return -1;
    }

    public void DisableInteraction() {
    }

    public void ReenableInteraction() {
    }

    public void BringDetailPanel(BattleCharacter cha) {
    }

    public void BringDetailPanel() {
    }
    public void RemoveDetailPanel() {
    }

    public void BringPauseMenu() {
    }

    public void RemovePauseMenu() {
    }

    public void UpdateEnabledButtons(BattleCharacter c) {
    }

    public void BackToMainMenu() {
    }

    internal void UpdateUi() {
    }

    internal void SpecialAtkRemoveUI() {
    }

    internal void SpecialAtkReturnUI() {
    }

    internal void BringCutin(BattleCharacter battleCharacter) {
    }

    public void CloseBottomUI() {
    }
    public void OpenBottomUI() {
    }
    public void StaticCloseUI() {
    }
    public void StaticOpenUI() {
    }
  }
}
