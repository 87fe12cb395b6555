/*
 * Forwards every load to its controller with a null model and ignores the passed data.
 */
using UnityEngine;

public class ComebackBounsScene : UIScene
{
	public ComebackBounsController controller;
	public override void Load(IModel data)
	{
        controller.Dispatch(null);
	}
}
