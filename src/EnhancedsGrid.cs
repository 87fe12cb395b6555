/*
 * Lays out one cloned `GridCard` per armor in the model's pool. Each card whose armor id matches
 * an entry in `gray` is grayed out. `cards` holds the cards in pool order, so a card's index maps
 * back to its armor. A tap passes through `EnhancedSelected`, which fires `OnCardTap` only for
 * non-gray armors, and a long tap opens the details scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class EnhancedsGrid : MonoBehaviour, IView<EnhancedsGridModel>
{
    public class OnCardTapEvent : UnityEvent<UserEnhancedArmorModel> { }

    public OnCardTapEvent OnCardTap = new OnCardTapEvent();

    private GridCard[] cards;

    private EnhancedsGridModel model;

    public GridCard cardTemplate;

    public Transform cardsOrigin;

    /// <summary>
    /// Returns false and fires nothing when any non-null gray entry shares the tapped card's
    /// `EnhancedArmorId`.
    /// </summary>
    public bool EnhancedSelected(GridCard c)
    {
        UserEnhancedArmorModel tappedCardModel = CardViewToModel(c);

        if (model.gray.Where(m => m != null && m.EnhancedArmorId == tappedCardModel.EnhancedArmorId).Count() == 0)
        {
            OnCardTap.Invoke(tappedCardModel);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Relies on `cards` and `model.pool` sharing indexes; a card from an earlier layout is not
    /// found and throws.
    /// </summary>
    private UserEnhancedArmorModel CardViewToModel(GridCard c)
    {
        int cardIndex = -1;
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i] == c)
            {
                cardIndex = i;
                break;
            }
        }
        if (cardIndex < 0)
        {
            throw new System.Exception("Could not find index of selected card!");
        }

        return model.pool[cardIndex];
    }

    private void LongTap(GridCard c)
    {
        UserEnhancedArmorModel cardView = CardViewToModel(c);
        UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorDetails, cardView);
    }

    /// <summary>
    /// カード表示
    /// </summary>
    public void Display(EnhancedsGridModel data)
    {
        model = data;
        Clear();

        var cs = new System.Collections.Generic.List<GridCard>();
        foreach (UserEnhancedArmorModel e in data.pool)
        {
            // Each iteration captures its own `e`, so every card shows and long-taps its own
            // armor.
            System.Action<GridCard> preDisplay = (GridCard x) => 
            {
                x.OnLongTap.AddListener(() => LongTap(x));
                x.Display(e.EnhancedArmor);
            };

            var c = Utils.Clone(cardTemplate, cardsOrigin);

            preDisplay(c);

            // Null gray entries are skipped, and one match is enough to gray the card.
            for(int i=0 ; i < model.gray.Length ; i++) {
                if (model.gray[i] != null && model.gray[i].EnhancedArmorId == e.EnhancedArmorId) {
                    c.GrayOut();
                }
            }

            cs.Add(c);
        }

        cards = cs.ToArray();
    }

    public void Clear()
    {
        // `Object.Destroy` takes effect at frame end, so `childCount` stays stable while this loop
        // runs and every old card is removed.
        for (int i = 0; i < cardsOrigin.childCount; i++)
        {
            Object.Destroy(cardsOrigin.GetChild(i).gameObject);
        }
    }
}
