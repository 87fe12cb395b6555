/*
 * Looks up a user by numeric ID and lets the player send that user a friend request. ToSearch
 * builds a fresh UserSearchModel, runs its ApiRequest coroutine and passes the result to Dispatch
 * through OnSearchComplete. Dispatch then shows a limit popup, shows the error dialog, or wires
 * the view's request and long-tap events and displays the user. A request is first confirmed in a
 * popup, then runs the model's FriendRequest coroutine, and OnRequestComplete routes the returned
 * error code. The model field is the shared state that both coroutines fill and the handlers read.
 */
using System.Collections.Generic;
using UnityEngine;
using AW_UserDeck;
using AW_DataClasses;
using AW_MasterManager;
using QuavoVio;

public class UserSearchController : Controller<UserSearchModel>
{
    /// <summary>
    /// Replaced on each search and cleared after a successful request, so the request handlers
    /// always act on the latest search.
    /// </summary>
    public UserSearchModel model;
    public UserSearchView view;
    public GameObject errorDialog;
    public FriendSearchPanel friendSearchPanelPrefab;

    #region Dispatch
    public override void Dispatch(UserSearchModel data)
    {
        // The error dialog is hidden first so a previous failure does not stay visible over a new
        // result.
        errorDialog.SetActive(false);
        model = data;

        // The friend limit is tested before the request limit, so when both flags are set only the
        // friend limit popup appears.
        if(model.frined_max)
        {
            OnMaxErrorButton();
        }
        else if(model.friend_req_max)
        {
            OnReqMaxErrorButton();
        }
        else
        {
            // A user_id of 0 or below is treated as no user found, and the view is not redrawn.
            if (data.target_user.user_id > 0)
            {
                // Listeners are removed before being added so repeated searches do not stack
                // handlers and send one tap to several callbacks.
                view.OnRequest.RemoveAllListeners();
                view.OnLongTap.RemoveAllListeners();
                view.OnRequest.AddListener(OnRequestButton);
                view.OnLongTap.AddListener(OnCardDetails);
                view.Display(data);
            }
            else
            {
                InstantiatePopupError();
            }
        }
    }
    #endregion

    #region Events
    public void OnRequestButton(int user_id)
    {
        UISceneManager.Instance.SetCheckpoint();
        // OK starts the connection indicator and the request; Cancel returns through the scene
        // manager without calling the API.
        UISceneManager.Instance.Transition(UIScene.Id.PopupMessageQuestion, new PopupModel(PopupModel.TitleLabel.Normal, "このユーザーに\nフレンド申請を送りますか？", " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>{
            {PopupModel.ComponentLabel.OkBt,  (PopupController controller, PopupModel.Payload payload) =>
            {
                UISceneManager.Instance.StartConnect();
                // The id passed in by the view's OnRequest event is sent as is.
                StartCoroutine(model.FriendRequest(user_id, OnRequestComplete));
            }},
            {PopupModel.ComponentLabel.CancelBt, (PopupController controller, PopupModel.Payload payload) =>
            {
                UISceneManager.Instance.Back(true);
            }}
        }));
    }

    public void OnRequestComplete()
    {
        UISceneManager.Instance.Back(true);

        //アプデチェック
        if (MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup)
        {
            GameUtils.showUpdate();
        }
        //引継ぎIDがサーバーと違う
        else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
        {
            GameUtils.TakeOverUpdate ();
        }

        // Code 0 is success: the model is reset, the connection indicator ends and Back moves to
        // the friend list.
        if (model.getErr() == 0)
        {
            model.Clear();
            UISceneManager.Instance.EndConnect();
            Back();
        }
        else if (model.getErr() == 99)
        {
            GameUtils.Maintenance ();
        }
        else if (80 <= model.err && model.err <= 84)
        {
            GameUtils.FriendError (model.err);
        }
        else
        {
            GameUtils.Error (model.getErr ());
        }
    }

    /// <summary>
    /// フレンドが最大のとき表示されるポップアップ
    /// </summary>
    public void OnMaxErrorButton()
    {
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.UserSearch, "フレンド数が最大のため、\n検索できませんでした。", " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
        {
            {PopupModel.ComponentLabel.OkBt,  (PopupController controller, PopupModel.Payload payload) =>
            {
                UISceneManager.Instance.Back(true);
            }}
        }));
    }

    /// <summary>
    /// フレンド申請が最大のとき表示されるポップアップ
    /// </summary>
    public void OnReqMaxErrorButton()
    {
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.UserSearch, "申請数が最大のため、\n検索できませんでした。", " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
        {
            {PopupModel.ComponentLabel.OkBt,  (PopupController controller, PopupModel.Payload payload) =>
            {
                UISceneManager.Instance.Back(true);
            }}
        }));
    }

    public void InstantiatePopupError()
    {
        errorDialog.SetActive(true);
    }

    public void OnSearchButton()
    {
        // Adds a new search panel instance as a child of this object each time it is called.
        Utils.Clone(friendSearchPanelPrefab, gameObject.transform, false);
    }

    #endregion

    /// <summary>フレンド一覧へ戻る</summary>
    public void Back()
    {
        view.Clear();
        UISceneManager.Instance.ClearCheckpoint();
        UISceneManager.Instance.Transition(UIScene.Id.Friend);
    }

    /// <summary>
    /// 検索開始
    /// </summary>
    /// <param name="user_id">ユーザーData.</param>
    public void ToSearch(int user_id)
    {
        UISceneManager.Instance.StartConnect();
        // A new model replaces the old one, so nothing from a previous search or request carries
        // over; the view is cleared before the request starts.
        model = new UserSearchModel(user_id);
        view.Clear();
        StartCoroutine(model.ApiRequest(OnSearchComplete));
    }

    /// <summary>
    /// 検索終了
    /// </summary>
    public void OnSearchComplete()
    {
        UISceneManager.Instance.EndConnect();
        UISceneManager.Instance.Back(true);
        // Dispatch runs last, after the connection indicator ends and Back(true) is called, so any
        // popup it opens follows them.
        Dispatch(model);
    }

    /// <summary>
    /// エラーダイアログを閉じる
    /// </summary>
    public void OnClickCloseErrorDialog()
    {
        errorDialog.SetActive(false);
    }

    /// <summary>
    /// エラーダイアログを閉じて、改めて検索を行う
    /// </summary>
    public void OnClickReSearchErrorDialog()
    {
        errorDialog.SetActive(false);
        // Reopening goes through OnSearchButton, which clones a new search panel.
        OnSearchButton();
    }

    /// <summary>
    /// カードタップ
    /// </summary>
    private void OnCardDetails(Friend friend)
    {
        UISceneManager.Instance.SetCheckpoint();
        // The friend's own user_id is passed with true, whereas DeckRequestComplete passes a card
        // id with false.
        UISceneManager.Instance.Transition(UIScene.Id.CharacterDetails, new CharacterDetailsModel(friend.user_id, true));
    }

    /// <summary>
    /// カードロングタップ
    /// </summary>
    private void DeckRequestComplete()
    {
		Debug.Log("------------------ LongTap : UserSearch.DeckRequestComplete");
		// Takes the main card of the first deck slot, so slot_data must hold at least one entry.
		int id = model.User_Deck_Info.slot_data[0].main_user_card.id;
        Debug.Log("------------------ id : "+id);
        UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.Transition(UIScene.Id.CharacterDetails, new CharacterDetailsModel(id, false));
    }
}
