/*
 * Keeps the loaded model, cast with as, and dispatches it to the controller, so a model of the
 * wrong type arrives as null.
 */
using UnityEngine;

public class MarketSelectValueScene : UIScene
{
    private MarketSelectValueModel model_;
    public MarketSelectValueController controller;

    public override void Load(IModel data)
    {
        model_ = data as MarketSelectValueModel;
        controller.Dispatch(model_);
    }
}
