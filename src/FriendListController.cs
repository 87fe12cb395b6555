// The friend list screens' common part: the question popup before a friend's release or a sent request's
// cancel, then the list loads again.
using System;
using System.Collections.Generic;
using QuavoVio;

public abstract class FriendListController : Controller<FriendOverviewModel>
{
    public FriendOverviewModel model;

    protected void OnCancelButton(int user_id, string question)
    {
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.Transition(UIScene.Id.PopupMessageQuestion, new PopupModel(PopupModel.TitleLabel.FriendConfirm, question, " ",
            new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
                {PopupModel.ComponentLabel.OkBt, delegate {
                        UISceneManager.Instance.StartConnect(0.5f);
                        StartCoroutine(this.model.Cancel(user_id, OnRequestComplete));
                    }
                },
                {PopupModel.ComponentLabel.CancelBt, delegate {
                        UISceneManager.Instance.Back(true);
                    }
                }
            }), true);
    }

    void OnRequestComplete()
    {
        if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
        {
            GameUtils.showUpdate();
        }
        else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
        {
            GameUtils.TakeOverUpdate();
        }
        else if (this.model.err == 0)
        {
            UISceneManager.Instance.Back(true);
            model.Clear();
            StartCoroutine(this.model.ApiRequest(ReloadComplete));
        }
        else if (this.model.err == 99)
        {
            UISceneManager.Instance.EndConnect();
            GameUtils.Maintenance();
        }
        else
        {
            UISceneManager.Instance.EndConnect();
            GameUtils.Error(this.model.err);
        }
    }

    void ReloadComplete()
    {
        Dispatch(this.model);
        UISceneManager.Instance.EndConnect();
    }
}
