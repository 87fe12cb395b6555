/// <summary>
/// Passes the dispatched item-use model straight to its view for display.
/// </summary>
public class ItemUseController : Controller<ItemUseModel> , IView<ItemUseModel>
{
    public ItemUseView view;
    public override void Dispatch(ItemUseModel data)
    {
        Display(data);
    }

    public void Display(ItemUseModel data)
    {
        (view).Display(data);
    }
}
