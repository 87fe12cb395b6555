/*
 * Scene entry for the gacha top screen. RequestScene makes a fresh GachaTopListModel, passes it
 * the option string and starts its API coroutine. Load prunes entries, resolves the preselected
 * index and dispatches to the controller. OnBack reuses the controller's temp_data without
 * reloading.
 */
using UnityEngine;
using UnityEngine.UI;
using KN_DialogManager;
using Multimode;
using AW_LocalizedTextManager;

public class GachaTopScene : UIScene
{
	public GachaTopController controller;

	public override void Load(IModel data)
	{
		// Reads this.model filled by RequestScene, not the data argument; pruning comes first so
		// the default index points into the final list.
		GachaTopListModel d = (GachaTopListModel)this.model;
		d.RemoveTutorialGasha();

		// 表示するガチャを指定
		d.setDefaultShowIndex();

		this.controller.Dispatch(d);
	}

	public override void RequestScene(IModel data)
	{
		this.model = new GachaTopListModel();

		// 表示したいガチャを選択できるように
		var m = (GachaTopListModel)model;
		m.setShowDefault(this.option);
		
		UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(this.OnLoadComplete));
	}

	public override void OnLoadComplete()
	{
		base.OnLoadComplete();
		UserStatusManager.Instance.RefreshDisplay();
	}

	public override void OnBack(IModel data)
	{
		this.controller.UpdateSpendValueCount();
		// Cleared so returning to this screen does not jump to the preselected gacha again.
		this.controller.temp_data.resetDefaultShowIndex();
		this.controller.Dispatch(this.controller.temp_data);
	}
}
