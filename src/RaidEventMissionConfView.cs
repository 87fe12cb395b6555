/*
 * Renders the raid confirmation screen from the model: boss name, level, attribute icon, HP
 * slider, a boss image loaded from an asset bundle, stage text, the remaining time and the
 * selected deck. The controller calls UpdateRemainsTime each frame, which refreshes Now_Date from
 * the game clock and sets Inactive_Flag once the raid window is over. selectedDeck is a 0-based
 * index over five deck slots, looked up and shown as selectedDeck + 1. The arrow buttons wrap
 * around, and UpdateDack redraws the deck name, dots, deck and button states.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using KN_Module;
using AW_GameTimeManager;
using AssetBundles;
using Audio;

/// <summary>
/// イベントレイドデッキ編成ビュー
/// </summary>
public class RaidEventMissionConfView : MonoBehaviour, IView<RaidEventMissionConfModel>
{
	/// <summary>データ</summary>
	RaidEventMissionConfModel data_;

	/// <summary>期間切れフラグ取得</summary>
	/// <value>期間切れフラグ</value>
	public bool Inactive_Flag { get; protected set;}

	/// <summary>ボス情報</summary>
	public Text boss_name;
	public Text boss_level_num;
	public List<Image> attribute_list;
	public Image[] attribute;
	public Image boss_thumb;
	public Image Boss;
	public Text hp_num;
	public Slider hp_slider;
	public Text last_time;

	public Text stage_title;
	public Text stage_description;
	public DeckView deck;

	/// <summary>デッキ名表示テキスト</summary>
	public Text DeckName;

	/// <summary>デッキナンバー表示テキスト</summary>
	public Text DeckNumber;

	/// <summary>戦闘開始ボタン</summary>
	public Button StartBattleButton;

	/// <summary>アビリティ確認ボタン</summary>
	public Button AbilityButton;

	/// <summary>デッキ切り替えドット</summary>
	public List<GameObject> dot_list;

	/// <summary>現在選択デッキ</summary>
	public int selectedDeck { get; protected set;}

	/// <summary>
	/// ビュー表示
	/// </summary>
	/// <param name="data">データ</param>
	public void Display(RaidEventMissionConfModel data)
	{
		data_ = data;

		Inactive_Flag = false;

		// Assumes a successful load, since Summary, Master, RaidBossMaster and StageMaster are
		// read without null checks.
		boss_name.text = data.RaidBossMaster.name;
		boss_level_num.text = data.Master.level.ToString();
		setAttribute(data.RaidBossMaster.attribute_type_masters_id);
		int now_hp = data.Summary.now_hp;
		int hp = data.Master.hp;
		hp_num.text = now_hp.ToString();
		// スライダー
		hp_slider.minValue = 0f;
		hp_slider.maxValue = hp;
		hp_slider.value = now_hp;

		string parent_name = string.Format("eventraidid_{0}", data.Summary.event_raid_masters_id);
		string child_name = string.Format ("tab_boss_image_{0}", data.RaidBossMaster.id);
		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		// The bundle path layout depends on the loading mode: with LoadingDataResources set, the
		// parent name gets an "eventraid/" prefix and a trailing slash.
		if (AssetBundleManager.LoadingDataResources) {
			loader.parentName = "eventraid/" + parent_name + "/";
			loader.childrenName = child_name;
		} else {
			loader.parentName = parent_name;
			loader.childrenName = child_name;
		}
		// The boss sprite is set from the loader's completion callback, not here.
		loader.LoadCompCallbackSprite = asset => 
		{
			Boss.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage (loader);

		this.DisplayRemainsTime();

		stage_title.text = data.StageMaster.name;
		stage_description.text = data.StageMaster.description_text;

		// main_deck_no is 1-based, so deck 3 becomes index 2.
		selectedDeck = data_.main_deck_no - 1;
		UpdateDack();
	}

	/// <summary>
	/// 残り時間表記
	/// </summary>
	public void DisplayRemainsTime() {
		if (Inactive_Flag) {
			return;
		}

		// A discover time later than the current time is logged as an error and marks the view
		// inactive, as does a current time past limit_datetime. Once inactive, later calls return
		// at once and the text keeps its last value.
		if (data_.Summary.discover_datetime > data_.Now_Date) {
			Debug.LogError ("----ERROR_DISCOVER_TIME----");
			Inactive_Flag = true;
			return;
		}

		if (data_.Now_Date > data_.Summary.limit_datetime) {
			Inactive_Flag = true;
			return;
		}
		System.TimeSpan b = data_.Summary.limit_datetime - data_.Now_Date;
		// Hours are the total count, while minutes and seconds are the component values; a span of
		// 1 day 2 h 3 min 4 s shows as 26:03:04.
		last_time.text = string.Format ("{0:00}:{1:00}:{2:00}", (int)b.TotalHours, b.Minutes, b.Seconds);
	}
	/// <summary>デバック用属性切り替え</summary>
	public void DebugBtn()
	{
		// Cycles the shown attribute icon through attribute_list and wraps to 0 after the last
		// index.
		keep_attribute++;
		if( keep_attribute > attribute_list.Count - 1 ) {
			keep_attribute = 0;
		}
		setAttribute(keep_attribute);
	}

	public void UpdateRemainsTime()
	{
		data_.Now_Date = GameTimeManager.Instance.Now;
		this.DisplayRemainsTime();
	}

	int keep_attribute = 0; // デバック用に用意してます。
	#region デッキ更新
	/// <summary>デッキ更新</summary>
	public void UpdateDack()
	{
		// Deck data is keyed by 1-based deck number; an empty slot gets a default label and
		// disables both the start and ability buttons.
		if( data_.user_deck.Decks.ContainsKey(selectedDeck + 1) ) {
			DeckName.text = data_.user_deck.Decks[selectedDeck + 1].name;
			StartBattleButton.interactable = true;
		}else{
			DeckName.text = string.Format("{0}{1}", "デッキ", selectedDeck + 1);
			StartBattleButton.interactable = false;
		}
		// The total of five is fixed and matches the modulo used by the arrow handlers.
		DeckNumber.text = string.Format("{0}/{1}", selectedDeck + 1, 5);

		// ドット更新
		for( int i = 0; i < dot_list.Count; i++ ) {
			// Every dot's first child is hidden, then only the selected one is shown. dot_list
			// needs an entry with a child for each index 0 to 4 that the arrows can reach.
			dot_list[i].transform.GetChild(0).gameObject.SetActive(false);
		}
		dot_list[selectedDeck].transform.GetChild(0).gameObject.SetActive(true);

		// デッキ位置
		deck.Display(data_.user_deck, data_.user_card_list, data_.user_ea, selectedDeck + 1);

		if ( data_.user_deck.Decks.ContainsKey(selectedDeck + 1) ) {
			AbilityButton.interactable = true;
		}else{
			AbilityButton.interactable = false;
		}
	}

	/// <summary>デッキ左矢印押下</summary>
	public void OnClickLeftArrow()
	{
		// Adding 5 before the modulo makes moving left from 0 wrap to 4 instead of giving -1.
		selectedDeck = ( selectedDeck - 1 + 5 ) % 5;
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();
		UpdateDack();
	}

	/// <summary>デッキ右矢印押下</summary>
	public void OnClickRightArrow()
	{
		selectedDeck = ( selectedDeck + 1 ) % 5;
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();
		UpdateDack();
	}

	/// <summary>デッキ変更</summary>
	public void ChangeDeck(int deckNum)
	{
		// Picking the current deck does nothing; deckNum is used as a 0-based index with no range
		// check.
		int diff = deckNum - selectedDeck;
		if (diff == 0) {
			return;
		}

		selectedDeck = deckNum;
		UpdateDack ();
	}
	#endregion

	/// <summary>
	/// 属性設定
	/// </summary>
	/// <param name="attributeType">属性Type</param>
	private void setAttribute(int attributeType)
	{
		foreach(Image attribute in attribute_list)
		{
			attribute.gameObject.SetActive(false);
		}
		// attributeType is used directly as a list index, so it must lie between 0 and
		// attribute_list.Count - 1.
		attribute_list[attributeType].gameObject.SetActive(true);
	}
}
