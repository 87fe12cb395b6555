/// <summary>
/// Passes the shop item model straight to the age-entry view's Display.
/// </summary>
public class PopupAgeConfController : Controller<ShopBuyItemModel> {

	public PopupAgeConfView	view;

	public override void Dispatch( ShopBuyItemModel data )
	{
		this.view.Display( data );
	}
}
