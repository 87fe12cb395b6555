/*
 * Hands the incoming model, cast to TakeoverModel, to the confirm controller.
 */
using UnityEngine;

public class TakeoverConfScene : UIScene
{
	public TakeoverConfController controller_;

	public TakeoverConfScene()
	{
	}

	public override void Load(IModel data)
	{
		controller_.Dispatch((TakeoverModel)data);
	}
}
