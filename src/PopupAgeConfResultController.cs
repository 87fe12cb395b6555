/// <summary>
/// Passes the shop item model straight to the age-result view's Display.
/// </summary>
public class PopupAgeConfResultController : Controller<ShopBuyItemModel> {

	public PopupAgeConfResultView	view;

	public override void Dispatch( ShopBuyItemModel data )
	{
		this.view.Display( data );
	}
}
