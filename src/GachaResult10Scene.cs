using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class GachaResult10Scene : UIScene
{
	/// <summary>
	/// Controller
	/// </summary>
	public GachaResult10Controller controller;

	/// <summary>
	/// Load the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void Load (IModel data)
	{
		controller.Dispatch((GachaResultListModel)data);
	}
}
