/// <summary>
/// Forwards every dispatched model straight to the view's Display method.
/// </summary>
public class MaintenancePopupController : Controller<MaintenancePopupModel>
{
    public MaintenancePopupView view;

    public override void Dispatch(MaintenancePopupModel data)
    {
        this.view.Display(data);
    }
}
