/*
 * Casts the incoming model to TakeoverSettingModel and hands it to the finish controller.
 */
using UnityEngine;

public class TakeoverSettingFinishScene : UIScene
{
	public TakeoverSettingFinishController controller;

	public TakeoverSettingFinishScene()
	{
	}

	public override void Load(IModel data)
	{
		controller.Dispatch((TakeoverSettingModel)data);
	}
}
