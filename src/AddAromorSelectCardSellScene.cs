/*
 * Scene wrapper for the armor sell screen that passes models to the controller. RequestScene
 * starts the model's API request, and Load dispatches the result, re-sorting with any sort popup
 * model kept from earlier. OnBack reacts only to the sort popup closing, storing its model and
 * dispatching it with reView false so the popup's order is used.
 */
using UnityEngine;
using DG.Tweening;

public class AddAromorSelectCardSellScene : UIScene
{
	public AddArmorSelectCardSellController controller;
	private AddArmorSortPopupModel sortModel_;

	public override void Load(IModel data)
	{
		// A null argument keeps the model already held by the scene.
		if (data != null)
		{
			this.model = data as AddArmorSelectCardSellModel;
		}

		if (sortModel_ != null)
		{
			controller.Dispatch((this.model as AddArmorSelectCardSellModel), sortModel_, true);
		}
		else
		{
			controller.Dispatch((this.model as AddArmorSelectCardSellModel));
		}
	}

	public override void RequestScene(IModel data)
	{
		this.model = new AddArmorSelectCardSellModel();
		UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(this.OnLoadComplete));
	}

	public override void OnBack(IModel data)
	{
		// ソート画面を閉じた
		if (data as AddArmorSortPopupModel != null)
		{
			sortModel_ = data as AddArmorSortPopupModel;
			controller.Dispatch((this.model as AddArmorSelectCardSellModel), sortModel_, false);
		}
	}
}
