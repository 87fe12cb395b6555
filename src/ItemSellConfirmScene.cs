/// <summary>
/// Casts the load data to ItemSellConfirmModel and dispatches it to the controller.
/// </summary>
public class ItemSellConfirmScene : UIScene
{
    public ItemSellConfirmController controller;

    public override void Load(IModel data)
    {
        controller.Dispatch((ItemSellConfirmModel)data);
    }
}
