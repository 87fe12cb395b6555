/*
 * Passes the loaded data, cast to PopupModel, to the popup controller on the same object.
 */
using UnityEngine;

namespace Tutorial
{
	public class TutorialPopupScene : TutorialUIScene
	{
		public override void Load (IModel data)
		{
			base.GetComponent<Controller<PopupModel>> ().Dispatch ((PopupModel)data);
		}
	}
}
