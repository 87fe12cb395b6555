/*
 * A card grid for fusion materials that ignores taps on cards the model has grayed out; other taps
 * go to OnCardTap, and the listener's retVal becomes the tap's result.
 */
using System;
using System.Linq;
using UnityEngine;

using AW_MasterManager;
using AssetBundles;

/// <summary>
/// カード表示のグリッドを保持する。
/// </summary>
public class FusionSelectMaterialCardsGrid : CardsGrid
{
    public override bool CardSelected(GridCard c)
    {                
        UserCardModel tappedCardModel = CardViewToModel(c);
        var sameGray = from m in model.gray
                       where m != null &&
                       (m).UserCardId == tappedCardModel.UserCardId
                       select m;

        if (sameGray.Count() == 0)
        {
            OnCardTap.Invoke(tappedCardModel);
            return OnCardTap.retVal;
        }
        return false;
    }    

    public void Clear()
    {
        // Looping up to childCount works because Destroy removes the children only at the end of
        // the frame.
        for (var i = 0; i < cardsOrigin.childCount; i++)
        {
            Destroy(cardsOrigin.GetChild(i).gameObject);
        }
    }
}
