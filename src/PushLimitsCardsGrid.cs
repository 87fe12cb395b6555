/*
 * Passes a tapped card's model to OnCardTap and returns true, unless its UserCardId already
 * appears in model.gray, in which case it returns false.
 */
using UnityEngine;
using System.Linq;

public class PushLimitsCardsGrid : CardsGrid
{
    public override bool CardSelected(GridCard c)
    {
        UserCardModel tappedCardModel = this.CardViewToModel(c);

        if (model.gray.Where(m => { return m == null ? false : m.UserCardId == tappedCardModel.UserCardId; }).Count() == 0)
        {
            this.OnCardTap.Invoke(tappedCardModel);
            return true;
        }
        return false;
    }
}
