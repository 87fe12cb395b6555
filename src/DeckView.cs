/*
 * Builds the three-slot deck display for one deck number. It clears previous children, then clones
 * a DeckCardView for each slot 1 to NUM_CARDS, passing the card master id and any enhanced
 * armament. When infoOrigin and CardInfoPrefab are both set, it also clones a per-slot CardStats
 * panel. Each card's taps are forwarded as slot numbers through SelectCardTap, SelectCardLongTap
 * and SelectEaTap, which a controller subscribes to.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class DeckView : MonoBehaviour
{
    /// <summary>
    /// Slots are numbered from 1, matching the keys of the deck dictionaries.
    /// </summary>
    const int NUM_CARDS = 3;

    public Transform cardsOrigin;

    public DeckCardView CardPrefab;
    public Transform infoOrigin;
    public CardStats CardInfoPrefab;
    public CardStats CardInfoPrefabMain;
    public CardStats CardInfoPrefabSub1;
    public CardStats CardInfoPrefabSub2;

    /// <summary>
    /// Every call rebuilds all cards and info panels from scratch, so the listeners added below
    /// belong only to the new clones.
    /// </summary>
    public virtual void Display(AW_DataClasses.UserDeck user_deck, AW_DataClasses.UserCardList user_cards, AW_DataClasses.UserEnhancedArmament user_ea, int deck_no, bool non_select=false)
    {
        this.Clear();
        var main_card = user_deck.getMainCard(deck_no);
        var ea_list = user_deck.getEnhancedArmament(deck_no);

        for (var i = 1; i <= NUM_CARDS; i++)
        {
            var card = Utils.Clone<DeckCardView>(CardPrefab, cardsOrigin, false, false);
            var card_master_id = 0;
            var equip_master_id = 0;
            UserEnhancedArmorModel user_enhance_equip = null;
            // A slot with no main card passes master id 0 to the card view.
            if (main_card != null && main_card.ContainsKey(i))
            {
                card_master_id = user_cards.List[main_card[i]].card_masters_id;
            }
            // An armament id of 0 or less is treated as no equipment, and a null model is passed.
            if(ea_list!=null && ea_list.ContainsKey(i) && ea_list[i] > 0){
                equip_master_id = user_ea.List[ea_list[i]].equip_masters_id;
                user_enhance_equip = new UserEnhancedArmorModel(user_ea.List[ea_list[i]]);
            }
            card.Display(card_master_id, user_enhance_equip, i,non_select);

            // The lambda reads card.slot when the tap happens, so the event carries whatever slot
            // the card view holds at that time.
            card.OnPortraitSelection.AddListener(() => {
                this.SelectCardTap.Invoke(card.slot);
            });
            card.OnPlaceholderSelection.AddListener(() => {
                // 空欄が選択されてもカードタップ
                this.SelectCardTap.Invoke(card.slot);
            });
            card.OnLongTap.AddListener(() => {
                this.SelectCardLongTap.Invoke(card.slot);
            });

            card.OnButtonSelection.AddListener(() => {
                this.SelectEaTap.Invoke(card.slot);
            });

            // 選択されたカードの情報
            if (this.infoOrigin != null && this.CardInfoPrefab != null)
            {
                // Flipping is only allowed when the slot's dictionary has a positive id under key
                // 0.
                var dic = user_deck.getDeckSlotCard(deck_no, i);
                var isAbleToFlip = false;
                if (dic != null && dic.ContainsKey(0) && dic[0] > 0)
                {
                    isAbleToFlip = true;
                }

                CardStats info = null;
                switch (i)
                {
                    case 1:
                        // The flag is set on the prefab before cloning so the clone inherits it;
                        // the prefab object itself keeps the last value written.
                        CardInfoPrefabMain.flipButton.interactable = isAbleToFlip;
                    info = Utils.Clone<CardStats>(CardInfoPrefabMain, infoOrigin, false, false);
                        break;
                    case 2:
                        CardInfoPrefabSub1.flipButton.interactable = isAbleToFlip;
                        info = Utils.Clone<CardStats>(CardInfoPrefabSub1, infoOrigin, false, false);
                        break;
                    case 3:
                        CardInfoPrefabSub2.flipButton.interactable = isAbleToFlip;
                        info = Utils.Clone<CardStats>(CardInfoPrefabSub2,infoOrigin, false, false);
                        break;
                    default:
                        info = Utils.Clone<CardStats>( CardInfoPrefab,infoOrigin,false,false);
                        break;
                }

                info.Display(user_deck.getDeckSlotCard(deck_no, i), user_cards);
            }
        }
    }



    /// <summary>
    /// Unity defers Destroy to the end of the frame, so childCount stays the same during each loop
    /// and indexing by i reaches every child.
    /// </summary>
    protected void Clear()
    {
        for (var i = 0; i < cardsOrigin.childCount; i++)
        {
            Destroy(cardsOrigin.GetChild(i).gameObject);
        }
        if (this.infoOrigin != null && this.CardInfoPrefab != null)
        {
            for (var i = 0; i < infoOrigin.childCount; i++)
            {
                Destroy(infoOrigin.GetChild(i).gameObject);
            }
        }
    }



    public OnCardEvent OnCardTap = new OnCardEvent();
    public OnCardEvent OnCardAdd = new OnCardEvent();
    public OnCardEvent OnCardLongTap = new OnCardEvent();
    public OnCardEvent OnButtonTap = new OnCardEvent();
    /// <summary>
    /// Raised with the slot number (1 to 3); the controller maps it to the current deck.
    /// </summary>
    public OnSelectEvent SelectCardTap = new OnSelectEvent();
    public OnSelectEvent SelectCardLongTap = new OnSelectEvent();
    public OnSelectEvent SelectEaTap = new OnSelectEvent();

    public class OnCardEvent : UnityEvent<DeckUserCardModel> { }
    public class OnSelectEvent : UnityEvent<int> {}
}
