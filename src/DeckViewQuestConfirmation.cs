/*
 * Fills a quest-confirmation deck panel with one card view per slot, 1 through 3, for the chosen
 * deck, and adds a stats panel per slot when an info origin and CardInfoPrefab are set. A tap on
 * any slot's portrait, placeholder or button goes through OnClick. OnClick switches the navigation
 * bar's party button to the party formation scene for the deck number saved by the last Display
 * call.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using AW_DataClasses;

public class DeckViewQuestConfirmation : DeckView
{
	private NavigateTo partyToggle_ = null;
    private int deckNo = -1;

    public override void Display(UserDeck user_deck, UserCardList user_cards, UserEnhancedArmament user_ea, int deck_no, bool non_select = false)
    {
		// The navigation button is looked up by its scene path until it is found; if that path
		// does not exist, partyToggle_ stays null and OnClick does nothing.
		if (partyToggle_ == null) {
			var go = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 2");
			if (go != null) {
				partyToggle_ = go.GetComponent<NavigateTo> ();
			}
		}

        // Saved so that OnClick opens formation for the deck that was last displayed.
        deckNo = deck_no;
		Clear();
		var low_map = user_deck.getMainCard(deck_no);
        var ea_map = user_deck.getEnhancedArmament(deck_no);
		for (int i = 1; i <= 3; ++i)
		{
			DeckCardView deck_card_view = Utils.Clone<DeckCardView>(CardPrefab, cardsOrigin);

			// A master id of 0 is passed for an empty slot, and an armament entry of 0 or less
			// counts as none, which leaves ea null.
			int master_id = 0;
			int e_master_id = 0;
			UserEnhancedArmorModel ea = null;
			if (low_map != null && low_map.ContainsKey(i)) {
				// low_map maps a slot number to a key in user_cards.List, and that entry gives the
				// card's master id.
				master_id = user_cards.List [low_map[i]].card_masters_id;
			}
			if (ea_map != null && ea_map.ContainsKey(i) && ea_map[i] > 0 ) {
				e_master_id = user_ea.List [ea_map[i]].equip_masters_id;
                ea = new UserEnhancedArmorModel(user_ea.List [ea_map [i]]);
			}
            deck_card_view.Display(master_id, ea, i, non_select);
            // All three events share one handler, so a tap on any part of any slot opens
            // formation.
            deck_card_view.OnPortraitSelection.AddListener(() => {OnClick();});
            deck_card_view.OnPlaceholderSelection.AddListener(() => {OnClick();});
            deck_card_view.OnButtonSelection.AddListener(() => {OnClick();});

			if (infoOrigin != null && CardInfoPrefab != null)
			{
                CardStats stats = null;
                // Slot 1 uses the main prefab and slots 2 and 3 use the sub prefabs; the default
                // branch is only for slot numbers outside 1..3.
                switch (i)
                {
                    case 1:
                        stats = Utils.Clone<CardStats>(CardInfoPrefabMain, infoOrigin);
                        break;
                    case 2:
                        stats = Utils.Clone<CardStats>(CardInfoPrefabSub1, infoOrigin);
                        break;
                    case 3:
                        stats = Utils.Clone<CardStats>(CardInfoPrefabSub2, infoOrigin);
                        break;
                    default:
                        stats = Utils.Clone<CardStats>(CardInfoPrefab, infoOrigin);
                        break;
                }
                stats.Display(user_deck.getDeckSlotCard(deck_no, i), user_cards);
			}
		}
    }

    public void OnClick()
    {
        if (partyToggle_ == null)
        {
            return;
        }
        // Calls NullCheckpoint before the switch, then passes a PartyFormationMainModel built from
        // the saved deckNo.
        UISceneManager.Instance.NullCheckpoint();
		partyToggle_.ToggleNavigateSwitchToggleFromScript(UIScene.Id.PartyFormationMain, new PartyFormationMainModel(deckNo), true);
    }
}
