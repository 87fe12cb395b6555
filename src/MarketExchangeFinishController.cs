/*
 * Keeps the exchange-finish model and offers two exits. Both play a sound and step back one local
 * scene, passing that model back. The present-box exit then also transitions to the present box
 * scene.
 */
using UnityEngine;

public class MarketExchangeFinishController : Controller<MarketExchangeFinishModel>
{
    private MarketExchangeFinishModel model_;

    public override void Dispatch(MarketExchangeFinishModel data)
    {
        model_ = data;
    }

    public void GotoPresentBox()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
        UISceneManager.Instance.BackLocal(1, model_, true);
        UISceneManager.Instance.Transition(UIScene.Id.PresentBox, null, true, string.Empty);
    }

    public void OnClose()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        UISceneManager.Instance.BackLocal(1, model_, true);
    }
}
