/// <summary>
/// Scene wrapper that hands its model to the material-select controller when loaded or returned to.
/// </summary>
public class CardUpgradeSelectMaterialScene : UIScene
{
	public CardUpgradeSelectMaterialController controller;

	public CardUpgradeSelectMaterialScene()
		: base()
	{
	}

	/// <summary>
	/// The cast throws InvalidCastException for any other IModel type.
	/// </summary>
	public override void Load(IModel data)
	{
		this.controller.Dispatch((CardUpgradeSelectMaterialModel)data);
	}

	public override void OnBack(IModel data)
	{
		this.controller.Dispatch((CardUpgradeSelectMaterialModel)data);
	}
}
