/// <summary>
/// Carries the market model, as updated by the exchange, to the finish screen.
/// </summary>
public class MarketExchangeFinishModel : Model
{
    public MarketModel model;

    public MarketExchangeFinishModel(MarketModel data)
    {
        model = data;
    }
}
