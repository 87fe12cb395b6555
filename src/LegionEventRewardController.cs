/*
 * Drives the legion event reward screen, which has two tabs: ranking rewards and personal point
 * rewards. Display rebuilds both lists from the model by clearing the item containers and cloning
 * a template for each row. It then schedules a coroutine that resets both scroll views a frame
 * later. The tab buttons only switch which of Ranking and Point is active. Display reads data_ for
 * the point and rank texts, so it relies on Dispatch having stored the model first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class LegionEventRewardController :
	Controller<LegionEventRewardModel>,
	IView<LegionEventRewardModel>
{
	private LegionEventRewardModel							data_;
	public PointEventRankingRewardView itemTemplateRanking;
	public Transform itemOriginRanikg;
	public PointEventReachRewardView itemTemplatePersonal;
	public Transform itemOriginPersonal;
	public Text ReachRewardPoint;
	public Text Rank;
	public GameObject Ranking;
	public GameObject Point;
	public GameObject RankingView;
	public GameObject PointView;
	public RectTransform rank;
	public RectTransform point;
	List<PointEventRankingRewardView.PointEventRankingRewardViewInfo> pointEventRankingRewardViewInfoList_;

	private void OnEnable()
	{
		Ranking.SetActive (true);
		Point.SetActive (false);

		// Swaps the two tab rects' x positions whenever rank is left of point, so after enabling,
		// rank always sits at the larger x. With rank at 100 and point at 300, they end at 300 and
		// 100.
		if (rank.position.x < point.position.x) {
			float x = rank.position.x;
			rank.position = new Vector3(point.position.x, rank.position.y, rank.position.z);
			point.position = new Vector3(x, point.position.y, point.position.z);
		}
	}

	public override void Dispatch(LegionEventRewardModel data)
	{
		data_ = data;
		Display(data);
	}
	
	public void Display(LegionEventRewardModel data)
	{
		this.InitRankingReward_(data);
		this.InitPersonalReward_(data);
		UISceneManager.Instance.StartCoroutine (SetScrollRectPosition());
		this.ReachRewardPoint.text = this.data_.now_point.ToString();
		this.Rank.text = this.data_.rank.ToString();
	}
	
	private void InitRankingReward_(LegionEventRewardModel data)
	{
		// Cleared first so that a repeated Display replaces the rows rather than adding to them.
		Utils.CleanChildren(this.itemOriginRanikg);
		this.pointEventRankingRewardViewInfoList_ = new List<PointEventRankingRewardView.PointEventRankingRewardViewInfo>();
		for (int i = 0; i < data.ranking_reward_list.Count; i++) {
			RankingRewardData rankingRewardData = data.ranking_reward_list[i];
			PointEventRankingRewardView.PointEventRankingRewardViewInfo info = null;
			// The tier font follows list order, not the rank value: entry 0 is Gold, entry 1 is
			// Silver, and every later entry is Copper.
			switch(i) {
				case 0:
					info = new PointEventRankingRewardView.PointEventRankingRewardViewInfo(PointEventRankingRewardView.PointEventRankingRewardViewInfo.FontType.Gold);
					break;
				case 1:
					info = new PointEventRankingRewardView.PointEventRankingRewardViewInfo(PointEventRankingRewardView.PointEventRankingRewardViewInfo.FontType.Silver);
					break;
				default:
					info = new PointEventRankingRewardView.PointEventRankingRewardViewInfo(PointEventRankingRewardView.PointEventRankingRewardViewInfo.FontType.Copper);
					break;
			}
			info.rankNumLower = rankingRewardData.lower;
			info.rankNumUpper = rankingRewardData.upper;
			// Converts each reward into the point-event ranking reward type so the shared ranking
			// row view can display it.
			for (int j = 0; j < rankingRewardData.reward_list.Length; j++) {
				RewardData rewardData = rankingRewardData.reward_list[j];
				PointEventRankingRewardModel.RewardData reward_data = new PointEventRankingRewardModel.RewardData();
				reward_data.item_type_masters_id = rewardData.item_type_masters_id;
				reward_data.masters_id = rewardData.masters_id;
				reward_data.quantity = rewardData.quantity;
				reward_data.card_level= rewardData.card_level;
				reward_data.card_skill_level = rewardData.card_skill_level;
				info.rewardDataList.Add(reward_data);
			}
			this.pointEventRankingRewardViewInfoList_.Add(info);
		}

		for (int i = 0; i < this.pointEventRankingRewardViewInfoList_.Count; i++) {
			// Each info is cloned under itemOriginRanikg and displayed right away, in list order.
			System.Action<PointEventRankingRewardView.PointEventRankingRewardViewInfo> loadTask = (viewInfo) => {
				PointEventRankingRewardView item = Utils.Clone<PointEventRankingRewardView>(this.itemTemplateRanking, this.itemOriginRanikg, false, false);
				item.Display(viewInfo);
			};
			loadTask(this.pointEventRankingRewardViewInfoList_[i]);
		}
	}

	private void InitPersonalReward_(LegionEventRewardModel data)
	{
		Utils.CleanChildren(this.itemOriginPersonal);
		List<PointEventReachRewardModel> reachRewardList = new List<PointEventReachRewardModel>();
		for (int i = 0; i < data.personal_reward_list.Count; i++) {
			PersonalRewardData personalRewardData = data.personal_reward_list[i];
			// Flattens tiers: a tier with need_point 500 and two rewards becomes two rows, both
			// carrying need_point 500 and the tier's achieved_flag.
			for (int j = 0; j < personalRewardData.reward_list.Length; j++) {
				RewardData rewardData = personalRewardData.reward_list[j];
				PointEventReachRewardModel model = new PointEventReachRewardModel();
				PointEventReachRewardModel.RewardData reward_data = new PointEventReachRewardModel.RewardData();
				model.need_point = personalRewardData.need_point;
				model.achieved_flag = personalRewardData.achieved_flag;
				reward_data.item_type_masters_id = rewardData.item_type_masters_id;
				reward_data.masters_id = rewardData.masters_id;
				reward_data.quantity = rewardData.quantity;
				reward_data.card_level= rewardData.card_level;
				reward_data.card_skill_level = rewardData.card_skill_level;
				model.reward_data = reward_data;
				reachRewardList.Add(model);
			}
		}
		foreach (PointEventReachRewardModel _dmodel in reachRewardList) {
			System.Action<PointEventReachRewardModel> loadTask = (model) => {
				PointEventReachRewardView item = Utils.Clone<PointEventReachRewardView>(this.itemTemplatePersonal, this.itemOriginPersonal, false, false);
				item.Display(model);
			};
			loadTask(_dmodel);
		}
	}

	private IEnumerator SetScrollRectPosition() {
		// Waits one frame after the clones are made, then turns both tabs on so each ScrollRect
		// can be set to the top (1.0). It finally restores the ranking tab as the one shown.
		yield return null;
		Ranking.SetActive (true);
		Point.SetActive (true);
		RankingView.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1.0f;
		PointView.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1.0f;
		Ranking.SetActive (true);
		Point.SetActive (false);
	}

	public void OnClickBackButton() {
		LegionEventTopModel model = new LegionEventTopModel();
		model.legion_event_id = this.data_.legion_event_id;
		UISceneManager.Instance.Transition(UIScene.Id.LegionEventTop, model);
	}

	public void OnClickRankingButton()
	{
		this.Ranking.SetActive(true);
		this.Point.SetActive(false);
	}
	
	public void OnClickRewardButton()
	{
		this.Ranking.SetActive(false);
		this.Point.SetActive(true);
	}
	public void OnClickChangeTab() {
		// Inverts both tabs rather than setting them, so it swaps the views only while exactly one
		// of them is active.
		Ranking.SetActive (!Ranking.activeSelf);
		Point.SetActive (!Point.activeSelf);
		StartCoroutine (ChangeTabSetScrollRectPosition_ ());
	}

	/// <summary>
	/// One frame later, both scroll views are set to 0.9999, just under the top.
	/// </summary>
	private IEnumerator ChangeTabSetScrollRectPosition_() {
		yield return null;
		RankingView.GetComponent<ScrollRect> ().verticalNormalizedPosition = 0.9999f;
		PointView.GetComponent<ScrollRect> ().verticalNormalizedPosition = 0.9999f;
	}
}
