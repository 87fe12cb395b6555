/*
 * Fetches the home screen data and hands it to MainPanelController. RequestScene creates a fresh
 * MainModel and runs its ApiRequest on UISceneManager with OnLoadComplete as the callback.
 * OnLoadComplete registers at most one follow-up handler on OnTransitionEnd. Load passes the
 * fetched model to the controller, and OnBack redisplays the stored one.
 */
using UnityEngine;
using QuavoVio;
using AW_MasterManager;

/// <summary>
/// マイページシーンの処理
/// </summary>
public class MainPanelScene : UIScene {
	public MainPanelController controller;
	public override void Load (IModel data)
	{
		// Uses the model from RequestScene; the data argument is not read.
		this.controller.Dispatch(((MainModel)model));
	}

	public override void RequestScene (IModel data)
	{
		this.model = new MainModel ();
		UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(OnLoadComplete));
	}

  public override void OnLoadComplete()
  {
      LoadCompleteFlag = true;
      // Checks run in priority order: forced master update, takeover id mismatch, missing model,
      // maintenance, login state, then any other error. A null model returns without setting
      // is_connect_error.
      if (MasterManager.Instanse.needUpdate == true && MasterManager.Instanse.isUpdatePopup == true)
      {
          is_connect_error = true;
          UISceneManager.Instance.OnTransitionEnd.AddListener(this.showUpdate);
      }
      else if (UserLoginManager.Instance.TakeoverID != "" && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
      {
          is_connect_error = true;
          UISceneManager.Instance.OnTransitionEnd.AddListener(this.TakeOverUpdate);
      }
      else if (this.model == null)
      {
          return;
      }
      else if (this.model.err == (int)KN_Parser.RESPONSE_ERROR_CODE.MAINTENANCE)
      {
          is_connect_error = true;
          UISceneManager.Instance.OnTransitionEnd.AddListener(this.CallBackMaintenance);
      }
      else if (AW_GameTimeManager.GameTimeManager.Instance.isLogin())
      {
          is_connect_error = true;
          UISceneManager.Instance.OnTransitionEnd.AddListener(this.CallBackLogin);
      }
      else if (this.model.err != (int)KN_Parser.RESPONSE_ERROR_CODE.SUCCESS)
      {
          is_connect_error = true;
          UISceneManager.Instance.OnTransitionEnd.AddListener(this.CallBackError);
      }
      else
      {
          is_connect_error = false;
      }
  }

	public override void OnBack (IModel data)
	{
		this.controller.Display();
	}
}
