using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// A grid of cards of T: one copy of the card template per model of the grid data, greyed out or
// marked as the data says, passing on the cards' taps and long taps with their model.
public abstract class GridViewBase<T> : MonoBehaviour
{
    public class CardEvent : UnityEvent<T> { }

    public Transform cardOrigin;

    public CardEvent OnCardTap = new CardEvent();
    public CardEvent OnCardLongTap = new CardEvent();

    protected GridModelBase<T> gridModel;
    private Dictionary<int, GridCardBase<T>> cards = new Dictionary<int, GridCardBase<T>>();

    protected abstract GridCardBase<T> cardTemplate { get; }

    public virtual void Display(GridModelBase<T> data)
    {
        Clear();
        gridModel = data;
        if (data == null || data.pool == null)
        {
            return;
        }
        for (int i = 0; i < data.pool.Length; i++)
        {
            T cardModel = data.pool[i];
            GridCardBase<T> card = Utils.Clone(cardTemplate, cardOrigin, false, false);
            card.gameObject.SetActive(true);
            card.Display(cardModel);
            card.OnTap.AddListener((m) => OnCardTap.Invoke(m));
            card.OnLongTap.AddListener((m) => OnCardLongTap.Invoke(m));
            if (data.gray != null && System.Array.IndexOf(data.gray, cardModel) >= 0)
            {
                card.SetGray();
            }
            else if (data.top != null && System.Array.IndexOf(data.top, cardModel) >= 0)
            {
                card.SetTop();
            }
            cards.Add(i, card);
            onCardInstantiate(card, cardModel);
        }
        InitParamText();
    }

    // Called for each card made, after it shows its model.
    protected virtual void onCardInstantiate(GridCardBase<T> card, T cardModel)
    {
    }

    // Sets up the parameter each card shows; none by default.
    public virtual void InitParamText()
    {
    }

    // The cards shown, by their place in the grid.
    public Dictionary<int, GridCardBase<T>> GetCards()
    {
        return cards;
    }

    public virtual void Clear()
    {
        foreach (var card in cards.Values)
        {
            if (card != null)
            {
                Destroy(card.gameObject);
            }
        }
        cards.Clear();
    }
}
