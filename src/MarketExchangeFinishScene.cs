/*
 * Stores the loaded model, cast with as, and dispatches it to the controller. A model of any other
 * type therefore arrives as null.
 */
using UnityEngine;

public class MarketExchangeFinishScene : UIScene
{
    private MarketExchangeFinishModel model_;
    public MarketExchangeFinishController controller;

    public override void Load(IModel data)
    {
        model_ = data as MarketExchangeFinishModel;
        controller.Dispatch(model_);
    }
    
}
