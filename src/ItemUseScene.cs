/// <summary>
/// Casts the load data to ItemUseModel and dispatches it to the controller.
/// </summary>
public class ItemUseScene : UIScene
{
    public ItemUseController controller;

    public override void Load(IModel data)
    {
        controller.Dispatch((ItemUseModel)data);
    }
}
