/*
 * Stores the dispatched model and passes display requests and exchange-count refresh requests
 * through to the item view.
 */
using UnityEngine;

public class MarketItemController : Controller< MarketItemModel >
{
    private MarketItemModel model;
    public MarketItemView view;
    public override void Dispatch(MarketItemModel data) { model = data; Display(data); }

    public void Display(MarketItemModel data)
    {
        view.Display(data);
    }

    public void UpdateExchangeItemCount()
    {
        view.UpdateExchangeItemCount();
    }
}
