/*
 * Scene that forwards loaded data to its login bonus controller, cast with as to Model, so
 * non-Model data arrives as null.
 */
using UnityEngine;

public class LoginBounsScene : UIScene
{
    public LoginBounsController controller;

	public override void Load(IModel data)
	{
		controller.Dispatch(data as Model);
	}
}
