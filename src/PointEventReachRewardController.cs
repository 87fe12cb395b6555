/*
 * Builds the reach reward screen by cloning one row view per reward into itemOrigin, in the
 * array's order, and then showing the player's event points. The back button returns to the point
 * event top screen for model_.event_id once the back transition ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PointEventReachRewardController : Controller<PointEventReachRewardListModel>, IView<PointEventReachRewardListModel>
{
	public PointEventReachRewardView itemTemplate;

	public Transform itemOrigin;

	public Text reachPoint;

	private PointEventReachRewardListModel model_;

	public override void Dispatch(PointEventReachRewardListModel data)
	{
		model_ = data;
		Display(data);
	}

	public void Display(PointEventReachRewardListModel data)
	{
		// Clears earlier rows, so repeated Display calls do not stack them.
		Utils.CleanChildren(itemOrigin);
		foreach (PointEventReachRewardModel item in data.items)
		{
			Action<PointEventReachRewardModel> function = (PointEventReachRewardModel model) =>
			{
				PointEventReachRewardView itemView = Utils.Clone(itemTemplate, itemOrigin);
				itemView.Display(model);
			};

			function(item);
		}
		reachPoint.text = data.event_point.ToString();
	}

	public void BackButton()
	{
		UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTransition);
		UISceneManager.Instance.Back();
	}

	public void CallBackTransition(UIScene s)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTransition);
		UISceneManager.Instance.Transition(UIScene.Id.PointEventTop, null, false, model_.event_id.ToString());
	}
}
