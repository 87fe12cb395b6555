/*
 * Drives the raid deck-confirmation screen. Dispatch stores the loaded model, has the view render
 * it, resets the time-up guard and hides the stamina warning panel. Update asks the view each
 * frame to refresh the remaining time and raises the time-up popup once; the popup's OK button
 * transitions to the raid top scene. The start button checks battle stamina, then passes the
 * summary id and the view's 1-based deck number to the battle load scene. The item and close
 * buttons hide the warning panel, and the shop button does too when its navigation toggle was
 * found.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using AssetBundles;
using Audio;

/// <summary>
/// イベントレイドデッキ編成コントローラー
/// </summary>
public class RaidEventMissionConfController : Controller<RaidEventMissionConfModel>
{
	/// <summary>BE不足時警告パネル</summary>
	public GameObject BEMissingWarningPanel;

	#region View Script Class
	/// <summary>ビュー</summary>
	public RaidEventMissionConfView view_;
	#endregion

	#region Model Class
	/// <summary>モデル</summary>
	public RaidEventMissionConfModel model;
	#endregion

	/// <summary>
	/// Keeps the time-up popup from being raised more than once; it is cleared again on every
	/// Dispatch.
	/// </summary>
	bool dialog_flag = false;

	readonly string TIME_UP_TEXT = "時間切れです\nレイド一覧へ戻ります";

	/// <summary>有効時</summary>
	void OnEnable()
	{
		// Looks the navigation bar button up by its scene path only while none is cached; if the
		// object is not found, shopToggle_ stays null and OnClickShopButton returns without doing
		// anything.
		if (shopToggle_ == null) {
			GameObject go = GameObject.Find ("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 5");
			if (go != null) {
				shopToggle_ = go.GetComponent<NavigateTo> ();
			}
		}
	}

	/// <summary>無効時</summary>
	void OnDisable()
	{
		if (model != null) {
			// Puts the deck choice from party formation back to -1, so the next ApiRequest uses
			// the server's select_deck_no again.
			model.partyFormationSelectDeckNo = -1;
		}
	}

	/// <summary>
	/// データ読み込み完了通知受け取り
	/// </summary>
	/// <param name="data">イベントレイドデッキ編成情報モデル</param>
	public override void Dispatch(RaidEventMissionConfModel data)
	{
		model = data;
		Display(data);
		dialog_flag = false;
		BEMissingWarningPanel.SetActive (false);
	}

	/// <summary>表示更新</summary>
	/// <param name="data">イベントレイドミッション確認情報モデル情報</param>
	public void Display(RaidEventMissionConfModel data)
	{
		view_.Display(data);
	}

	/// <summary>アビを確認ボタンを押下</summary>
	public void OnClickAbilityButton()
	{
		Dictionary<int, int> abilities = new Dictionary<int, int>();
		// The view's selectedDeck is 0-based while deck data is keyed by 1-based number, hence the
		// +1; each entry's value indexes user_card_list.List, and that card's ability id is stored
		// under the entry's key.
		Dictionary<int, int> id_temp = model.user_deck.getMainCard(view_.selectedDeck + 1);
		foreach(KeyValuePair<int, int> t in id_temp)
		{
			AW_DataClasses.UserCardList.CardList temp = model.user_card_list.List[t.Value];
			abilities.Add(t.Key, temp.ability_id);
		}
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.Transition(UIScene.Id.PopupAbility, new AbilityModel(view_.deck, null, abilities, null), false);
	}

	public void Update(){
		view_.UpdateRemainsTime ();
		// The view sets Inactive_Flag once the raid window is over, and dialog_flag makes this
		// branch run only once per Dispatch.
		if (view_.Inactive_Flag && !dialog_flag) {
			dialog_flag = true;
			ShowDialogRaidTimeUp();
		}
	}
	public void ShowDialogRaidTimeUp()
	{
		var UIM = UISceneManager.Instance;
		UIScene.Id DIID = UIScene.Id.PopupMessage;
		PopupModel.TitleLabel PTID = PopupModel.TitleLabel.Msg;
		string PIMsg = TIME_UP_TEXT;
		string PIDat = " ";
		Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> DICPTR = new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();

		DICPTR.Add(PopupModel.ComponentLabel.OkBt, delegate (PopupController controller, PopupModel.Payload payload)
		{
			UISceneManager.Instance.Transition(UIScene.Id.RaidEventTop, null, true);
		});
		UIM.LocalTransition(DIID, new PopupModel(PTID
			, PIMsg
			, PIDat
			, DICPTR
		));
	}

	public void OnClickStartBtn() {
		// With less than one battle stamina, the warning panel is shown and no battle is started.
		if( UserStatusManager.Instance.UserStatusModel.ingame_now_battle_stamina < 1 ) {
			BEMissingWarningPanel.SetActive(true);
			return;
		}

		BattleLoadModel battleLoadModel = new BattleLoadModel ();
		battleLoadModel.raid_boss_summary_id = model.SummaryId;
		battleLoadModel.select_deck_no = view_.selectedDeck + 1;

		UISceneManager.Instance.LocalTransition(UIScene.Id.BattleLoad, battleLoadModel);
	}

	public void OnClickBackButton() {
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
		UISceneManager.Instance.Back (UIScene.Id.RaidEventMissonConf);
	}

	NavigateTo shopToggle_ = null;
	public void OnClickShopButton()
	{
		if (shopToggle_ == null) {
			return;
		}
		BEMissingWarningPanel.SetActive(false);
		shopToggle_.ToggleNavigateSwitchToggleFromScript (UIScene.Id.Shop, null, true, string.Empty, true, false);
	}

	public void OnClickItemButton() {
		BEMissingWarningPanel.SetActive(false);
		UISceneManager.Instance.Transition (UIScene.Id.ItemTop, null, true);
	}
	public void OnClickCloseButton() {
		BEMissingWarningPanel.SetActive(false);
	}
}
