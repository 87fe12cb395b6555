/// <summary>
/// Casts the loaded model directly and hands it to this object's maintenance popup controller.
/// </summary>
public class MaintenancePopupScene : PopupScene
{
    public override void Load(IModel data)
    {
        this.GetComponent<Controller<MaintenancePopupModel>>().Dispatch((MaintenancePopupModel)data);
    }
}
