/*
 * Drives the point event top screen. Dispatch stores the model and passes it to the view. The two
 * navigation methods leave the screen, and once that scene transition ends, they open either the
 * reach-reward list or the ranking-reward list for the same event. Dispatch must run before either
 * callback fires, because both read event_id from the stored model.
 */
using UnityEngine;

using AW_Process;
using AW_EventMissionDefine;
using AW_GameDefine;
using AW_GameTimeManager;

public class PointEventTopController : Controller<PointEventTopModel>, IView<PointEventTopModel> {

    public PointEventTopView view;
    /// <summary>
    /// Set by Dispatch and read by both transition callbacks to pass event_id on to the next scene.
    /// </summary>
    public PointEventTopModel model;
   
    #region Unity lifecycle

    #endregion 

    #region init

    public override void Dispatch (PointEventTopModel data)
    {
        model = data;
        Display (data);
    }
    
    #endregion

    #region button action

    #endregion

    #region View

	public void Display (PointEventTopModel data)
	{
        view.Display (data);
    }
    
    #endregion


	public void GotoPointReward()
	{
        // The listener is added before Back so it is already in place when that transition ends;
        // the reward scene is opened only from the callback.
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackPointTransition);
        UISceneManager.Instance.Back(false);
    }

	public void GotoRanking()
	{
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackRankingTransition);
        UISceneManager.Instance.Back(false);
    }

    public void CallBackPointTransition( UIScene s )
    {
        var callback_model = new PointEventReachRewardListModel();
        callback_model.event_id = model.event_id;
        // Unsubscribes first so the transition started next does not run this callback again when
        // it ends.
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackPointTransition);
        UISceneManager.Instance.Transition(UIScene.Id.PointEventReachReward, callback_model, false, "");
    }

    public void CallBackRankingTransition( UIScene s )
    {
        var callback_model = new PointEventRankingRewardListModel();
        callback_model.event_id = model.event_id;
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackRankingTransition);
        UISceneManager.Instance.Transition(UIScene.Id.PointEventRankingReward, callback_model, false, "");

    }

 }
