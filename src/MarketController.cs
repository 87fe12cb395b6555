/*
 * Fills the market screen with one cloned banner view per MarketBannerModel, and sends a banner's
 * button press on to the item exchange scene.
 */
using UnityEngine;
using QuavoVio;

/// <summary>
/// 交換コントローラ
/// </summary>
public class MarketController : Controller<MarketModel>, IView<MarketModel>
{
	MarketModel model;
	public MarketBannerView marketBannerObject;
	public Transform marketBannerOrigin;

	/// <summary>
	/// 初期処理
	/// </summary>
	/// <param name="data">Data.</param>
	public override void Dispatch (MarketModel data)
	{
		model = data;
		Display (data);
	}

	/// <summary>
	/// ビューの描画
	/// </summary>
	/// <param name="data">Data.</param>
	public void Display (MarketModel data)
	{
		// Display reads the model field, not its argument, so Dispatch must set model first. Old
		// banners are removed first, so repeat calls don't duplicate them.
		Utils.CleanChildren (marketBannerOrigin);
		for (int i = 0; i < model.marketBannerModellList.Count; i++) {
			MarketBannerModel marketBannerModel = model.marketBannerModellList[i];
			System.Action<MarketBannerModel> action = (m) => {
				MarketBannerView marketBannerView = Utils.Clone (marketBannerObject, marketBannerOrigin);
				marketBannerView.Display (m);
				// Each listener captures its own m, so a tap opens the exchange screen for that
				// clone's banner.
				marketBannerView.button.onClick.AddListener(() => {
					this.TransitionExchanges (m);
				});
			};
			action (marketBannerModel);
		}
	}

	/// <summary>
	/// 交換画面へ遷移
	/// </summary>
	public void TransitionExchanges (MarketBannerModel bannerModel)
	{
		// チェックポイント記録
		UISceneManager.Instance.SetCheckpoint ();

		// The shared user item list travels with the market and banner models into the next scene.
		MarketItemModel marketItemModel = new MarketItemModel (
			model,
			bannerModel,
			model.userItemDataList
		);
		UISceneManager.Instance.LocalTransition (UIScene.Id.MarketItem, marketItemModel, true);
	}
}
