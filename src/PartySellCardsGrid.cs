/*
 * Shows the cards that can be sold. Display rebuilds the grid from the model's pool, grays out
 * cards listed in gray, and numbers cards listed in top. CardSelected ignores taps on grayed cards
 * and forwards all others to OnCardTap.
 */
using System.Linq;
using UnityEngine;

public class PartySellCardsGrid : CardsGrid
{
    /// <summary>
    /// Cards are matched to gray entries by UserCardId, skipping nulls; a grayed card returns
    /// false, otherwise the result is whatever OnCardTap's listener left in retVal.
    /// </summary>
    public override bool CardSelected(GridCard c) {
        UserCardModel tappedCardModel = CardViewToModel(c);
        
        if (model.gray.Where((m) => m == null ? false : (m.UserCardId == tappedCardModel.UserCardId)).Count() == 0)
        {
            OnCardTap.Invoke(tappedCardModel);
            return OnCardTap.retVal;
        }

        return false;
    }
    
    // データ表示
    public override void Display(CardsGridModel data)
    {
        model = data;

        Clear();
        var cardViews = new System.Collections.Generic.List<GridCard>();
        
        foreach(var m in data.pool) {
            // Local copy so each card's closure keeps its own model.
            var tmpM = m;
            System.Action<GridCard> d = (x) =>
            {
                x.OnLongTap.AddListener(() => {
                    LongTap(x);
                });
                x.Display(tmpM.CardModel);
            };

            GridCard c = Utils.Clone<GridCard>(cardTemplate, cardsOrigin);
            d(c);
            
            for (int i = 0; i < model.gray.Length; i++)
            {
                if (model.gray[i] != null && model.gray[i].UserCardId == tmpM.UserCardId)
                {
                    c.GrayOut();
                }
            }

            cardViews.Add(c);
            
             // If cards are selectable but not limited to 1.
            if (model.top == null) continue;

            // Numbers and frames only appear when top holds more than one entry. Example: with top
            // = [a, b], card b gets number 2 and a frame, and unlisted cards have their number
            // cleared.
            if (model.top.Length > 1)
            {
                bool wasCardSelected = false;
                for (int i = 0; i < model.top.Length; i++)
                {
                    if (model.top[i] == tmpM)
                    {
                        c.SetNum(i + 1);
                        c.ToggleSelectionFrame();
                        wasCardSelected = true;
                    }
                }
                if (!wasCardSelected)
                {
                    c.UnsetNum();
                }
            }
        }

        cards = cardViews.ToArray();
    }
    
    public void Clear()
    {
    //	destroy cards of a former page
        for (int i = 0; i < cardsOrigin.childCount; i++)
        {
            // Unity's Destroy takes effect at the end of the frame, so childCount does not shrink
            // during this loop.
            Destroy(cardsOrigin.GetChild(i).gameObject);
        }
    }
}
