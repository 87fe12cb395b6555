/*
 * Fills the battle confirmation screen. The opponent's three slots come either from the target
 * player's first deck or from an extra deck, and the player's own deck is paged through five
 * decks. Display must run first, since every other method reads data_. Card art loads
 * asynchronously, so icons update when each load callback fires rather than when the method
 * returns.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using AW_MasterManager;
using AssetBundles;

public class LegionEventBattleConfView : MonoBehaviour, IView<LegionEventBattleConfModel>
{
	private LegionEventBattleConfModel data_;

	public int selectedDeck {
		get;
		protected set;
	}

	public Text target_user_name;
	public DeckView deck;
	public Text DeckName;
	public Text DeckNumber;

	public Button StartBattleButton;
	public Button AbilityButton;

	[Serializable]
	public class TargetDeckSlot
	{
		public Image    icon;
		public Text		skill_name;
	}
	public TargetDeckSlot[] target_deck_slot = new TargetDeckSlot[3];

	public List<GameObject> dot_list;

	public void Display(LegionEventBattleConfModel data)
	{
		data_ = data;

		// A group id of -1 shows a player opponent; any other value selects the extra deck.
		if (data.event_team_extra_deck_masters_group_id == -1) {
			DisplayUserDeck ();
		} else {
			DisplayExtraDeck ();
		}

		// main_deck_no is one-based, so deck 1 becomes index 0.
		selectedDeck = data.main_deck_no - 1;
		UpdateDack ();
	}

	private void DisplayUserDeck()
	{
		// パーティ
		target_user_name.text = data_.target_user_name;
		// Only the first entry of target_deck_info is shown; slots past its slot_info length, or
		// with card id 0, get the empty-card art.
		for (int index = 0; index < target_deck_slot.Length; index++) 
		{
			if (index >= data_.target_deck_info[0].slot_info.Length) {
				NoSlot (index);
				continue;
			}

			if (data_.target_deck_info[0].slot_info[index].card_masters_id == 0) {
				NoSlot (index);
			}else {
				ChildrenAssetLoader loader = new ChildrenAssetLoader ();

				loader.parentName = AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.CARD_PATH);
				loader.childrenName = CardPaths.WholeCard(data_.target_deck_info[0].slot_info[index].card_masters_id);
				// The for variable is shared by all iterations, so the lambda captures a copy;
				// otherwise every callback would use the value left after the loop, which equals
				// the array length.
				int slotIndex = index;
				loader.LoadCompCallbackSprite = (asset) => { target_deck_slot[slotIndex].icon.sprite = asset;};
				AssetBundleManager.Instance.LoadAssetStorage (loader);
				target_deck_slot[index].skill_name.text = string.Empty;
				CardMaster card = MasterManager.Instanse.CardMaster[data_.target_deck_info[0].slot_info[index].card_masters_id];
				target_deck_slot [index].skill_name.text = MasterManager.Instanse.SkillMaster [card.skill_id].name;
			}
		}
	}

	private void DisplayExtraDeck()
	{
		// パーティ
		target_user_name.text = string.Empty;
		for (int index = 0; index < target_deck_slot.Length; index++) 
		{
			// Here extra_deck_info is indexed by slot, whereas the user path reads the slot_info
			// of a single deck.
			if (index >= data_.extra_deck_info.Length) {
				NoSlot (index);
				continue;
			}

			if (data_.extra_deck_info[index].card_masters_id == 0) {
				NoSlot (index);
			}else {
				ChildrenAssetLoader loader = new ChildrenAssetLoader ();

				loader.parentName = AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.CARD_PATH);
				loader.childrenName = CardPaths.WholeCard(data_.extra_deck_info[index].card_masters_id);
				int slotIndex = index;
				loader.LoadCompCallbackSprite = (asset) => { target_deck_slot[slotIndex].icon.sprite = asset; };
				AssetBundleManager.Instance.LoadAssetStorage (loader);
				target_deck_slot[index].skill_name.text = string.Empty;
				CardMaster card = MasterManager.Instanse.CardMaster[data_.extra_deck_info[index].card_masters_id];
				target_deck_slot [index].skill_name.text = MasterManager.Instanse.SkillMaster [card.skill_id].name;
			}
		}
	}

	/// <summary>
	/// Loads the empty-card sprite into the slot and clears its skill name; index is a parameter,
	/// so each callback keeps its own value.
	/// </summary>
	private void NoSlot(int index) 	{
		
		ChildrenAssetLoader c_loader = new ChildrenAssetLoader ();
		c_loader.parentName = AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.CARD_PATH);
		c_loader.childrenName = CardPaths.CardEmpty();
		c_loader.LoadCompCallbackSprite = (asset) => { target_deck_slot[index].icon.sprite = asset; };
		AssetBundleManager.Instance.LoadAssetStorage (c_loader);
		target_deck_slot [index].skill_name.text = string.Empty;
	}

	public void UpdateDack()
	{
		// Deck keys are one-based: index 2 looks up deck 3 and shows 3/5. A missing deck shows a
		// numbered default name and disables both the Start and Ability buttons.
		if (data_.user_deck.Decks.ContainsKey (selectedDeck + 1)) {
			DeckName.text = data_.user_deck.Decks [selectedDeck + 1].name;
			StartBattleButton.interactable = true;
		} else {
			DeckName.text = "デッキ" + (selectedDeck + 1);
			StartBattleButton.interactable = false;
		}
		DeckNumber.text = string.Format ("{0}/{1}", selectedDeck + 1, 5);

		for (int i = 0; i < dot_list.Count; i++) {
			dot_list [i].transform.GetChild (0).gameObject.SetActive (false);
		}
		// dot_list must hold at least selectedDeck + 1 entries; the first child of each dot is
		// what gets toggled.
		dot_list [selectedDeck].transform.GetChild (0).gameObject.SetActive (true);

		deck.Display (data_.user_deck, data_.user_card_list, data_.user_ea, selectedDeck + 1, false);
		if (data_.user_deck.Decks.ContainsKey (selectedDeck + 1)) {
			AbilityButton.interactable = true;
		} else {
			AbilityButton.interactable = false;
		}
	}

	public void OnClickLeftArrow()
	{
		// Adding 5 before the modulo keeps the index non-negative: from 0 it wraps to 4, and from
		// 4 the right arrow wraps to 0.
		selectedDeck = (selectedDeck - 1 + 5) % 5;
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide ();
		UpdateDack ();
	}
	public void OnClickRightArrow()
	{
		selectedDeck = (selectedDeck + 1) % 5;
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide ();
		UpdateDack ();
	}
	// デッキ変更
	public void ChangeDeck(int deckNum)
	{
		// deckNum is compared with selectedDeck directly, so callers pass a zero-based index from
		// 0 to 4; choosing the current deck returns without redrawing.
		int addNum = deckNum - selectedDeck;
		if (0 == addNum) {
			return;
		}

		selectedDeck = deckNum;
		UpdateDack ();
	}
}
