/*
 * Lays out the ranking reward screen. Entries are ordered by rank, and entries with the same rank
 * range are merged into one group. One cloned row view is created per group under itemOrigin, and
 * the player's rank is shown after the rows. The back button returns to the point event top screen
 * for the same event_id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PointEventRankingRewardController : Controller<PointEventRankingRewardListModel>, IView<PointEventRankingRewardListModel>
{
	public PointEventRankingRewardView itemTemplate;

	public Transform itemOrigin;

	public Text eventRanking;

	private PointEventRankingRewardListModel model_;

	private List<PointEventRankingRewardView.PointEventRankingRewardViewInfo> pointEventRankingRewardViewInfoList_;

	public override void Dispatch(PointEventRankingRewardListModel data)
	{
		model_ = data;
		Display(data);
	}

	public void Display(PointEventRankingRewardListModel data)
	{
		// Removes rows left by an earlier Display, so repeated calls do not stack rows.
		Utils.CleanChildren(itemOrigin);
		//ランクでソート
		if(data.Items != null && data.Items.Count > 0){
			data.Items.Sort ((PointEventRankingRewardModel left, PointEventRankingRewardModel right) => {
				return left.rank_num_upper - right.rank_num_upper;
			});
			// List<T>.Sort is not stable, so this second sort alone fixes the final order:
			// ascending rank_num_lower.
			data.Items.Sort ((PointEventRankingRewardModel left, PointEventRankingRewardModel right) => {
				return left.rank_num_lower - right.rank_num_lower;
			});
		}
    	pointEventRankingRewardViewInfoList_ = new List<PointEventRankingRewardView.PointEventRankingRewardViewInfo>();
		for(int i = 0; i<data.Items.Count; i++){
			int rankUpperNum = data.Items[i].rank_num_upper;
			int rankLowerNum = data.Items[i].rank_num_lower;
			// Searches every group built so far, not just the last one, for the same upper and
			// lower bound. On a match this reward is added to that group's row.
			PointEventRankingRewardView.PointEventRankingRewardViewInfo viewInfo = pointEventRankingRewardViewInfoList_.Where(info => info.rankNumUpper == rankUpperNum && info.rankNumLower == rankLowerNum).FirstOrDefault();
			if(viewInfo != null){
				viewInfo.AddRewardData(data.Items[i].reward_data);
			}else{
				int count = pointEventRankingRewardViewInfoList_.Count;
				// The font tier follows group order: the first new group is Gold, the second
				// Silver and every later one Copper. Example: ranges 1-1, 2-2, 3-10, 3-10 give
				// three rows: Gold, Silver, and a Copper row holding two rewards.
				if(count==0){
					viewInfo = new PointEventRankingRewardView.PointEventRankingRewardViewInfo(data.Items[i], PointEventRankingRewardView.PointEventRankingRewardViewInfo.FontType.Gold);
				}else if(count==1){
					viewInfo = new PointEventRankingRewardView.PointEventRankingRewardViewInfo(data.Items[i], PointEventRankingRewardView.PointEventRankingRewardViewInfo.FontType.Silver);
				}else{
					viewInfo = new PointEventRankingRewardView.PointEventRankingRewardViewInfo(data.Items[i], PointEventRankingRewardView.PointEventRankingRewardViewInfo.FontType.Copper);
				}
				pointEventRankingRewardViewInfoList_.Add(viewInfo);
			}
		}
		for(int i = 0; i < pointEventRankingRewardViewInfoList_.Count; i++) {
             Action<PointEventRankingRewardView.PointEventRankingRewardViewInfo> function =(viewInfo) => {
				PointEventRankingRewardView itemView = Utils.Clone(itemTemplate, itemOrigin);
				itemView.Display(viewInfo);
            };
            function(pointEventRankingRewardViewInfoList_[i]);
		}
		eventRanking.text = data.rank_num.ToString();
	}

	public void BackButton()
	{
		// CallBackTransition removes this listener, so it fires once. model_ must have been set by
		// Dispatch before this runs.
		UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTransition);
		UISceneManager.Instance.Back();
	}

	public void CallBackTransition(UIScene s)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTransition);
		UISceneManager.Instance.Transition(UIScene.Id.PointEventTop, null, false, model_.event_id.ToString());
	}
}
