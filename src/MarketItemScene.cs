/*
 * Hosts the market item screen and refreshes it whenever it is returned to. Returning with a
 * finish model reuses that model's market data directly. Returning with no data requests fresh
 * data, and the screen is re-dispatched only after the response passes the update, takeover and
 * error checks. The back button leaves one scene and passes the market model along.
 */
using UnityEngine;

public class MarketItemScene : UIScene
{
    public MarketItemController controller;
    private MarketItemModel model_;
    public override void Load(IModel data)
    {
        model_ = data as MarketItemModel;
        controller.Dispatch(model_);
    }

    public override void OnBack(IModel data)
    {
        MarketExchangeFinishModel m = data as MarketExchangeFinishModel;
        // A returned model of any other non-null type is ignored, and the screen stays as it is.
        if (m != null)
        {
            model_.marketModel = m.model;
            model_.userItemDataList = m.model.userItemDataList;
            controller.Dispatch(model_);
        }
        else if( data == null )
        {
            // The connecting indicator started here is ended at the start of Callback_, before any
            // of its checks.
            UISceneManager.Instance.StartConnect(0.5f);
            UISceneManager.Instance.StartCoroutine(model_.marketModel.ApiRequestOnBack(Callback_));
        }
    }

    private void Callback_()
    {
        UISceneManager.Instance.EndConnect();
        // クライアントバージョンチェック
        if ( AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup ) {
			// 強制、任意アップデートポップに飛ばす
			GameUtils.showUpdate();
            return;
        }
        // 引継ぎ終了チェック 引継ぎ中なら引継ぎのチェック
		if ( (UserLoginManager.Instance.TakeoverID != string.Empty) && (UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str) ) {
			// 引継ぎ終了システムに飛ばす
			GameUtils.TakeOverUpdate();
			return;
		}
        // Error 0 copies the fresh item list, redraws the screen and refreshes the count. Code 99
        // goes to the maintenance handler, and any other code goes to the generic error handler.
        if (model_.marketModel.err == 0)
        {
            model_.userItemDataList = model_.marketModel.userItemDataList;
            controller.Dispatch(model_);
            controller.UpdateExchangeItemCount();
        }
        else if (model_.marketModel.err == 99)
        {
            GameUtils.Maintenance();
        }
        else
        {
            GameUtils.Error(model_.marketModel.err);
        }
    }

    public void BackButton()
    {
        // Ignores the back button until Load has stored a non-null model.
        if (model_ == null)
        {
            return;
        }

        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        UISceneManager.Instance.Back(1, model_.marketModel, true, true, true);
    }
}
