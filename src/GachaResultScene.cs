/// <summary>
/// Load casts the incoming model to GachaResultListModel and hands it to the controller.
/// </summary>
public class GachaResultScene : UIScene
{
	public GachaResultController controller;

    public GachaResultScene() 
	{
	}

	override public void Load(IModel data) 
	{
		controller.Dispatch((GachaResultListModel)data);
	}
}
