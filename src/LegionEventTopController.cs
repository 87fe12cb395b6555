/*
 * Drives the legion event top screen from a LegionEventTopModel. Dispatch stores the model in
 * data_ and renders it. If no legion is chosen yet, it builds one clickable card per candidate,
 * and a click opens a confirm dialog. The dialog's OK button posts the choice through the model's
 * SelectLegionApiRequest coroutine, and CallbackLegionSelected handles the response. The other
 * button handlers build the next scene's model from data_, so they depend on Dispatch having run
 * first.
 */
using UnityEngine;
using QuavoVio;
using Audio;
using AW_MasterManager;
using AssetBundles;

/// <summary>
/// 合戦Top画面コントローラー
/// </summary>
public class LegionEventTopController : Controller<LegionEventTopModel>, IView<LegionEventTopModel>
{
	private LegionEventTopModel data_;
	/// <summary>Topの選択されていない画面のレギオンビュー</summary>
	public LegionEventTopView itemTemplate;
	/// <summary>Topの選択されていない画面のレギオンリストのオリジン</summary>
	public Transform itemOrigin;
	/// <summary>Topのメインビュー</summary>
	public LegionEventTopMainView mainView;
	/// <summary>Topの選択済み画面のビュー</summary>
	public LegionEventTopSelectedView selected_view;
	/// <summary>レギオン選択時の確認ダイアログ</summary>
	public GameObject conf_dialog;
	/// <summary>レギオン選択画面全体</summary>
	public GameObject selectLegion;
	/// <summary>レギオン選択済み全体</summary>
	public GameObject LegionMain;

	/// <summary>
	/// The confirm dialog is hidden each time the component is enabled, so a dialog left open is
	/// not shown when the screen comes back.
	/// </summary>
	void OnEnable()
	{
		conf_dialog.SetActive(false);
	}

	public override void Dispatch(LegionEventTopModel data)
	{
		this.data_ = data;
		Display(data);
	}

	/// <summary>表示</summary>
	/// <param name="data">表示に使用するデータ</param>
	public void Display(LegionEventTopModel data)
	{
		if (data.legion_selected)
		{
			selectLegion.SetActive(false);
			LegionMain.SetActive(true);
			selected_view.Display(data);
		}
		else
		{
			selectLegion.SetActive(true);
			LegionMain.SetActive(false);
			// Old cards are removed before cloning, so redisplaying does not stack a second copy
			// of the list.
			Utils.CleanChildren(itemOrigin);
			foreach (var info in data.items)
			{
				// The delegate takes the legion as its own parameter, so each card's click
				// listener stays bound to that card's LegionInfo.
				System.Action<LegionInfo> create = delegate(LegionInfo model) {
					LegionEventTopView view = Utils.Clone(this.itemTemplate, this.itemOrigin);
					// Passing false makes the card blank its point text, because
					// LegionEventTopView clears total_point whenever selected is false.
					view.Display(model, false);
					view.tag.onClick.AddListener(() => {this.onTeamTag(model);});
				};
				create(info);
			}
		}
		// The main header view is refreshed in both branches.
		mainView.Display(data);
	}

	/// <summary>
	/// レギオン選択ボタン押下時
	/// </summary>
	/// <param name="info">選択されたレギオンの情報</param>
	private void onTeamTag(LegionInfo info)
	{
		conf_dialog.SetActive(true);
		LegionEventSelectLegionView select_view = conf_dialog.GetComponent<LegionEventSelectLegionView>();
		// One dialog and its two buttons are shared by all cards, so old listeners are removed
		// first; otherwise OK would also repost every earlier choice.
		select_view.CancelButton.onClick.RemoveAllListeners();
		select_view.OkButton.onClick.RemoveAllListeners();
		select_view.Display(info.name);
		select_view.OkButton.onClick.AddListener(() => {
			SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
			// The chosen id must be on the model before the request starts, because
			// SelectLegionApiRequest reads selected_legion_id from it.
			data_.selected_legion_id = info.event_team_legion_masters_id;
			UISceneManager.Instance.StartCoroutine(data_.SelectLegionApiRequest(CallbackLegionSelected));
		});
		select_view.CancelButton.onClick.AddListener(() => {
			SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
			conf_dialog.SetActive(false);
		});
	}

	/// <summary>
	/// 選択済みレギオンの詳細ボタン押下時
	/// </summary>
	public void OnClickDetailButton()
	{
		LegionEventDetailModel model = new LegionEventDetailModel();
		model.event_legion_masters_id = data_.legion_event_id;
		UISceneManager.Instance.Transition(UIScene.Id.LegionEventDetail, model);
	}

	/// <summary>
	/// レギオン選択APIのレスポンス処理
	/// </summary>
	private void CallbackLegionSelected()
	{
		// The checks run in a fixed order: a pending master update first, then a takeover id that
		// differs from the API manager's, and only then the model's err code.
		if (MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup)
		{
			GameUtils.showUpdate();
		}
		else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
		{
			GameUtils.TakeOverUpdate();
		}
		else if (data_.err == 0)
		{
			// On success the dialog is closed before the top scene is opened again with the same
			// model.
			conf_dialog.SetActive(false);
			UISceneManager.Instance.Transition(UIScene.Id.LegionEventTop, data_);
		}
		else if (data_.err == 99) // メンテナンス
		{
			GameUtils.Maintenance();
		}else{
			// Any other nonzero code goes to the generic error handler.
			GameUtils.Error(data_.err);
		}
	}

	/// <summary>
	/// イベント挑戦ボタン押下時
	/// </summary>
	public void OnClickToEvent()
	{
		LegionEventBattleLegionSelectModel next = new LegionEventBattleLegionSelectModel();
		next.legion_event_id = data_.legion_event_id;
		// legion_info is null when the top response held no object for it, so the battle-select
		// model can receive null here.
		next.my_legion = data_.legion_info;
		next.rank = data_.ranking_no;
		UISceneManager.Instance.Transition(UIScene.Id.LegionEventLegionSelect, next);
	}
	
	/// <summary>
	/// 報酬ボタン押下時
	/// </summary>
	public void OnClickToReward()
	{
		LegionEventRewardModel next = new LegionEventRewardModel();
		next.legion_event_id = data_.legion_event_id;
		next.rank = data_.ranking_no;
		UISceneManager.Instance.Transition(UIScene.Id.LegionEventReward, next);
	}
}
