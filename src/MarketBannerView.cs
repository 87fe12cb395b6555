/*
 * Shows one market banner: Display keeps the model and has it fill the banner Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarketBannerView : MonoBehaviour , IView<MarketBannerModel>
{
	MarketBannerModel model;

	public Image image;
	public Button button;

	public void Display (MarketBannerModel data)
	{
		model = data;
		model.SetSprite (image);
	}
}
