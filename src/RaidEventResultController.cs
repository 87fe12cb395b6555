/*
 * Controller for the raid result screen. Dispatch keeps the model and has the view render it, and
 * enabling shows the navigation UI. ToRaidEventMain opens the raid event top scene for the event
 * id taken from the kept summary.
 */
using UnityEngine;

public class RaidEventResultController : Controller<RaidEventResultModel>, IView<RaidEventResultModel> {

	public RaidEventResultView view_;
	RaidEventResultModel data_;

	/// <summary>
	/// データ読み込み完了通知受け取り
	/// </summary>
	/// <param name="data">イベントレイド結果モデル</param>
	public override void Dispatch(RaidEventResultModel data)
	{
		data_ = data;
		Display(data);
	}


	void OnEnable() {
		UISceneManager.Instance.NavigationUI (true);
	}

	/// <summary>表示更新</summary>
	/// <param name="data">イベントレイド結果モデル</param>
	public void Display(RaidEventResultModel data)
	{
		view_.Display(data);
	}

	public void ToRaidEventMain() {
		RaidEventTopModel model = new RaidEventTopModel ();
		// Relies on an earlier Dispatch, since data_ is unset until then.
		model.raid_event_id = data_.Summary.event_raid_masters_id;
		UISceneManager.Instance.Transition (UIScene.Id.RaidEventTop, model);
	}
}
